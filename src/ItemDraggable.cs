/*
 * Lets the player click, double-click and drag an item icon sitting in an inventory, storage
 * chest, character sheet or NPC inventory slot. A single click opens an item info popup beside the
 * slot. A double click moves the whole stack between the inventory and an open storage chest, or
 * into an open magic forge. Dragging hides the slot's own image and copies the item, its sprite
 * and its source slot into a shared drag element owned by the inventory manager, which then
 * follows the pointer. When the drag ends, a drop into the world is raycast against doors, chests
 * and other props, after which every panel is refreshed and the drag element is cleared.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Sits on the icon object whose parent is a slot dropzone, and the type of the parent's dropzone
/// component decides where a click or drag came from. The item it shows is supplied from outside
/// through SetItem.
/// </summary>
public class ItemDraggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler,
    IPointerUpHandler, IPointerClickHandler
{
    /// <summary>
    /// Shared drag object and component fetched from the inventory manager in Start; every slot
    /// writes into this same object.
    /// </summary>
    private GameObject inventoryDragElementObject;
    private InventoryDragElement inventoryDragElement;
    /// <summary>
    /// Image of the shared drag object, hidden in Start and shown only while a drag is in progress.
    /// </summary>
    private Image inventoryDragElementImage;
    private Image rarityImage;
    /// <summary>
    /// This slot icon's own Image; its sprite is copied onto the drag element when a drag begins.
    /// </summary>
    private Image inventoryImage;
    /// <summary>
    /// Item shown in this slot, set by SetItem; the click and drag handlers use it directly, so it
    /// needs to be set before the player interacts with the icon.
    /// </summary>
    private Item item;
    private InventoryManager inventoryManager;
    private CharacterSheetManager characterSheetManager;
    private GameManager gameManager;

    /// <summary>
    /// Click counter and first-click time for double-click detection, measured in unscaled time so
    /// pausing or slowing the game does not affect it.
    /// </summary>
    private float clickCount;
    private float firstClickTime;
    private float doubleClickMaxDelay = 0.4f;

    public void Awake()
    {
        // Found by scene object name here; Start then reads the other managers from it.
        gameManager = GameObject.Find("GameManager")
            .GetComponent<GameManager>();
    }

    private void Start()
    {
        // Read in Start, after the Awake calls of the loaded scene, from the game manager found in
        // Awake.
        inventoryManager = gameManager.inventoryManager;
        characterSheetManager = gameManager.characterSheetManager;

        inventoryDragElementObject = inventoryManager.inventoryDragElementObject;
        inventoryDragElement = inventoryManager.inventoryDragElement;
        inventoryDragElementImage = inventoryDragElementObject.GetComponent<Image>();

        // Every slot hides the shared drag image at start, so it stays invisible until a drag
        // begins.
        inventoryDragElementImage.enabled = false;

        inventoryImage = transform.GetComponent<Image>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Counts clicks to tell single from double clicks, places the info popup beside the parent
    /// slot, and works out which kind of slot the click came from. It then either moves the item on
    /// a double click or shows the popup on a single click.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        bool doubleClicked = false;
        // Example: a first click at t=10.0 sets count 1 and time 10.0; a second click at 10.3 is
        // within 0.4 s, so both reset and this is a double click; a second click at 10.6 instead
        // restarts counting as a new first click at 10.6.
        clickCount++;

        if (clickCount == 1)
        {
            firstClickTime = Time.unscaledTime;
        }
        else if (clickCount >= 2)
        {
            if (Time.unscaledTime - firstClickTime < doubleClickMaxDelay)
            {
                clickCount = 0;
                firstClickTime = 0.0f;
                doubleClicked = true;
            }
            else
            {
                clickCount = 1;
                firstClickTime = Time.unscaledTime;
            }
        }

        // Popup and slot widths are in canvas units, so they are multiplied by the canvas scale
        // factor to match the screen-pixel slot position.
        var itemInfoPopupWidth = GuiManager.instance.itemInfoPopupInventory.GetComponent<RectTransform>()
            .sizeDelta.x * GuiManager.instance.mainCanvas.scaleFactor;

        float itemInfoOffsetX = 0;
        var slotPosition = transform.parent.GetComponent<RectTransform>().position;
        var slotWidth = transform.parent.GetComponent<RectTransform>().sizeDelta.x *
                        GuiManager.instance.mainCanvas.scaleFactor;

        /*
         * If the slot is on the right side of the screen, offset the ItemInfoPopup to the left.
         * Else offset it to the right.
         */
        if (slotPosition.x > Screen.width * 0.6f)
        {
            // Example: on a 1920 px wide screen the threshold is 1152, so a slot at x=1300 puts
            // the popup one popup width to its left, while a slot at x=400 puts it one slot width
            // to the right.
            itemInfoOffsetX = -itemInfoPopupWidth;
        }
        else
        {
            itemInfoOffsetX = slotWidth;
        }

        var itemInfoPosition = new Vector2(slotPosition.x + itemInfoOffsetX, slotPosition.y);

        // Defaults used when the parent has none of the four dropzone types: inventory source,
        // slot 0 and the left player position.
        var clickSource = ItemInfoPopupUi.ClickSource.Inventory;
        var slotId = 0;
        var playerPosition = CharacterSheetManager.PlayerPosition.LEFT;

        // Dropzone types are checked in this order and the first match wins.
        if (transform.gameObject.transform.parent.GetComponent<InventoryDropzone>())
        {
            clickSource = ItemInfoPopupUi.ClickSource.Inventory;
            slotId = transform.gameObject.transform.parent.GetComponent<InventoryDropzone>().slotId;

            // Clicking an inventory slot clears the new-item mark at that slot.
            GameManager.instance.inventoryManager.ClearNewItemAtSlot(slotId);
        }
        else if (transform.gameObject.transform.parent.GetComponent<StorageChestDropzone>())
        {
            clickSource = ItemInfoPopupUi.ClickSource.StorageChest;
            slotId = transform.gameObject.transform.parent.GetComponent<StorageChestDropzone>().slotId;
        }
        else if (transform.gameObject.transform.parent.GetComponent<CharacterSheetDropzone>())
        {
            clickSource = ItemInfoPopupUi.ClickSource.CharacterSheet;
            // The character sheet slot id is cast to int, and that dropzone also supplies which
            // player's sheet the slot belongs to.
            slotId = (int)transform.gameObject.transform.parent.GetComponent<CharacterSheetDropzone>().slotId;
            playerPosition = transform.gameObject.transform.parent.GetComponent<CharacterSheetDropzone>().playerPosition;
        }
        else if (transform.gameObject.transform.parent.GetComponent<InventoryDropzoneNpc>())
        {
            clickSource = ItemInfoPopupUi.ClickSource.NpcInventory;
            slotId = transform.gameObject.transform.parent.GetComponent<InventoryDropzoneNpc>().slotId;
        }


        // Only inventory and storage chest sources react to a double click; character sheet and
        // NPC slots match neither branch and do nothing.
        if (doubleClicked)
        {
            if (clickSource == ItemInfoPopupUi.ClickSource.Inventory)
            {
                /* Double clicking a slot from the inventory when a Storage Chest GUI is open,
                   moves the item to the Storage Chest.
                   If the chest is full, nothing happens.
                   The inventory is updated.
                */
                if (StorageChestManager.instance.IsPanelOpen())
                {
                    // The whole inventory count of this item id is offered to the chest; only if
                    // the chest accepts it is the inventory slot removed and the inventory
                    // redrawn.
                    if (StorageChestManager.instance.AddItem(item,
                        GameManager.instance.inventoryManager.inventory.GetItemCount(item.id), -1))
                    {
                        GameManager.instance.inventoryManager.RemoveItemAtSlot(slotId, -1);
                        GameManager.instance.inventoryManager.UpdateInventory();

                        AudioManager.instance.UiItemPositionChange();
                        GuiManager.instance.HideItemInfo();
                    }
                }

                // This check is separate from the chest one rather than an else branch.
                if (MagicForgeManager.instance.isMagicForgeOpen)
                {
                    MagicForgeManager.instance.AddItem(item, slotId);

                    AudioManager.instance.UiItemPositionChange();
                    GuiManager.instance.HideItemInfo();
                }
            }

            if (clickSource == ItemInfoPopupUi.ClickSource.StorageChest)
            {
                // Reverse direction: the chest's full count of this item id is offered to the
                // inventory, and the chest slot is removed only when the inventory accepts it.
                if (GameManager.instance.inventoryManager.AddItem(item, false,
                    StorageChestManager.instance.storage.GetItemCount(item.id), -1, false))
                {
                    StorageChestManager.instance.RemoveItemAtSlot(slotId);

                    AudioManager.instance.UiItemPositionChange();
                    GuiManager.instance.HideItemInfo();
                }
            }
        }
        /* Regular left click -> Show Item Info Window.
         */
        else
        {
            // NPC inventory slots show no popup on a single click.
            if (clickSource == ItemInfoPopupUi.ClickSource.NpcInventory)
            {
                return;
            }
            
            GuiManager.instance.ShowItemInfo(item, itemInfoPosition, clickSource, slotId, playerPosition);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Called from outside to bind the item this icon represents.
    /// </summary>
    public void SetItem(Item item)
    {
        this.item = item;
    }

    /// <summary>
    /// Starts a drag unless the shared drag element already holds an item or the magic forge is
    /// open. Otherwise it highlights matching equipment slots, records the source slot and turns
    /// the shared element into a copy of this icon under the pointer.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        // The popup is hidden even when the drag is then refused.
        GuiManager.instance.HideItemInfo();

        if (inventoryDragElement.item != null)
        {
            return;
        }

        if (MagicForgeManager.instance.isMagicForgeOpen)
        {
            return;
        }

        gameManager.HideTooltip();

        // Equipment slots light up only when no NPC, forge or chest panel is open.
        if (!gameManager.isNpcPanelOpen)
        {
            /*
             * Highlight character sheet slots.
             */
            if (!gameManager.isNpcPanelOpen && !MagicForgeManager.instance.isMagicForgeOpen &&
                !StorageChestManager.instance.IsPanelOpen())
            {
                // Each item type lights its own slot group; types not listed here highlight
                // nothing.
                if (item.itemType == Item.ItemType.SHIELD)
                {
                    characterSheetManager.HighlightShieldSlots();
                }

                if (item.itemType == Item.ItemType.WEAPON)
                {
                    characterSheetManager.HighlightWeaponSlots();
                }

                if (item.itemType == Item.ItemType.HAT)
                {
                    characterSheetManager.HighlightHatSlots();
                }

                if (item.itemType == Item.ItemType.ARMOR)
                {
                    characterSheetManager.HighlightArmorSlots();
                }

                if (item.itemType == Item.ItemType.BOOTS)
                {
                    characterSheetManager.HighlightBootsSlots();
                }

                if (item.itemType == Item.ItemType.RING)
                {
                    characterSheetManager.HighlightRingSlots();
                }

                if (item.itemType == Item.ItemType.NECKLACE)
                {
                    characterSheetManager.HighlightNecklaceSlots();
                }

                if (item.itemType == Item.ItemType.CONSUMABLE)
                {
                    characterSheetManager.HighlightConsumableSlots();
                }

                if (item.itemType == Item.ItemType.CLOAK)
                {
                    characterSheetManager.HighlightCloakSlots();
                }

                if (item.itemType == Item.ItemType.BELT)
                {
                    characterSheetManager.HighlightBeltSlots();
                }

                if (item.itemType == Item.ItemType.GLOVES)
                {
                    characterSheetManager.HighlightGlovesSlots();
                }

                if (item.itemType == Item.ItemType.BRACERS)
                {
                    characterSheetManager.HighlightBracersSlots();
                }
            }
        }

        // The slot icon is hidden so the item appears lifted out; it is not re-enabled here, and
        // OnEndDrag refreshes all panels afterwards.
        gameObject.GetComponent<Image>().enabled = false;

        /* Code to identify which slot item is dragged from.
         */
        if (!gameManager.isNpcPanelOpen)
        {
            // The source is recorded as a string tag that OnEndDrag compares against. A parent
            // that is neither an inventory nor a chest slot is taken to be a character sheet slot,
            // whose id goes in a separate field together with the player position.
            if (transform.gameObject.transform.parent.GetComponent<InventoryDropzone>())
            {
                int slotId = transform.gameObject.transform.parent.GetComponent<InventoryDropzone>().slotId;
                inventoryDragElement.slotId = slotId;
                inventoryDragElement.draggedFrom = "inventory";
            }

            else if (transform.gameObject.transform.parent.GetComponent<StorageChestDropzone>())
            {
                int slotId = transform.gameObject.transform.parent.GetComponent<StorageChestDropzone>().slotId;
                inventoryDragElement.slotId = slotId;
                inventoryDragElement.draggedFrom = "storageChest";
            }
            else
            {
                var slotId = transform.gameObject.transform.parent.GetComponent<CharacterSheetDropzone>().slotId;
                inventoryDragElement.characterSheetSlotId = slotId;
                inventoryDragElement.draggedFrom = "characterSheet";
                inventoryDragElement.playerPosition = transform.gameObject.transform.parent
                    .GetComponent<CharacterSheetDropzone>().playerPosition;
            }
        }
        else
        {
            int slotId;
            // With the NPC panel open, the grandparent object's name tells the player's inventory
            // slots apart from the NPC's.
            if (transform.gameObject.transform.parent.parent.name == "InventorySlots")
            {
                slotId = transform.gameObject.transform.parent.GetComponent<InventoryDropzone>().slotId;
                inventoryDragElement.draggedFrom = "npcPanelInventory";
            }
            else
            {
                slotId = transform.gameObject.transform.parent.GetComponent<InventoryDropzoneNpc>().slotId;
                inventoryDragElement.draggedFrom = "npcPanelNpc";
            }

            inventoryDragElement.slotId = slotId;
        }

        // Raycast blocking is turned off so pointer events pass through the floating copy to the
        // dropzone beneath it; the copy is scaled to 1.1 to stand out.
        inventoryDragElementObject.SetActive(true);
        inventoryDragElementImage.enabled = true;
        inventoryDragElementObject.transform.position = eventData.position;
        inventoryDragElementImage.sprite = inventoryImage.sprite;
        inventoryDragElementObject.GetComponent<CanvasGroup>().blocksRaycasts = false;

        // A non-null item marks a drag as active, and OnBeginDrag on any slot refuses to start
        // until OnEndDrag clears it.
        inventoryDragElement.item = item;
        inventoryDragElementObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Follows the pointer in screen coordinates, the same space used when the drag began.
        inventoryDragElementObject.transform.position = eventData.position;
    }

    /// <summary>
    /// Finishes a drag: a world drop is resolved by a raycast, then every panel is refreshed and
    /// the shared drag element is reset.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        // The flag is set outside this class; only when it is true is the 3D world queried.
        if (inventoryDragElement.isDraggedToWorld)
        {
            // Casts from the main camera through the current mouse position, up to 50 units; a
            // miss does nothing and shows no message.
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray.origin, ray.direction, out var hit, 50f))
            {
                var decorationDroppable = hit.transform.GetComponent<DecorationDroppable>();
                var skullGemLock = hit.transform.GetComponent<SkullGemLock>();
                var prayingAltar = hit.transform.GetComponent<PrayingAltar>();
                var summoningStatue = hit.transform.GetComponent<SummoningStatue>();

                // Targets are tested in this order and the first match wins: door tag, chest,
                // decoration, altar, statue, skull gem lock. Anything else that is hit shows the
                // "Nothing happened." message in chat and as floating text.
                if (hit.transform.tag == "door")
                {
                    // An item is removed only after the target accepts it, and for most targets
                    // only when it was dragged from the inventory; one unit is taken.
                    var usedKey = hit.transform.GetComponent<Door>().UseKey(inventoryDragElement.item);

                    if (usedKey && inventoryDragElement.draggedFrom == "inventory")
                    {
                        inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId, 1);
                    }
                }
                else if (hit.transform.GetComponent<Chest>() != null)
                {
                    var usedKey = hit.transform.GetComponent<Chest>().UseKey(inventoryDragElement.item);
                    
                    if (usedKey && inventoryDragElement.draggedFrom == "inventory")
                    {
                        // For a chest, one unit is removed by item id rather than from the dragged
                        // slot.
                        inventoryManager.RemoveItemById(inventoryDragElement.item.id, 1);
                    }
                }
                else if (decorationDroppable != null)
                {
                    var dropped = decorationDroppable.Drop(inventoryDragElement.item);

                    if (dropped && inventoryDragElement.draggedFrom == "inventory")
                    {
                        inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId, 1);
                    }
                }
                else if (prayingAltar != null)
                {
                    var used = prayingAltar.Drop(inventoryDragElement.item);

                    if (used)
                    {
                        if (inventoryDragElement.draggedFrom == "inventory")
                        {
                            inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId, 1);
                        }

                        // The altar is the only target that also consumes an item dragged from the
                        // character sheet.
                        if (inventoryDragElement.draggedFrom == "characterSheet")
                        {
                            characterSheetManager.RemoveItemAtSlot(inventoryDragElement.characterSheetSlotId,
                                inventoryDragElement.playerPosition);
                        }
                    }
                }
                else if (summoningStatue != null)
                {
                    var used = summoningStatue.Drop(inventoryDragElement.item);

                    if (used && inventoryDragElement.draggedFrom == "inventory")
                    {
                        inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId, 1);
                    }
                }
                else if (skullGemLock != null)
                {
                    var usedKey = skullGemLock.Drop(inventoryDragElement.item);

                    if (usedKey && inventoryDragElement.draggedFrom == "inventory")
                    {
                        inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId, 1);
                    }
                }
                else
                {
                    gameManager.AddChatLine(
                        LocalizationManager.GetTranslation("Dynamic/Nothing happened."));
                    FloatingTextManager.instance.ShowText(
                        LocalizationManager.GetTranslation("Dynamic/Nothing happened."), 1.5f);
                }
            }
        }

        /* INFO: Reset and hide drag /drop. */
        inventoryDragElement.isDraggedToWorld = false;
        // Cleanup runs after every drag, dropped or not, redrawing all four panels so the hidden
        // icon and any moved items show their current state.
        characterSheetManager.HighlightNone();
        inventoryManager.UpdateInventory();
        StorageChestManager.instance.UpdateSlots();
        characterSheetManager.UpdateSheet();
        gameManager.npcInventoryManager.UpdateInventory();

        // Raycast blocking is restored and the element hidden; clearing the item lets the next
        // drag begin.
        inventoryDragElementObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
        inventoryDragElementObject.SetActive(false);
        inventoryDragElement.item = null;

        // Currency text is refreshed last, after the inventory has been redrawn.
        GuiManager.instance.UpdateInventoryCurrencyText();
    }
}
