/*
 * Runs a loot chest that opens from a click within 5 units or, when locked, from a matching key
 * passed to UseKey. Both paths lead to Open, which either grants gems or rolls or looks up items
 * and gold and hands them to the inventory. Rolled loot is kept in generatedItems and
 * generatedGoldAmount, so a refused hand-over offers the same loot on the next try. isOpened is
 * set only once loot is granted, and it blocks further clicks. The lid moves through an Animator
 * bool, or through a DOTween rotation for the big golden type.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;

public class Chest : MonoBehaviour
{
    Animator animator;
    protected ItemManager itemManager;
    GameManager gameManager;
    public AudioClip openSound;
    /// <summary>
    /// Zero means no key is needed; any other value locks the chest until UseKey receives an item
    /// with this id.
    /// </summary>
    public int keyId;
    public bool isRandom = true;
    /// <summary>
    /// Zero makes random drops use the left player's current level instead of a fixed level.
    /// </summary>
    public int dropLevel;
    public bool forceDrop;
    /* random loot */
    public int gemAmount;
    public int goldAmount;
    /// <summary>
    /// When non-zero, this replaces the rolled gold for random chests; custom chests use goldAmount
    /// instead.
    /// </summary>
    public int forcedGoldAmount;
    /* custom loot */
    public List<Int32> itemIds = new List<Int32>();
    public bool isOpened;
    /* type */
    public bool forceDropRarity;
    public Item.Rarity forcedDropRarity;
    public OpenType openType;
    /// <summary>
    /// Null until random loot is rolled; once filled it is reused, so a chest whose loot was
    /// refused keeps the same loot.
    /// </summary>
    List<Item> generatedItems;
    int generatedGoldAmount;

    public enum OpenType
    {
        WOOD_ROTATE_TOP,
        BIG_GOLDEN_ROTATE_TOP,
        STONE_SLIDE,
        COFFIN_SLIDE
    }

    private void Awake()
    {
        animator = GetComponent<Animator>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void Start()
    {
        // This is read in Start rather than Awake, so it is taken after every Awake in the scene
        // has run.
        itemManager = gameManager.itemManager;
    }

    private int GetDropLevel()
    {
        if (dropLevel == 0)
        {
            return gameManager.leftPlayerManager.stat.level;
        }
        else
        {
            return dropLevel;
        }
    }

    public void StartOpenAnimation()
    {
        if (openType == OpenType.WOOD_ROTATE_TOP)
        {
            animator.SetBool("Open", true);
        }
        else if (openType == OpenType.BIG_GOLDEN_ROTATE_TOP)
        {
            // Only this type uses a tween instead of the Animator, turning the child named
            // ChestTop to -160 degrees on X over one second.
            transform.Find("ChestTop").transform.DOLocalRotate(new Vector3(-160f, 0f, 0f), 1f);
        }
        else if (openType == OpenType.STONE_SLIDE)
        {
            animator.SetBool("Open", true);
        }
        else if (openType == OpenType.COFFIN_SLIDE)
        {
            animator.SetBool("Open", true);
        }
    }

    public void SetOpenedAnimationState()
    {
        if (openType == OpenType.WOOD_ROTATE_TOP)
        {
            // Normalized time 1 on layer -1 jumps straight to the last frame of the open clip, so
            // the chest shows as open without playing the animation.
            animator.Play("open", -1, 1f);
        }
        else if (openType == OpenType.BIG_GOLDEN_ROTATE_TOP)
        {
            // Sets the tween's end angle directly, matching the state StartOpenAnimation reaches.
            transform.Find("ChestTop").transform.localEulerAngles = new Vector3(-160f, 0f, 0f);
        }
        else if (openType == OpenType.STONE_SLIDE)
        {
            animator.Play("open", -1, 1f);
        }
        else if (openType == OpenType.COFFIN_SLIDE)
        {
            animator.Play("open", -1, 1f);
        }
    }

    bool IsDropSomething()
    {
        // Every chest has some kind of loot
        return true;
    }

    public bool UseKey(Item item)
    {
        // A chest with keyId 0 refuses keys with a message, since it opens by click instead.
        if (keyId != 0)
        {
            if (item.id == keyId)
            {
                gameManager.AddChatLine(String.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x key used"), item.name));
                Open();

                // Open can leave the chest closed when the inventory refuses the loot, so the
                // caller gets the actual result rather than a plain true.
                return isOpened;
            }
            else
            {
                AudioManager.instance.PlayLockedChestSound();

                gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/This key does not fit in the lock."));
                FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/This key does not fit in the lock."), 1.5f);

                return false;
            }
        }
        else
        {
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/This chest does not require a key."));
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/This chest does not require a key."), 1.5f);

            return false;
        }
    }

    void Open()
    {
        // A gem chest opens unconditionally, with no inventory check.
        if (gemAmount != 0)
        {
            StartOpenAnimation();
            gameManager.audioManager.ChestOpen(openSound);
            gameManager.audioManager.GemFound();
            isOpened = true;
            gameManager.AddGems(gemAmount);

            IAPManager.instance.ShowGemTutorialPanel(gemAmount);
        }
        else
        {
            if (isRandom)
            {
                // Rolling happens only while nothing has been generated yet, so attempts after a
                // refused hand-over do not reroll.
                if (generatedItems == null && IsDropSomething())
                {
                    if (forceDropRarity)
                    {
                        generatedItems = itemManager.GenerateRandomDropsForLevel(GetDropLevel(), forcedDropRarity);
                    }
                    else
                    {
                        generatedItems = itemManager.GenerateRandomDropsForLevel(GetDropLevel(), GenerateRandomRarityWithModifiers());
                    }

                    if (forcedGoldAmount != 0)
                    {
                        generatedGoldAmount = forcedGoldAmount;
                    }
                    else
                    {
                        generatedGoldAmount = itemManager.GenerateRandomGoldForLevel(GetDropLevel());
                    }
                }
            }
            else
            {
                // Custom loot is looked up again from itemIds on every attempt.
                generatedItems = itemManager.GetItemsByIds(itemIds);
                generatedGoldAmount = goldAmount;
            }

            // A null list still opens the chest, but as empty and with a chat line.
            if (generatedItems == null)
            {
                gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Empty..."));
                isOpened = true;
                gameManager.audioManager.ChestOpen(openSound);
                StartOpenAnimation();
            }
            else
            {
                // When AddItems returns false nothing changes, so the chest stays closed and can
                // be clicked again.
                if (gameManager.inventoryManager.AddItems(generatedItems, generatedGoldAmount))
                {
                    isOpened = true;
                    gameManager.audioManager.ChestOpen(openSound);
                    StartOpenAnimation();
                }
            }
        }
    }

    private Item.Rarity GenerateRandomRarityWithModifiers()
    {
        Item.Rarity rarity;

        // The integer Range excludes its upper bound, giving 201 values from 0 to 200. The
        // thresholds below split them: 200 alone is legendary, 197 to 199 epic and 0 to 40 poor.
        // For example, a roll of 185 gives uncommon.
        int itemDropChance = UnityEngine.Random.Range(0, 201);

        if (itemDropChance > 199)         // 0.5% 
        {
            rarity = Item.Rarity.LEGENDARY;
        }
        else if (itemDropChance > 196)    // 1.5%
        {
            rarity = Item.Rarity.EPIC;
        }
        else if (itemDropChance > 190)    // 3%
        {
            rarity = Item.Rarity.RARE;
        }
        else if (itemDropChance > 180)    // 5%
        {
            rarity = Item.Rarity.UNCOMMON;
        }
        else if (itemDropChance > 40)      // 70%
        {
            rarity = Item.Rarity.COMMON;
        }
        else                            // 20%
        {
            rarity = Item.Rarity.POOR;
        }

        return rarity;
    }

    void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }

        if (isOpened)
        {
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Already opened."));
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Already opened."), 1.5f);
            return;
        }

        // The distance is measured to the player object, and farther than 5 units the click is
        // silently ignored.
        var distance = Vector3.Distance(this.transform.position, gameManager.playerPrefab.transform.position);

        if (distance > 5f)
        {
            return;
        }

        // Locked chests never open from a click, so opening them has to go through UseKey.
        if (keyId != 0 && !isOpened)
        {
            AudioManager.instance.PlayLockedChestSound();

            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You need a key to open this chest."));
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You need a key to open this chest."), 1.5f);
            return;
        }

        Open();
    }
}
