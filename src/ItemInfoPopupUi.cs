/*
 * Shows a popup with an item's sprite, name, descriptions, stats and up to three socket slots,
 * then picks which action buttons to show. The choice depends on where the item was clicked and
 * which panels are open: storage chest, NPC trade or magic forge. Init stores the item, its source
 * slot, the click source and the character position, then UpdateElements fills every visual field.
 * Each button handler moves or consumes the item through the inventory, storage, NPC, forge or
 * character sheet managers, then closes the popup with GuiManager.HideItemInfo. Compare and Equip
 * share compareOnGearNumber and comparedGearNumber, so the gear slot last compared decides which
 * slot Equip fills.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class ItemInfoPopupUi : MonoBehaviour, IPointerClickHandler
{
    public Image itemImage;
    public TextMeshProUGUI itemName;
    public TextMeshProUGUI itemDescription;
    public TextMeshProUGUI itemStats;

    public GameObject socket1Go;
    public Image socket1Image;
    public Image socket1RarityImage;
    public TextMeshProUGUI socket1Text;
    public GameObject socket2Go;
    public Image socket2Image;
    public Image socket2RarityImage;
    public TextMeshProUGUI socket2Text;
    public GameObject socket3Go;
    public Image socket3Image;
    public Image socket3RarityImage;
    public TextMeshProUGUI socket3Text;

    public GameObject buttonsContainerGo;
    public GameObject buttonPutIntoStorage;
    public GameObject buttonGetFromStorage;
    public GameObject buttonSellToNpc;
    public GameObject buttonBuyFromNpc;
    public GameObject buttonPutIntoForge;
    public GameObject buttonPickUpFromLoot;
    public GameObject buttonUseItem;
    public GameObject buttonCompare;
    public GameObject buttonCompare2;
    public GameObject buttonEquipLeft;
    public GameObject buttonEquipRight;
    public GameObject buttonUnequip;    

    /// <summary>
    /// The item on display, set by Init and read by every action handler.
    /// </summary>
    public Item item;
    /// <summary>
    /// Where the item came from; its meaning follows clickSource. It is an inventory slot for
    /// PutIntoStorage, SellToNpc and Equip, a storage slot for GetFromStorage, and is cast to
    /// CharacterSheetManager.SlotId in Unequip.
    /// </summary>
    private int slotId;
    /// <summary>
    /// The character whose sheet Unequip removes from. Equip takes its own position argument and
    /// does not read this field.
    /// </summary>
    private CharacterSheetManager.PlayerPosition playerPosition;

    /// <summary>
    /// In UpdateElements only Inventory, StorageChest, NpcInventory and LootSelectPanel can enable
    /// buttons. The other values leave every button and the container hidden unless
    /// ShowEquipButtons is called afterwards.
    /// </summary>
    public enum ClickSource {Inventory, CharacterSheet, StorageChest, NpcInventory, ForgeResult, LootSelectPanel, SideQuestRewardUi, Compare }
    private ClickSource clickSource;
    /// <summary>
    /// Gear slot number, 1 or 2, that the next Compare call shows. It toggles on each call and Init
    /// does not reset it.
    /// </summary>
    private int compareOnGearNumber = 1;
    /// <summary>
    /// Gear slot last shown by Compare, which Equip uses to pick the sheet slot. Init resets it to
    /// 1, so equipping without comparing first targets gear slot 1.
    /// </summary>
    private int comparedGearNumber = 1;

    /// <summary>
    /// Must run before any button handler, since they all read item and slotId. The defaults
    /// describe an inventory item for the left character.
    /// </summary>
    public void Init(Item _item, int _slotId, ClickSource _clickSource = ClickSource.Inventory, CharacterSheetManager.PlayerPosition _playerPosition = CharacterSheetManager.PlayerPosition.LEFT)
    {
        item = _item;
        clickSource = _clickSource;
        slotId = _slotId;
        playerPosition = _playerPosition;        
        comparedGearNumber = 1;

        UpdateElements();
    }

    /// <summary>
    /// Swaps the compare buttons for the two equip buttons. UpdateElements hides all four again, so
    /// a later Init undoes this.
    /// </summary>
    public void ShowEquipButtons()
    {
        buttonCompare.SetActive(false);
        buttonCompare2.SetActive(false);
        buttonEquipLeft.SetActive(true);
        buttonEquipRight.SetActive(true);
    }


    /// <summary>
    /// Starts by hiding every socket and button, so a reused popup shows nothing from the previous
    /// item, then re-enables only what applies.
    /// </summary>
    private void UpdateElements()
    {
        itemImage.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
        itemName.text = item.GetColoredName();
        // Only the Inventory source passes "inventory" to GetMainDescription; every other source
        // passes an empty string.
        itemDescription.text = item.GetMainDescription(clickSource == ClickSource.Inventory ? "inventory" : string.Empty);
        itemStats.text = item.GetStatsDescription();

        socket1Go.SetActive(false);
        socket2Go.SetActive(false);
        socket3Go.SetActive(false);

        // The socket blocks are cumulative: numberOfSockets of 2 shows sockets 1 and 2 and leaves
        // 3 hidden, 0 or less shows none, and anything above 3 still shows three. A socket item id
        // of 0 means the socket is empty, so only its text is shown and both images are hidden.
        if (item.numberOfSockets >= 1)
        {
            socket1Go.SetActive(true);
            socket1Text.text = item.GetSocketDescription(1);
            if(item.socket1ItemId != 0)
            {
                socket1Image.enabled = true;
                // The socketed item is looked up by id, and its image name selects the sprite from
                // the atlas.
                socket1Image.sprite = GameManager.instance.itemsAtlas.GetSprite(GameManager.instance.itemManager.GetItemById(item.socket1ItemId).image);
                socket1RarityImage.enabled = false;
            }
            else
            {
                socket1RarityImage.enabled = false;
                socket1Image.enabled = false;
            }
        }
        if (item.numberOfSockets >= 2)
        {
            socket2Go.SetActive(true);
            socket2Text.text = item.GetSocketDescription(2);
            if (item.socket2ItemId != 0)
            {
                socket2Image.enabled = true;
                socket2Image.sprite = GameManager.instance.itemsAtlas.GetSprite(GameManager.instance.itemManager.GetItemById(item.socket2ItemId).image);
                socket2RarityImage.enabled = false;
            }
            else
            {
                socket2RarityImage.enabled = false;
                socket2Image.enabled = false;
            }
        }
        if (item.numberOfSockets >= 3)
        {
            socket3Go.SetActive(true);
            socket3Text.text = item.GetSocketDescription(3);
            if (item.socket3ItemId != 0)
            {
                socket3Image.enabled = true;
                socket3Image.sprite = GameManager.instance.itemsAtlas.GetSprite(GameManager.instance.itemManager.GetItemById(item.socket3ItemId).image);
                socket3RarityImage.enabled = false;
            }
            else
            {
                socket3RarityImage.enabled = false;
                socket3Image.enabled = false;
            }
        }

        buttonPutIntoStorage.SetActive(false);
        buttonGetFromStorage.SetActive(false);
        buttonSellToNpc.SetActive(false);
        buttonBuyFromNpc.SetActive(false);
        buttonPutIntoForge.SetActive(false);
        buttonPickUpFromLoot.SetActive(false);
        buttonUseItem.SetActive(false);
        buttonCompare.SetActive(false);
        buttonCompare2.SetActive(false);
        buttonEquipLeft.SetActive(false);
        buttonEquipRight.SetActive(false);
        buttonUnequip.SetActive(false);

        // Set by any block below that enables a button, so the container is hidden when no button
        // would be visible.
        bool showButtonContainer = false;

        // Storage, sell and forge buttons can appear together when several panels are open at
        // once. Selling also requires item.IsSellable().
        if (clickSource == ClickSource.Inventory)
        {
            if (StorageChestManager.instance.IsPanelOpen())
            {
                buttonPutIntoStorage.SetActive(true);
                showButtonContainer = true;
            }

            if (GameManager.instance.isNpcPanelOpen && item.IsSellable())
            {
                buttonSellToNpc.SetActive(true);
                showButtonContainer = true;
            }

            if (MagicForgeManager.instance.isMagicForgeOpen)
            {
                buttonPutIntoForge.SetActive(true);
                showButtonContainer = true;
            }

            
            // Compare is offered only when no storage, NPC or forge panel is open, the item is one
            // of the eleven equippable types, and gear slot 1 of that type holds an item on either
            // character.
            if (MagicForgeManager.instance.isMagicForgeOpen == false && GameManager.instance.isNpcPanelOpen == false && StorageChestManager.instance.IsPanelOpen() == false)
            {
                if(item.itemType == Item.ItemType.ARMOR ||
                   item.itemType == Item.ItemType.BELT ||
                   item.itemType == Item.ItemType.BOOTS ||
                   item.itemType == Item.ItemType.CLOAK ||
                   item.itemType == Item.ItemType.GLOVES ||
                   item.itemType == Item.ItemType.HAT ||
                   item.itemType == Item.ItemType.NECKLACE ||
                   item.itemType == Item.ItemType.RING ||
                   item.itemType == Item.ItemType.SHIELD ||
                   item.itemType == Item.ItemType.WEAPON ||
                   item.itemType == Item.ItemType.BRACERS)
                {
                    if (IsItemTypeEquippedOnAnyCharacter(item.itemType, 1) == true)
                    {
                        showButtonContainer = true;
                        buttonCompare.SetActive(true);
                    }                    
                }
            }

            // All four special abilities enable the same Use button; UseItem then branches on the
            // ability.
            if(item.specialAbility == Item.SpecialAbility.LUCKY_CHEST)
            {
                buttonUseItem.SetActive(true);
                showButtonContainer = true;
            }

            if (item.specialAbility == Item.SpecialAbility.MAP)
            {
                buttonUseItem.SetActive(true);
                showButtonContainer = true;
            }

            if (item.specialAbility == Item.SpecialAbility.FORGE_RECIPE)
            {
                buttonUseItem.SetActive(true);
                showButtonContainer = true;
            }

            if (item.specialAbility == Item.SpecialAbility.NOTE)
            {
                buttonUseItem.SetActive(true);
                showButtonContainer = true;
            }
        }
        if (clickSource == ClickSource.StorageChest)
        {
            if (StorageChestManager.instance.IsPanelOpen())
            {
                buttonGetFromStorage.SetActive(true);
                showButtonContainer = true;
            }
        }
        if (clickSource == ClickSource.NpcInventory)
        {
            if (GameManager.instance.isNpcPanelOpen)
            {
                buttonBuyFromNpc.SetActive(true);
                showButtonContainer = true;
            }
             
        }
        if (clickSource == ClickSource.LootSelectPanel)
        {
            buttonPickUpFromLoot.SetActive(true);
            showButtonContainer = true;
        }

        if (showButtonContainer == true)
        {
            buttonsContainerGo.SetActive(true);
        }
        else
        {
            buttonsContainerGo.SetActive(false);
        }
    }

    /// <summary>
    /// Maps the item type and gear slot number to a character sheet slot through GuiManager, then
    /// checks the LEFT and RIGHT characters. Returns true if either holds any item there.
    /// </summary>
    private bool IsItemTypeEquippedOnAnyCharacter(Item.ItemType _itemType, int _gearSlot)
    {
        CharacterSheetManager.SlotId slotId = GuiManager.instance.GetCharacterSheetSlotId(_itemType, _gearSlot);
        Item leftItem = GameManager.instance.characterSheetManager.GetItemAtSlot(slotId, CharacterSheetManager.PlayerPosition.LEFT);
        Item rightItem = GameManager.instance.characterSheetManager.GetItemAtSlot(slotId, CharacterSheetManager.PlayerPosition.RIGHT);
        if(leftItem == null && rightItem == null)
        {
            return false;
        }
        return true;
    }

    

    /// <summary>
    /// Moves the whole stack: the count passed is the inventory's total for this item id, not one
    /// unit. The inventory slot is cleared only if storage accepts the items; otherwise the
    /// inventory is unchanged and the popup stays open.
    /// </summary>
    public void PutIntoStorage()
    {
        if (StorageChestManager.instance.AddItem(item, GameManager.instance.inventoryManager.inventory.GetItemCount(item.id), -1))
        {
            GameManager.instance.inventoryManager.RemoveItemAtSlot(slotId, -1);
            GameManager.instance.inventoryManager.UpdateInventory();
            AudioManager.instance.UiItemPositionChange();
            GuiManager.instance.HideItemInfo();
        }
    }

    /// <summary>
    /// The reverse of PutIntoStorage, using the storage's count for this id. The storage slot is
    /// removed only if the inventory accepts the items.
    /// </summary>
    public void GetFromStorage()
    {
        if (GameManager.instance.inventoryManager.AddItem(item, false, StorageChestManager.instance.storage.GetItemCount(item.id), -1, false))
        {
            StorageChestManager.instance.RemoveItemAtSlot(slotId);
            AudioManager.instance.UiItemPositionChange();
            GuiManager.instance.HideItemInfo();
        }
    }

    /// <summary>
    /// Adds one copy to the inventory first and clears the sheet slot only when that succeeds, so a
    /// full inventory keeps the item equipped. The popup closes either way.
    /// </summary>
    public void Unequip()
    {
        if (GameManager.instance.inventoryManager.AddItem(item, false, 1, -1, false))
        {
            GameManager.instance.characterSheetManager.RemoveItemAtSlot((CharacterSheetManager.SlotId)slotId, playerPosition);
            GameManager.instance.characterSheetManager.UpdateSheet();
            AudioManager.instance.UiItemPositionChange();
        }
        GuiManager.instance.HideItemInfo();
    }

    /// <summary>
    /// Hands the item and its inventory slot to the NPC inventory manager, then redraws the
    /// inventory.
    /// </summary>
    public void SellToNpc()
    {
        GameManager.instance.npcInventoryManager.SellItemToNpc(item, slotId);
        GameManager.instance.inventoryManager.UpdateInventory();
        GuiManager.instance.HideItemInfo();
    }

    public void BuyFromNpc()
    {
        GameManager.instance.inventoryManager.BuyFromNpc(item, slotId);
        GuiManager.instance.HideItemInfo();
    }

    /// <summary>
    /// Passes the item and its inventory slot to the forge, then plays the move sound and closes
    /// the popup.
    /// </summary>
    public void PutIntoForge()
    {
        MagicForgeManager.instance.AddItem(item, slotId);
        AudioManager.instance.UiItemPositionChange();
        GuiManager.instance.HideItemInfo();
    }

    /// <summary>
    /// Each branch consumes one unit by item id through RemoveItemById, not by slot.
    /// </summary>
    public void UseItem()
    {
        if (item.specialAbility == Item.SpecialAbility.LUCKY_CHEST)
        {
            Item newItem = GameManager.instance.inventoryManager.GenerateItemForLuckyChest(item.id);
            // The reward is generated before the free-space check. With no free space, a message
            // is shown and the chest is kept; if AddItem fails, the chest is also kept. The popup
            // closes in all three cases.
            int emptyInventorySpaces = GameManager.instance.inventoryManager.GetEmptySpaceCount();
            if (emptyInventorySpaces <= 0)
            {
                GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            }
            else if (GameManager.instance.inventoryManager.AddItem(newItem, false, 1))
            {
                GameManager.instance.inventoryManager.RemoveItemById(item.id, 1);
                GameManager.instance.inventoryManager.UpdateInventory();
                GameManager.instance.audioManager.UiItemPositionChange();
                AudioManager.instance.UiItemPositionChange();
            }
            GuiManager.instance.HideItemInfo();
        }
        else if (item.specialAbility == Item.SpecialAbility.MAP)
        {
            // specialAbilityStringValue identifies the map: it is recorded as found, then shown on
            // the game map after the popup closes.
            GameManager.instance.MapFound(item.specialAbilityStringValue);
            GameManager.instance.inventoryManager.RemoveItemById(item.id, 1);
            GameManager.instance.inventoryManager.UpdateInventory();
            GameManager.instance.audioManager.SkillPickedUp();
            GuiManager.instance.HideItemInfo();            
            GameManager.instance.ShowGameMap(item.specialAbilityStringValue);
            GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You found a new map scroll."));
        }
        else if (item.specialAbility == Item.SpecialAbility.FORGE_RECIPE)
        {
            // specialAbilityValue cast to int is the recipe id. It is used to register the recipe,
            // select it in the recipes panel and put its name in the message, and the panel opens
            // after the popup closes.
            MagicForgeManager.instance.RecipeFound((int)item.specialAbilityValue);
            GameManager.instance.inventoryManager.RemoveItemById(item.id, 1);
            GameManager.instance.inventoryManager.UpdateInventory();
            GameManager.instance.audioManager.SkillPickedUp();
            GuiManager.instance.HideItemInfo();
            MagicForgeManager.instance.OpenRecipesPanel();
            MagicForgeManager.instance.RecipesPanelSelectRecipe(MagicForgeManager.instance.GetRecipeById((int)item.specialAbilityValue));
            GameManager.instance.ShowOverlayInfoWithBg(string.Format(LocalizationManager.GetTranslation("Dynamic/You found the x recipe!"), MagicForgeManager.instance.GetRecipeById((int)item.specialAbilityValue).recipeName));

        }
        else if (item.specialAbility == Item.SpecialAbility.NOTE)
        {
            // specialAbilityValue cast to int identifies the note, and the quest panel opens on
            // its "notes" view.
            GameManager.instance.NoteFound((int)item.specialAbilityValue);
            GameManager.instance.inventoryManager.RemoveItemById(item.id, 1);
            GameManager.instance.inventoryManager.UpdateInventory();
            GameManager.instance.audioManager.SkillPickedUp();
            GuiManager.instance.HideItemInfo();
            GameManager.instance.OpenQuestPanel("notes");
            GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You found a new note."));       
        }
    }

    /// <summary>
    /// Adds one unit to the inventory; only on success is GuiManager told which item was taken and
    /// the popup closed. On failure the popup stays open.
    /// </summary>
    public void PickUpFromLootPanel()
    {
        if(GameManager.instance.inventoryManager.AddItem(item, false,1))
        {
            AudioManager.instance.UiItemPositionChange();
            GuiManager.instance.ItemPickedUpFromLootPanel(item);
            GuiManager.instance.HideItemInfo();
        }
    }

    /// <summary>
    /// Shows the comparison for gear slot compareOnGearNumber, records it for Equip, then flips
    /// between 1 and 2. Example: the first click compares slot 1 and sets the next to 2; a second
    /// click compares slot 2, and Equip then targets slot 2.
    /// </summary>
    public void Compare()
    {
        GuiManager.instance.ShowComparePopups(item, compareOnGearNumber);
        comparedGearNumber = compareOnGearNumber;

        if(compareOnGearNumber == 1)
        {
            compareOnGearNumber = 2;            
        }
        else
        {
            compareOnGearNumber = 1;
        }
        AudioManager.instance.DecorativeElementClick();
    }

    public void EquipLeft()
    {
        // The popup is hidden here as well as inside Equip, so it also closes when the level check
        // in Equip returns early.
        Equip(CharacterSheetManager.PlayerPosition.LEFT);
        GuiManager.instance.HideItemInfo();
    }

    public void EquipRight()
    {
        Equip(CharacterSheetManager.PlayerPosition.RIGHT);
        GuiManager.instance.HideItemInfo();
    }

    
    /// <summary>
    /// The item's level is checked against the chosen character's level. If the item is higher, a
    /// message is shown and nothing moves. The target slot comes from the item type and
    /// comparedGearNumber.
    /// </summary>
    private void Equip(CharacterSheetManager.PlayerPosition playerPosition)
    {
        if(playerPosition == CharacterSheetManager.PlayerPosition.LEFT)
        {
            if(item.level > GameManager.instance.leftPlayerManager.stat.level)
            {
                GameManager.instance.ShowOverlayInfoText("Your level is not high enough to equip this item!", 2.5f);
                return;
            }
        }
        else
        {
            if (item.level > GameManager.instance.rightPlayerManager.stat.level)
            {
                GameManager.instance.ShowOverlayInfoText("Your level is not high enough to equip this item!", 2.5f);
                return;
            }
        }

        GameManager.instance.audioManager.UiItemPositionChange();

        // This local slotId is the character sheet slot; this.slotId below is the inventory slot
        // the item came from.
        CharacterSheetManager.SlotId slotId = GuiManager.instance.GetCharacterSheetSlotId(item.itemType, comparedGearNumber);
        Item equippedItem = GameManager.instance.characterSheetManager.GetItemAtSlot(slotId, playerPosition);
        // On an empty sheet slot the item is placed and its inventory slot cleared. On an occupied
        // one, the inventory slot is cleared first so the replaced item can be added back at that
        // same index, then the sheet slot is swapped.
        if(equippedItem == null)
        {
            GameManager.instance.characterSheetManager.AddItemAtSlot(slotId, item,  playerPosition);
            GameManager.instance.inventoryManager.RemoveItemAtSlot(this.slotId, -1);
            GameManager.instance.inventoryManager.UpdateInventory();
        }
        else
        {            
            GameManager.instance.inventoryManager.RemoveItemAtSlot(this.slotId, -1);
            GameManager.instance.inventoryManager.AddItem(equippedItem, false, 1, this.slotId, false);
            GameManager.instance.characterSheetManager.RemoveItemAtSlot(slotId, playerPosition);
            GameManager.instance.characterSheetManager.AddItemAtSlot(slotId, item, playerPosition);
            
        }        
        // Stats text and the sheet are redrawn after either path, so the new item's stats show at
        // once.
        GameManager.instance.characterSheetManager.UpdateStatsText();
        GameManager.instance.characterSheetManager.UpdateSheet();
        GuiManager.instance.HideItemInfo();
    }


    public void DestoyItemFromInventory()
    {

    }

    public void UseItemFromInventory()
    {

    }

    /// <summary>
    /// Any click on the popup itself closes it.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        GuiManager.instance.HideItemInfo();
    }


}
