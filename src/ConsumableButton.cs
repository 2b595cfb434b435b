/*
 * Shows and uses the item in one character's consumable slot. The left character is used when
 * playerPosition is "left", and the right one for any other value. SetItem reads the slot from the
 * character sheet and shows or hides the icon. Use applies the item's special ability to that
 * character or to shared buffs, then empties the slot and refreshes the sheet. Checks that fail
 * early, such as a dead character or a buff already running, return before the removal, so the
 * item stays in the slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsumableButton : MonoBehaviour
{
    protected GameManager gameManager;
    /// <summary>
    /// Compared only with "left"; any other value is treated as the right character.
    /// </summary>
    public string playerPosition;

    private Item item;
    private Image consumableImageComponent;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        // Requires a child named SkillImage that holds an Image.
        consumableImageComponent = transform.Find("SkillImage").GetComponent<Image>();
    }

    public void SetItem()
    {
        if (playerPosition == "left")
        {
            this.item = gameManager.characterSheetManager.GetItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE, CharacterSheetManager.PlayerPosition.LEFT);
        }
        else
        {
            this.item = gameManager.characterSheetManager.GetItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE, CharacterSheetManager.PlayerPosition.RIGHT);
        }

        if (this.item != null)
        {
            consumableImageComponent.enabled = true;
            consumableImageComponent.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
        }
        else
        {
            consumableImageComponent.enabled = false;
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        // The icon is hidden first, so it appears only if SetItem finds an item.
        consumableImageComponent.enabled = false;
        SetItem();
    }

    public void Use()
    {
        if (gameManager.isGameOver)
        {
            return;
        }

        // Selecting an empty slot
        if (item == null)
        {
            return;
        }

        // Don't use items if player is dead
        if (playerPosition == "left")
        {
            // Because this returns when the button's own character is dead, a resurrect item can
            // only be used from the living character's slot.
            if (gameManager.leftPlayerManager.IsDead())
            {
                return;
            }
        }
        else
        {
            if (gameManager.rightPlayerManager.IsDead())
            {
                return;
            }
        }

        if (item.specialAbility == Item.SpecialAbility.ADD_HP)
        {
            if (playerPosition == "left")
            {
                // The amount is maximum health times specialAbilityValue, so the restored amount
                // scales with the character's pool.
                gameManager.leftPlayerManager.AddHp((gameManager.leftPlayerManager.stat.maxHealthPoints) * item.specialAbilityValue);
            }
            else
            {
                gameManager.rightPlayerManager.AddHp((gameManager.rightPlayerManager.stat.maxHealthPoints) * item.specialAbilityValue);
            }

            GameManager.instance.audioManager.DrinkingPotion(playerPosition);
        }

        if (item.specialAbility == Item.SpecialAbility.ADD_MANA)
        {
            if (playerPosition == "left")
            {
                // Mana follows the same rule as health, using the maximum mana pool.
                gameManager.leftPlayerManager.AddMana((gameManager.leftPlayerManager.stat.maxManaPoints) * item.specialAbilityValue);
            }
            else
            {
                gameManager.rightPlayerManager.AddMana((gameManager.rightPlayerManager.stat.maxManaPoints) * item.specialAbilityValue);
            }

            GameManager.instance.audioManager.DrinkingPotion(playerPosition);
        }

        if (item.specialAbility == Item.SpecialAbility.RESURRECT)
        {
            // Resurrect is called on both characters, not only the dead one. When nobody is dead,
            // a notice is shown and the item is kept.
            if (gameManager.leftPlayerManager.IsDead() || gameManager.rightPlayerManager.IsDead())
            {
                gameManager.leftPlayerManager.Resurrect();
                gameManager.rightPlayerManager.Resurrect();
            }
            else
            {

                GameManager.instance.ShowOverlayInfoText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/No dead characters."), 2.5f);
                return;
            }
        }

        if (item.specialAbility == Item.SpecialAbility.ADD_DOUBLE_XP)
        {
            // Only one double experience buff may run at a time; a second one is refused and the
            // item is kept.
            if (!ConsumableBuffManager.instance.IsDoubleXpActive())
            {
                ConsumableBuffManager.instance.AddElement(item);
                GameManager.instance.audioManager.DrinkingPotion(playerPosition);
            }
            else
            {
                GameManager.instance.ShowOverlayInfoText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You already have a double experience buff."), 2.5f);
                return;
            }
        }

        if (item.specialAbility == Item.SpecialAbility.ADD_HASTE)
        {
            // Haste works like double experience: a running haste buff blocks another and keeps
            // the item.
            if (!ConsumableBuffManager.instance.IsHastePotionActive())
            {
                ConsumableBuffManager.instance.AddElement(item);
                GameManager.instance.audioManager.DrinkingPotion(playerPosition);
            }
            else
            {
                GameManager.instance.ShowOverlayInfoText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You already have a haste potion buff."), 2.5f);
                return;
            }
        }


        if (item.specialAbility == Item.SpecialAbility.ADD_1_ABILITY_POINT)
        {
            if (playerPosition == "left")
            {
                // Grants a point to spend and turns on the level-up marker so the player notices
                // it.
                gameManager.leftPlayerManager.stat.unusedAbilityPoints++;
                gameManager.leftPlayerManager.levelUpImage.enabled = true;
            }
            else
            {
                gameManager.rightPlayerManager.stat.unusedAbilityPoints++;
                gameManager.rightPlayerManager.levelUpImage.enabled = true;
            }

            GameManager.instance.audioManager.DrinkingPotion(playerPosition);
            GameManager.instance.audioManager.PlayerLevelUp();
        }

        if (item.specialAbility == Item.SpecialAbility.RESET_ABILITY_POINTS)
        {
            // The character's name is captured only to fill the message shown after the reset.
            string characterName = string.Empty;

            if (playerPosition == "left")
            {
                gameManager.leftPlayerManager.ResetAbilityPoints();
                characterName = gameManager.leftPlayerManager.stat.name;
            }
            else
            {
                gameManager.rightPlayerManager.ResetAbilityPoints();
                characterName = gameManager.rightPlayerManager.stat.name;
            }

            GameManager.instance.audioManager.DrinkingPotion(playerPosition);
            GameManager.instance.ShowOverlayInfoWithBg(string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You can reallocate your ability points for"), characterName));
        }

        if (item.specialAbility == Item.SpecialAbility.RESET_DAILY_DUNGEON_TIMER)
        {
            GameManager.instance.audioManager.DrinkingPotion(playerPosition);
            // This acts on the shared daily dungeon timers rather than on the chosen character.
            GameManager.instance.dailyDungeonManager.ResetTimers();
            GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Arcane dungeon timers reset."));

        }

        // Remove the consumable from backpack
        this.item = null;
        // The icon is cleared here, along with the local item, so the button looks empty at once.
        // An item whose ability matches none of the checks above also reaches this point and is
        // removed.
        consumableImageComponent.enabled = false;
        consumableImageComponent.sprite = null;

        if (playerPosition == "left")
        {
            gameManager.characterSheetManager.RemoveItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE, CharacterSheetManager.PlayerPosition.LEFT);
        }
        else
        {
            gameManager.characterSheetManager.RemoveItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE, CharacterSheetManager.PlayerPosition.RIGHT);
        }

        // Refreshes the sheet after the slot change so it shows the empty consumable slot.
        gameManager.characterSheetManager.UpdateSheet();
    }
}
