/*
 * Keeps a single UI controller alive across scene loads and drives the inventory and storage
 * pages, the loot pickup panel, the item info and compare popups, status-effect icons, and the
 * blinded and saving overlays. Its public methods are called from UI buttons or other managers.
 * They read game state through GameManager.instance (its inventoryManager and
 * characterSheetManager) and StorageChestManager.instance. Loot panel state lives in
 * lootSelectItems, which mirrors the instantiated rows under lootSelectPanelItemContainer; each
 * pickup removes the item from both and closes the panel once the list is empty. The item info
 * popup is shown transparent, moved one frame later by a coroutine, and only then made visible,
 * while most page and sort actions end by calling HideItemInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using TMPro;

public class GuiManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; any later copy destroys itself, so other scripts reach the UI
    /// through this field.
    /// </summary>
    public static GuiManager instance;
    public Canvas mainCanvas;
    public GameObject inventoryDragElementObject;
    public InventoryDragElement inventoryDragElement;
    public GameObject inventoryHelpPopupGo;
    public GameObject gameOverPanelAtChallengeLevel;
    /// <summary>
    /// Raised once per item taken from the loot panel, before the item leaves lootSelectItems; the
    /// null check skips it when nothing is subscribed.
    /// </summary>
    public static event Action<Item> lootItemPickedUpAction;

    public TextMeshProUGUI gearScoreLeftText;
    public TextMeshProUGUI gearScoreRightText;

    public RectTransform inventoryRectTransform;
    public RectTransform storageChestRectTransform;

    public Transform inventoryBgTransform;
    public Transform inventoryPanelInventoryContainer;
    public Transform npcPanelInventoryContainer;
    public Transform forgePanelInventoryContainer;
    public Transform storagePanelInventoryContainer;
    public GameObject saveInProgressGo;
    public GameObject playerIsBlindedGo;

    public Transform leftPlayerStatusEffectsContainerTransform;
    public Transform rightPlayerStatusEffectsContainerTransform;
    public GameObject statusEffectIconPrefab;
    public Transform enemyStatusEffectContainerTransform;

    public TextMeshProUGUI npcTradePanelNpcName;

    public TMPro.TextMeshProUGUI inventoryGoldAmountText;
    public TMPro.TextMeshProUGUI inventoryGemAmountText;
    public TMPro.TextMeshProUGUI inventorySpaceAmountText;
    
    private bool isItemInfoPopupActive;
    public GameObject itemInfoPopupInventory;
    public GameObject itemInfoPopupCompareLeft;
    public GameObject itemInfoPopupCompareRight;
    private int compareClickAmount = 0;
    public List<StoragePageButton> storagePageButtons;
    public List<InventoryPageButton> inventoryPageButtons;
    public GameObject sortInventorySelectPopupGo;
    public GameObject sortStorageSelectPopupGo;
    
    // Loot panel section
    public List<Item> lootSelectItems;
    public int lootSelectGoldAmount;
    public bool lootSelectIsGoldTaken;
    public GameObject lootSelectPanelGo;
    public Transform lootSelectPanelItemContainer;
    public GameObject lootSelectPanelItemPrefab;
    
    private void Awake()
    {
        // Singelton pattern
        if (instance != null)
        {
            // Destroying the whole GameObject removes the duplicate UI along with this component,
            // and return keeps it from overwriting instance.
            Destroy(gameObject);
            return;
        }

        instance = this;

        // DontDestroy only works for root gameobjects or components on root gameobjects.
        DontDestroyOnLoad(transform.gameObject);
    }

    void Start()
    {
        // Every popup and panel starts hidden regardless of its state in the scene; Start runs
        // after all Awake calls, so instance is already set.
        CloseInventoryHelpPopup();
        CloseGameOverPanelAtChallengeLevel();

        itemInfoPopupInventory.SetActive(false);
        lootSelectPanelGo.SetActive(false);
        itemInfoPopupCompareLeft.SetActive(false);
        itemInfoPopupCompareRight.SetActive(false);
        sortInventorySelectPopupGo.SetActive(false);
        sortStorageSelectPopupGo.SetActive(false);
    }

    public void UpdateInventoryCurrencyText()
    {
        // Shows used over total slots, e.g. 12 used of 40 gives "12/40"; gold and gems become
        // strings by concatenating an empty string.
        inventorySpaceAmountText.text = GameManager.instance.inventoryManager.inventory.GetUsedSpace() + "/" +
                                        GameManager.instance.inventoryManager.GetNumberOfSlots();
        inventoryGoldAmountText.text =
            GameManager.instance.inventoryManager.inventory.goldAmount + "";
        inventoryGemAmountText.text =
            GameManager.instance.GetCurrentGemAmount() + "";
    }

    public void ClickOnInventoryCurrencies()
    {
        // Clicking any currency label opens the quest panel on its gems section.
        GameManager.instance.OpenQuestPanel("gems");
    }

    public void OpenLootSelectPanel(List<Item> items)
    {
        // A copy is stored, so removing picked-up items never alters the caller's list.
        lootSelectItems = new List<Item>(items);
        
        // Remove all loot select UI elements
        foreach (Transform child in lootSelectPanelItemContainer) {
            // Destroy takes effect at the end of the frame, so the container can be iterated while
            // its old rows are destroyed.
            Destroy(child.gameObject);
        }
        
        lootSelectPanelGo.SetActive(true);

        foreach (Item item in items)
        {
            // One row per item, each initialised with that item so later pickups can find the row
            // by reference.
            GameObject go = Instantiate(lootSelectPanelItemPrefab, lootSelectPanelItemContainer);
            LootSelectPanelItem lootSelectPanelItem = go.GetComponent<LootSelectPanelItem>();
            lootSelectPanelItem.Init(item);
        }
    }

    public void CloseLootSelectPanel()
    {
        // Closing also hides any open item info and compare popups.
        HideItemInfo();
        lootSelectPanelGo.SetActive(false);
    }

    public void ItemPickedUpFromLootPanel(Item _pickedUpItem)
    {
        if (lootItemPickedUpAction != null)
        {
            lootItemPickedUpAction(_pickedUpItem);
        }

        // Removal is by reference; an item not in the list changes nothing here, but the event
        // above has already fired.
        lootSelectItems.Remove(_pickedUpItem);
        
        foreach (Transform child in lootSelectPanelItemContainer) {
            // Every row holding this exact item is destroyed, and each child is expected to carry
            // a LootSelectPanelItem.
            if (child.GetComponent<LootSelectPanelItem>().item == _pickedUpItem)
            {
                Destroy(child.gameObject);
            }
        }

        // E.g. three items taken one by one close the panel on the third pickup.
        if (lootSelectItems.Count == 0)
        {
            CloseLootSelectPanel();
        }
    }

    public void TakeAllButtonAtLootPanel()
    {
        // Nothing here changes unless AddItems returns true; on false the panel and
        // lootSelectItems stay as they are.
        if (GameManager.instance.inventoryManager.AddItems(lootSelectItems, 0))
        {
            AudioManager.instance.UiItemPositionChange();
            // Iterates a copy because each ItemPickedUpFromLootPanel call removes from
            // lootSelectItems, raises the pickup event and destroys the matching row.
            List<Item> pickedUpItems = new List<Item>(lootSelectItems);
            for (int i = 0; i < pickedUpItems.Count; i++)
            {
                ItemPickedUpFromLootPanel(pickedUpItems[i]);
            }
            
            HideItemInfo();
            // The last pickup normally closes the panel already; with an empty list no pickup
            // runs, so this call still closes it.
            CloseLootSelectPanel();
        }
    }

    public void UpdateStoragePageButtons()
    {
        // Each button works out its own state; this only fans the request out.
        storagePageButtons.ForEach(item => item.UpdateButtonState());
    }

    public void UpdateInventoryPageButtons()
    {
        inventoryPageButtons.ForEach(item => item.UpdateButtonState());
    }

    public void SortInventoryButtonClick()
    {
        AudioManager.instance.DecorativeElementClick();

        // Toggles the sort choice popup; either way the item info popups are hidden afterwards.
        if (sortInventorySelectPopupGo.activeSelf)
        {
            sortInventorySelectPopupGo.SetActive(false);
        }
        else
        {
            sortInventorySelectPopupGo.SetActive(true);
        }
        
        HideItemInfo();
    }

    public void SortInventoryButtonByRarityClick()
    {
        AudioManager.instance.UiItemPositionChange();
        // Jumping to page 1 also updates the page buttons and hides item info; new-item markers
        // are cleared before sorting.
        SwitchInventoryPage(1);
        GameManager.instance.inventoryManager.ClearNewItems();
        GameManager.instance.inventoryManager.SortByRarity();
        sortInventorySelectPopupGo.SetActive(false);
        HideItemInfo();
    }
    
    public void SortInventoryButtonByLevelClick()
    {
        AudioManager.instance.UiItemPositionChange();
        SwitchInventoryPage(1);
        GameManager.instance.inventoryManager.ClearNewItems();
        GameManager.instance.inventoryManager.SortByLevel();
        sortInventorySelectPopupGo.SetActive(false);
        HideItemInfo();
    }
    
    public void SortStorageButtonClick()
    {
        AudioManager.instance.DecorativeElementClick();
        if (sortStorageSelectPopupGo.activeSelf)
        {
            sortStorageSelectPopupGo.SetActive(false);
        }
        else
        {
            sortStorageSelectPopupGo.SetActive(true);
        }
        
        HideItemInfo();
    }
    
    public void SortStorageButtonByRarityClick()
    {
        AudioManager.instance.UiItemPositionChange();
        // Storage sorting resets to page 1 too, but clears no new-item markers and updates no page
        // button selection.
        SwitchStorageChestPage(1);
        StorageChestManager.instance.SortByRarity();
        sortStorageSelectPopupGo.SetActive(false);
        HideItemInfo();
    }
    
    public void SortStorageButtonByLevelClick()
    {
        AudioManager.instance.UiItemPositionChange();
        SwitchStorageChestPage(1);
        StorageChestManager.instance.SortByLevel();
        sortStorageSelectPopupGo.SetActive(false);
        HideItemInfo();
    }

    /// <summary>
    /// Returns the item the chosen player has equipped in the slot matching _item's type and
    /// _gearSlot, or null when that slot is empty; any position other than LEFT reads the right
    /// player.
    /// </summary>
    private Item GetCompareItemForPosition(Item _item, CharacterSheetManager.PlayerPosition _position, int _gearSlot)
    {
        Item compareItem = null;
        
        if (_position == CharacterSheetManager.PlayerPosition.LEFT)
        {
            if (GameManager.instance.characterSheetManager.itemsLeftPlayer.ContainsKey(GetCharacterSheetSlotId(_item.itemType, _gearSlot)))
            {
                compareItem = GameManager.instance.characterSheetManager.itemsLeftPlayer[GetCharacterSheetSlotId(_item.itemType, _gearSlot)];
            }
        }
        else
        {
            if (GameManager.instance.characterSheetManager.itemsRightPlayer.ContainsKey(GetCharacterSheetSlotId(_item.itemType, _gearSlot)))
            {
                compareItem = GameManager.instance.characterSheetManager.itemsRightPlayer[GetCharacterSheetSlotId(_item.itemType, _gearSlot)];
            }
        }

        return compareItem;
    }

    /// <summary>
    /// Maps an item type to its sheet slot; necklaces and rings have two slots, where _gearSlot 1
    /// picks the first and any other value the second, e.g. RING with 2 gives RING2. Types not
    /// listed fall back to WEAPON.
    /// </summary>
    public CharacterSheetManager.SlotId GetCharacterSheetSlotId(Item.ItemType _itemType, int _gearSlot)
    {
        if (_itemType == Item.ItemType.ARMOR)
        {
            return CharacterSheetManager.SlotId.ARMOR;
        } 
        if (_itemType == Item.ItemType.BELT)
        {
            return CharacterSheetManager.SlotId.BELT;
        }
        if (_itemType == Item.ItemType.BOOTS)
        {
            return CharacterSheetManager.SlotId.BOOTS;
        } 
        if (_itemType == Item.ItemType.BRACERS)
        {
            return CharacterSheetManager.SlotId.BRACERS;
        } 
        if (_itemType == Item.ItemType.CLOAK)
        {
            return CharacterSheetManager.SlotId.CLOAK;
        } 
        if (_itemType == Item.ItemType.GLOVES)
        {
            return CharacterSheetManager.SlotId.GLOVES;
        } 
        if (_itemType == Item.ItemType.HAT)
        {
            return CharacterSheetManager.SlotId.HAT;
        } 
        if (_itemType == Item.ItemType.NECKLACE)
        {
            return _gearSlot == 1 ? CharacterSheetManager.SlotId.NECKLACE1 : CharacterSheetManager.SlotId.NECKLACE2;
        } 
        if (_itemType == Item.ItemType.RING)
        {
            return _gearSlot == 1 ? CharacterSheetManager.SlotId.RING1 : CharacterSheetManager.SlotId.RING2;
        } 
        if (_itemType == Item.ItemType.SHIELD)
        {
            return CharacterSheetManager.SlotId.SHIELD;
        } 
        if (_itemType == Item.ItemType.WEAPON)
        {
            return CharacterSheetManager.SlotId.WEAPON;
        } 

        return CharacterSheetManager.SlotId.WEAPON;
    }
    
    
    /// <summary>
    /// Opens a compare popup for each side that has something equipped in the matching slot,
    /// initialised with slot id 0 and the Compare source, then moves the main info popup to
    /// anchored position (450, -80). A side with nothing equipped is left untouched; ShowItemInfo
    /// closes both compare popups before opening the main one.
    /// </summary>
    public void ShowComparePopups(Item _item, int gearSlot = 1)
    {
        Item compareItemLeft = GetCompareItemForPosition(_item, CharacterSheetManager.PlayerPosition.LEFT, gearSlot);
        Item compareItemRight = GetCompareItemForPosition(_item, CharacterSheetManager.PlayerPosition.RIGHT, gearSlot);

        if (compareItemLeft != null)
        {
            itemInfoPopupCompareLeft.SetActive(true);
            itemInfoPopupCompareLeft.GetComponent<ItemInfoPopupUi>().Init(compareItemLeft, 0, ItemInfoPopupUi.ClickSource.Compare, CharacterSheetManager.PlayerPosition.LEFT);
        }
        
        if (compareItemRight != null)
        {
            itemInfoPopupCompareRight.SetActive(true);
            itemInfoPopupCompareRight.GetComponent<ItemInfoPopupUi>().Init(compareItemRight, 0, ItemInfoPopupUi.ClickSource.Compare, CharacterSheetManager.PlayerPosition.RIGHT);
        }
        
        Vector2 position = new Vector2(450, -80);
        itemInfoPopupInventory.GetComponent<RectTransform>().anchoredPosition = position;
    }

    public void ShowItemInfo(Item _item, Vector2 _position, ItemInfoPopupUi.ClickSource clickSource, int slotId, CharacterSheetManager.PlayerPosition playerPosition = CharacterSheetManager.PlayerPosition.LEFT)
    {
        AudioManager.instance.DecorativeElementClick();
        
        // Clicking the item whose popup is already open works as a toggle and closes all popups;
        // items are compared by reference.
        if (itemInfoPopupInventory.activeSelf && itemInfoPopupInventory.GetComponent<ItemInfoPopupUi>().item == _item)
        {
            HideItemInfo();
            return;
        }

        if (itemInfoPopupCompareLeft.activeSelf || itemInfoPopupCompareRight.activeSelf)
        {
            itemInfoPopupCompareLeft.SetActive(false);
            itemInfoPopupCompareRight.SetActive(false);
        }
        
        // Made transparent because its final position is only fixed after layout; SetPopupPosition
        // restores alpha a frame later.
        itemInfoPopupInventory.GetComponent<CanvasGroup>().alpha = 0f;
        itemInfoPopupInventory.SetActive(true);
        // Uses world position here, unlike the anchored position set in compare mode.
        itemInfoPopupInventory.GetComponent<RectTransform>().position = _position;
        itemInfoPopupInventory.GetComponent<ItemInfoPopupUi>().Init(_item, slotId, clickSource, playerPosition);
        
        // The coroutine is looked up by string name, so renaming SetPopupPosition requires
        // changing this string too.
        StartCoroutine("SetPopupPosition");
    }

    IEnumerator SetPopupPosition()
    {
        // Waits one frame so layout has sized the popup before its height is read.
        yield return null;

        // sizeDelta is in canvas units; multiplying by scaleFactor gives screen units, e.g. 300 at
        // scale 1.5 is 450.
        float itemHeight = itemInfoPopupInventory.GetComponent<RectTransform>().sizeDelta.y * mainCanvas.scaleFactor;
        
        // Lower popup
        if (itemInfoPopupInventory.GetComponent<RectTransform>().position.y - itemHeight < 0)
        {
            // Treats position.y as the popup's top edge: if top minus height falls below 0, y
            // becomes the height, e.g. y 200 with height 450 moves to 450, keeping x.
            Vector2 position2 = new Vector2(itemInfoPopupInventory.GetComponent<RectTransform>().position.x, itemHeight);
            itemInfoPopupInventory.GetComponent<RectTransform>().position = position2;
        }

        // Becomes visible only after any repositioning, so the move is never seen.
        itemInfoPopupInventory.GetComponent<CanvasGroup>().alpha = 1f;
        
        isItemInfoPopupActive = true;
    }
    
    public void HideItemInfo()
    {
        // Hides all three popups unconditionally; calling it when they are already hidden has no
        // further effect.
        itemInfoPopupInventory.SetActive(false);
        itemInfoPopupCompareLeft.SetActive(false);
        itemInfoPopupCompareRight.SetActive(false);
    }

    public void SwitchStorageChestPage(int _page)
    {
        // Pages are 475 units apart, so page n scrolls to y = 475 × (n − 1), e.g. page 3 gives
        // 950. Values outside 1–4 keep the current position but still hide item info.
        if (_page == 1)
        {
            storageChestRectTransform.anchoredPosition = new Vector2(0, 0);
        } else if (_page == 2)
        {
            storageChestRectTransform.anchoredPosition = new Vector2(0, 475);
        } else if (_page == 3)
        {
            storageChestRectTransform.anchoredPosition = new Vector2(0, 950);
        } else if (_page == 4)
        {
            storageChestRectTransform.anchoredPosition = new Vector2(0, 1425);
        }
        
        GuiManager.instance.HideItemInfo();
    }
    
    public void SwitchInventoryPage(int _page)
    {
        // Page buttons update their selected look first, even for a page number outside 1–4.
        inventoryPageButtons.ForEach(item => item.UpdateSelectedState(_page));
        
        if (_page == 1)
        {
            inventoryRectTransform.anchoredPosition = new Vector2(0, 0);
        } else if (_page == 2)
        {
            inventoryRectTransform.anchoredPosition = new Vector2(0, 475);
        } else if (_page == 3)
        {
            inventoryRectTransform.anchoredPosition = new Vector2(0, 950);
        } else if (_page == 4)
        {
            inventoryRectTransform.anchoredPosition = new Vector2(0, 1425);
        }
        
        GuiManager.instance.HideItemInfo();
    }

    public void AddEnemyStatusEffect(BaseStatusEffect statusEffect)
    {
        // A fresh icon is created on every call with no duplicate check, so adding the same effect
        // twice shows two icons.
        GameObject go = Instantiate(statusEffectIconPrefab, enemyStatusEffectContainerTransform);
        StatusEffectIcon statusEffectIcon = go.GetComponent<StatusEffectIcon>();
        statusEffectIcon.Init(statusEffect);
    }

    public void UpdateEnemyStatusEffects(BaseEnemy enemy)
    {
        // Rebuilds from scratch: existing icons are destroyed (gone by the end of the frame) and
        // one is added per entry in enemy.activeStatusEffects.
        foreach (Transform child in enemyStatusEffectContainerTransform) {
            Destroy(child.gameObject);
        }

        foreach (BaseStatusEffect statusEffect in enemy.activeStatusEffects)
        {
            AddEnemyStatusEffect(statusEffect);
        }
    }
    
    public void RemoveEnemyStatusEffect(BaseStatusEffect _statusEffect)
    {
        foreach (Transform child in enemyStatusEffectContainerTransform)
        {
            // Matched by reference; every icon showing this effect is destroyed, and each child is
            // expected to carry a StatusEffectIcon.
            if (child.GetComponent<StatusEffectIcon>().statusEffect == _statusEffect)
            {
                Destroy(child.gameObject);
            }
        }
    }
    
    public void AddLeftPlayerStatusEffect(BaseStatusEffect statusEffect)
    {
        // Same pattern as the enemy icons, but placed in the left player's container.
        GameObject go = Instantiate(statusEffectIconPrefab, leftPlayerStatusEffectsContainerTransform);
        StatusEffectIcon statusEffectIcon = go.GetComponent<StatusEffectIcon>();
        statusEffectIcon.Init(statusEffect);
    }

    public void RemoveLeftPlayerStatusEffect(BaseStatusEffect _statusEffect)
    {
        foreach (Transform child in leftPlayerStatusEffectsContainerTransform)
        {
            if (child.GetComponent<StatusEffectIcon>().statusEffect == _statusEffect)
            {
                Destroy(child.gameObject);
            }
        }
    }
    
    public void AddRightPlayerStatusEffect(BaseStatusEffect statusEffect)
    {
        // Same pattern as the enemy icons, but placed in the right player's container.
        GameObject go = Instantiate(statusEffectIconPrefab, rightPlayerStatusEffectsContainerTransform);
        StatusEffectIcon statusEffectIcon = go.GetComponent<StatusEffectIcon>();
        statusEffectIcon.Init(statusEffect);
    }
    
    public void RemoveRightPlayerStatusEffect(BaseStatusEffect _statusEffect)
    {
        foreach (Transform child in rightPlayerStatusEffectsContainerTransform)
        {
            if (child.GetComponent<StatusEffectIcon>().statusEffect == _statusEffect)
            {
                Destroy(child.gameObject);
            }
        }
    }

    public void ShowPlayerBlindedOverlay()
    {
        // Returns early while the overlay is active, which also covers a running fade-out because
        // the object stays active until that fade finishes.
        if (playerIsBlindedGo.activeSelf)
            return;

        playerIsBlindedGo.GetComponent<CanvasGroup>().alpha = 0;
        playerIsBlindedGo.SetActive(true);
        // Starts from alpha 0 and fades in over 0.6 seconds.
        playerIsBlindedGo.GetComponent<CanvasGroup>().DOFade(1, 0.6f).SetEase(Ease.OutQuad);
    }
    
    public void HidePlayerBlindedOverlay()
    {
        // Fades over 0.6 seconds and deactivates only when the tween completes.
        playerIsBlindedGo.GetComponent<CanvasGroup>().DOFade(0, 0.6f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            playerIsBlindedGo.SetActive(false);
        });
    }
    
    public void ShowSaveInProgress()
    {
        saveInProgressGo.SetActive(true);
        saveInProgressGo.GetComponent<CanvasGroup>().alpha = 1;
        // Stays fully visible through the 0.5 second delay, fades over 0.3 seconds, then
        // deactivates; SetUpdate with true makes the tween ignore Time.timeScale, so it still runs
        // while the game is paused.
        saveInProgressGo.GetComponent<CanvasGroup>().DOFade(0, .3f).SetDelay(.5f).SetEase(Ease.OutQuad).SetUpdate(UpdateType.Normal, true).OnComplete(() =>
        {
            saveInProgressGo.SetActive(false);
        });
    }

    public void UpdateGearScores()
    {
        // The label is the localized term, a space, then each side's score from the character
        // sheet.
        gearScoreLeftText.text = LocalizationManager.GetTranslation("Dynamic/Gear Score:") + " " + GameManager.instance.characterSheetManager.GetGearScoreForLeft();
        gearScoreRightText.text = LocalizationManager.GetTranslation("Dynamic/Gear Score:") + " " + GameManager.instance.characterSheetManager.GetGearScoreForRight();
    }
    
    public void OpenGameOverPanelAtChallengeLevel()
    {
        // Reset to anchored (0, 0) before showing, so the panel always appears at its anchor
        // wherever it was left.
        gameOverPanelAtChallengeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
        gameOverPanelAtChallengeLevel.SetActive(true);
    }

    public void CloseGameOverPanelAtChallengeLevel()
    {
        gameOverPanelAtChallengeLevel.SetActive(false);
    }

    public void RespawnAfterChallengeLevelDead()
    {
        // Button hook that only forwards to GameManager.
        GameManager.instance.RespawnAfterChallengeLevelDead();
    }
    
    public void OpenInventoryHelpPopup()
    {
        // Toggles the help popup; CloseInventoryHelpPopup always hides it.
        if (inventoryHelpPopupGo.activeSelf)
        {
            inventoryHelpPopupGo.SetActive(false);
        }
        else
        {
            inventoryHelpPopupGo.SetActive(true);
        }
    }
    
    public void CloseInventoryHelpPopup()
    {
        inventoryHelpPopupGo.SetActive(false);
    }
    
    // Dev Tools
    public void DevAddXp(int amount)
    {
        // Adds XP to the left player only.
        GameManager.instance.leftPlayerManager.AddXp(amount);
    }

    public void OpenFacebookUrl()
    {
        // Logs a custom analytics event before opening the external page in the system browser.
        Analytics.CustomEvent("OpenFacebookUrlFromBetaEnd");
        Application.OpenURL("https://social.example/game-page/");
    }
}
