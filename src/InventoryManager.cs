/*
 * Moves items by drag and drop between the player's inventory grid, an NPC shop panel, a storage
 * chest and the character sheet. One InventoryDragElement in the scene is shared state: it holds
 * the dragged item, its source slot and a draggedFrom tag, and each dropzone reads it in OnDrop to
 * choose which manager call to make. InventoryManager owns an Inventory in which slot entries and
 * per-id stack counts must change together. After the data changes, UpdateInventory re-initialises
 * every grid slot object. The same class also sorts the grid and produces the lucky chest items.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using I2.Loc;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// Carries the state of the current drag, which the dropzones read. draggedFrom is compared against
/// "inventory", "npcPanelInventory", "storageChest" and "characterSheet", so a new source needs a
/// matching branch in the OnDrop handlers.
/// </summary>
public class InventoryDragElement : MonoBehaviour
{
    public Item item;
    public int slotId = 0;
    public CharacterSheetManager.SlotId characterSheetSlotId;
    public CharacterSheetManager.PlayerPosition playerPosition;
    public bool isDraggedToWorld;
    public bool droppedToValidPlace;
    public string draggedFrom = "inventory";

    /// <summary>
    /// With no item set at start, any OnDrop that arrives before the first drag returns at its null
    /// check.
    /// </summary>
    private void Start()
    {
        item = null;
    }
}


/// <summary>
/// Drop target for one slot of the player's grid; slotId is the destination slot passed to the
/// InventoryManager calls.
/// </summary>
public class InventoryDropzone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    protected GameManager gameManager;
    private InventoryDragElement inventoryDragElement;
    private InventoryManager inventoryManager;
    private NpcInventoryManager npcInventoryManager;
    private CharacterSheetManager characterSheetManager;

    public int slotId = 0;
    
    private void Awake()
    {
        // GameObject.Find only returns active objects, so an object named exactly "GameManager"
        // must be active when this Awake runs.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    private void Start()
    {
        // These references are taken in Start, which Unity calls only after every Awake has run.
        inventoryManager = gameManager.inventoryManager;
        npcInventoryManager = gameManager.npcInventoryManager;
        characterSheetManager = gameManager.characterSheetManager;
        inventoryDragElement = inventoryManager.inventoryDragElement;
    }

    public void OnDrop(PointerEventData eventData)
    {
        // A drag with no item, or with an item whose name is empty, does nothing.
        if (inventoryDragElement.item == null || inventoryDragElement.item.name == String.Empty)
        {
            return;
        }
        
        // While the NPC panel is open, "npcPanelInventory" is handled as a slot swap inside the
        // player's own InventoryManager. Any other source is treated as buying from the NPC into
        // this slot.
        if (gameManager.isNpcPanelOpen)
        {
            if (inventoryDragElement.draggedFrom == "npcPanelInventory")
            {
                GameManager.instance.inventoryManager.SwitchItemsAtSlots(inventoryDragElement.slotId, slotId);
                AudioManager.instance.UiItemPositionChange();
            }
            else
            {
                GameManager.instance.inventoryManager.BuyFromNpc(inventoryDragElement.item, inventoryDragElement.slotId, slotId);
            }
        }
        else if(inventoryDragElement.draggedFrom == "inventory")
        {
            GameManager.instance.inventoryManager.SwitchItemsAtSlots(inventoryDragElement.slotId, slotId);
            AudioManager.instance.UiItemPositionChange();
        }
        else if (inventoryDragElement.draggedFrom == "storageChest")
        {
            // The whole stack moves, because the amount is the storage count for that item id.
            // With slotId given, AddItem either places the stack here or fails if the slot holds
            // another item. The chest slot is emptied only after a successful add, so a failed add
            // leaves the item in the chest.
            bool addSuccess = GameManager.instance.inventoryManager.AddItem(inventoryDragElement.item, false, StorageChestManager.instance.storage.GetItemCount(inventoryDragElement.item.id), slotId);
            if (addSuccess)
            {
                StorageChestManager.instance.RemoveItemAtSlot(inventoryDragElement.slotId);
                AudioManager.instance.UiItemPositionChange();
            }
        }
        else if(inventoryDragElement.draggedFrom == "characterSheet")
        {
            // The item is unequipped only after the inventory has accepted it, and
            // droppedToValidPlace records that the drop was handled.
            bool addedItemSuccessfully = GameManager.instance.inventoryManager.AddItem(inventoryDragElement.item, false, 1, slotId);
            if (addedItemSuccessfully)
            {
                characterSheetManager.RemoveItemAtSlot(inventoryDragElement.characterSheetSlotId, inventoryDragElement.playerPosition);
                
                inventoryDragElement.droppedToValidPlace = true;
                characterSheetManager.UpdateStatsText();
                AudioManager.instance.UiItemPositionChange();
            }
        }
    }

    

    /// <summary>
    /// These handlers are empty; the class still implements the pointer interfaces.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}

/// <summary>
/// Drop target on the NPC side of the shop panel. Only drags from the player's inventory as shown
/// in that panel are sold. Any other drop just redraws the NPC inventory from its data.
/// </summary>
public class InventoryDropzoneNpc : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    protected GameManager gameManager;
    private GameObject inventoryDragElementObject;
    private InventoryDragElement inventoryDragElement;
    private InventoryManager inventoryManager;
    private NpcInventoryManager npcInventoryManager;

    public int slotId = 0;
    
    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        // GameObject.Find only returns active objects, and ClearDraggableItem deactivates the drag
        // element, so the element must be active when this Awake runs.
        inventoryDragElementObject = GameObject.Find("InventoryDragElement");
        inventoryDragElement = inventoryDragElementObject.GetComponent<InventoryDragElement>();
    }

    private void Start()
    {
        inventoryManager = gameManager.inventoryManager;
        npcInventoryManager = gameManager.npcInventoryManager;
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (inventoryDragElement.item == null || inventoryDragElement.item.name == String.Empty)
        {
            return;
        }

        if (inventoryDragElement.draggedFrom == "npcPanelInventory")
        {
            GameManager.instance.npcInventoryManager.SellItemToNpc(inventoryDragElement.item, inventoryDragElement.slotId);
            // After the sale, both grids are redrawn from their data.
            npcInventoryManager.UpdateInventory();
            inventoryManager.UpdateInventory();
        } 
        else
        {
            npcInventoryManager.UpdateInventory();
            gameManager.audioManager.UiItemPositionChange();
        }
    }

    

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}

/// <summary>
/// Plain class rather than a MonoBehaviour, which fetches scene objects by name when it is
/// constructed. It must therefore be built while GameManager, InventorySlots and
/// InventoryDragElement are active in the scene.
/// </summary>
public class InventoryManager
{
    public Inventory inventory;
    protected GameManager gameManager;
    GameObject inventorySlots;

    public GameObject inventoryDragElementObject;
    public InventoryDragElement inventoryDragElement;

    /// <summary>
    /// Slot ids that should show the new-item label. AddItem appends to this list, and
    /// ClearNewItems and ClearNewItemAtSlot remove from it.
    /// </summary>
    public List<int> newItemSlotIds = new List<int>();

    //constructor--------------------
    public InventoryManager()
    {
        inventory = new Inventory();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        inventorySlots = GameObject.Find("InventorySlots");
        inventoryDragElementObject = GameObject.Find("InventoryDragElement");
        inventoryDragElement = inventoryDragElementObject.GetComponent<InventoryDragElement>();
    }

    //methods--------------------
    public void ClearDraggableItem()
    {
        // Ends a drag by redrawing the character sheet and NPC grid, setting blocksRaycasts back
        // to true, hiding the drag element and clearing its item so later drops are ignored.
        inventoryDragElement.isDraggedToWorld = false;
        gameManager.characterSheetManager.HighlightNone();
        gameManager.characterSheetManager.UpdateSheet();
        gameManager.npcInventoryManager.UpdateInventory();

        inventoryDragElementObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
        inventoryDragElementObject.SetActive(false);
        inventoryDragElement.item = null;
        GuiManager.instance.UpdateInventoryCurrencyText();
    }

    public bool IsDraggedToWorldInProgress()
    {
        // True only while a drag marked as going to the world still holds an item;
        // ClearDraggableItem resets the flag and clears the item.
        if (inventoryDragElement.isDraggedToWorld == true && inventoryDragElement.item != null)
            return true;
        return false;
    }

    /// <summary>
    /// Reassigns, in place, the image path of every item whose image still contains
    /// "item_atlas_new". Catalogue items take the current catalogue image for their id. Generated
    /// items get a random image from the list for their type, where integer Random.Range excludes
    /// the upper bound and so yields an index from 0 to Count - 1. Generated items of any other
    /// type keep their image.
    /// </summary>
    public void UpdateItemImagesToAtlas(List<Item> _itemsToUpgrade)
    {
        List<string> weaponImages = GameManager.instance.itemManager.GetWeaponImages();
        List<string> hatImages = GameManager.instance.itemManager.GetHatImages();
        List<string> chestImages = GameManager.instance.itemManager.GetChestImages();
        List<string> bootsImages = GameManager.instance.itemManager.GetBootsImages();
        List<string> ringImages = GameManager.instance.itemManager.GetRingImages();
        List<string> necklaceImages = GameManager.instance.itemManager.GetNecklaceImages();
        List<string> shieldImages = GameManager.instance.itemManager.GetShieldImages();

        foreach (var item in _itemsToUpgrade)
        {
            if (item.image.Contains("item_atlas_new"))
            {
                if (item.isGenerated == false)
                {
                    Item newItem = GameManager.instance.itemManager.GetItemById(item.id);
                    item.image = newItem.image;
                }
                else
                {
                    if (item.itemType == Item.ItemType.WEAPON)
                        item.image = weaponImages[UnityEngine.Random.Range(0, weaponImages.Count)];
                    else if (item.itemType == Item.ItemType.HAT)
                        item.image = hatImages[UnityEngine.Random.Range(0, hatImages.Count)];
                    else if (item.itemType == Item.ItemType.ARMOR)
                        item.image = chestImages[UnityEngine.Random.Range(0, chestImages.Count)];
                    else if (item.itemType == Item.ItemType.BOOTS)
                        item.image = bootsImages[UnityEngine.Random.Range(0, bootsImages.Count)];
                    else if (item.itemType == Item.ItemType.RING)
                        item.image = ringImages[UnityEngine.Random.Range(0, ringImages.Count)];
                    else if (item.itemType == Item.ItemType.NECKLACE)
                        item.image = necklaceImages[UnityEngine.Random.Range(0, necklaceImages.Count)];
                    else if (item.itemType == Item.ItemType.SHIELD)
                        item.image = shieldImages[UnityEngine.Random.Range(0, shieldImages.Count)];
                }
            }
        }
    }

    public void SetInventoryAfterLoadGame(Inventory _inventoryToSet)
    {
        // The loaded dictionaries are assigned by reference, not copied. A null itemsCount keeps
        // the current counts, and numberOfSlots and the items list are not taken from the loaded
        // inventory here.
        inventory.itemsDictionary = _inventoryToSet.itemsDictionary;
        inventory.goldAmount = _inventoryToSet.goldAmount;
        if(_inventoryToSet.itemsCount != null)
        {
            inventory.itemsCount = _inventoryToSet.itemsCount;
        }
    }
    
    /// <summary>
    /// Metoda, która resetuje ID itemków jakie nie są stackowane w inventory a n ie są w dictionary tego że są itemCount.
    /// </summary>
    public void MigrateOldNotStackableItems()
    {
        // Collapses stackable items that sit in slots with no itemsCount entry into one counted
        // stack per id. Example: id 30001 in slots 2, 5 and 9 with no count frees all three slots,
        // then AddItem puts a single stack of 3 in the first empty slot. Slots are collected first
        // and removed after the loop, because changing a Dictionary while enumerating it throws.
        var dictionaryToAdd = new Dictionary<Item, int>();
        var slotIdsToRemove = new List<int>();
        foreach (KeyValuePair<int, Item> kv in inventory.itemsDictionary)
        {
            if(kv.Value.IsStackable() == true && inventory.itemsCount.ContainsKey(kv.Value.id) == false)
            {
                // The number of slots holding an id is counted once, on its first slot; the other
                // slots with that id are only queued for removal.
                if (dictionaryToAdd.Keys.Any(i => i.id == kv.Value.id) == false)
                {
                    int _amountToAdd = inventory.itemsDictionary.Count(pair => pair.Value.id == kv.Value.id);
                    dictionaryToAdd.Add(kv.Value, _amountToAdd);
                }
                slotIdsToRemove.Add(kv.Key);
            }
        }

        foreach (var slotId in slotIdsToRemove)
        {
            inventory.itemsDictionary.Remove(slotId);
        }

        foreach (KeyValuePair<Item, int> kv in dictionaryToAdd)
        { 
            // chatMessage false keeps the migration silent, but AddItem still notifies the side
            // quest manager and marks the slot as new.
            AddItem(kv.Key,false,kv.Value);
        }
    }

    public Inventory GetInventory()
    {
        return inventory;
    }

    public bool AddGold(int amount, float messageTimer = 2.0f)
    {
        // Adds gold with no upper bound, updates the currency text and reports the amount in chat
        // and as floating text shown for messageTimer seconds. The method always returns true.
        inventory.goldAmount = inventory.goldAmount + amount;
        GuiManager.instance.UpdateInventoryCurrencyText();
        gameManager.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/You got x gold."), amount));
        FloatingTextManager.instance.ShowText(string.Format(LocalizationManager.GetTranslation("Dynamic/You got x gold."), amount), messageTimer);
        return true;
    }

    public void RemoveGold(int amount)
    {
        // Does not check the balance; BuyFromNpc checks the player's gold before calling this.
        inventory.goldAmount = inventory.goldAmount - amount;
        GuiManager.instance.UpdateInventoryCurrencyText();
    }

    public int GetEmptySpaceCount()
    {
        // Counts occupied slots, so a stack of any size uses one slot. Example: 25 slots and 20
        // entries give 5.
        return GetNumberOfSlots() - inventory.itemsDictionary.Count;
    }

    public bool AddItemsById(List<int> itemIds, int goldAmount)
    {
        return AddItems(gameManager.itemManager.GetItemsByIds(itemIds), goldAmount);
    }

    public bool AddItemById(int itemId)
    {
        return AddItem(gameManager.itemManager.GetItemById(itemId));
    }

    public bool AddItems(List<Item> itemsToAdd, int goldAmount)
    {
        // All or nothing: the slots needed are counted first, and nothing is added unless they all
        // fit. Each non-stackable item needs its own slot, and each stackable id not yet held
        // needs one slot however often it appears. Example: two swords, two units of a rune not
        // held and one unit of a rune already held need 2 + 1 + 0 = 3 slots.
        int emptySlotLeft = 0;
        List<int> itemIdsChecked = new List<int>();
        foreach (Item item in itemsToAdd)
        {
            if (item.IsStackable() == false)
            {
                emptySlotLeft++;
            }
            else if (inventory.IsItemInInventory(item.id) == false)
            {
                if(itemIdsChecked.Contains(item.id) == false)
                {
                    itemIdsChecked.Add(item.id);
                    emptySlotLeft++;
                }
            }
        }

        if (GetEmptySpaceCount() < emptySlotLeft)
        {
            // When at most one slot was needed the plain message is shown; otherwise the message
            // names how many slots were needed.
            if (emptySlotLeft <= 1)
            {
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
                gameManager.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            }
            else
            {
                gameManager.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory for x items."), emptySlotLeft));
                gameManager.ShowOverlayInfoWithBg(string.Format(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory for x items."), emptySlotLeft));
            }
            return false;
        }

        foreach (Item item in itemsToAdd)
        {
            // Each item goes through AddItem with default arguments, so each one gets a chat line,
            // the loot overlay and a new-item label, and each stackable entry adds one unit.
            AddItem(item);
        }

        if (goldAmount > 0)
            AddGold(goldAmount,2f);
        UpdateInventory();
        return true;
    }

    public int GetNumberOfSlots()
    {
        return inventory.GetNumberOfSlots();
    }

    /// <summary>
    /// metoda, która dla itemów które nie są stackowalne zwrócę pierwsze miejsce, a dla stackowalnych jeśli jest już item w ekwipunku to jest dodawany count
    /// </summary>
    /// <param name="itemToAdd"></param>
    /// <returns></returns>
    public int GetFirstAvailableSlotForItem(Item itemToAdd)
    {
        //dla stackowalnych itemów szukamy, czy już nie posiadamy takiego
        if (itemToAdd.IsStackable() && inventory.IsItemInInventory(itemToAdd.id))
            return inventory.GetItemSlotId(itemToAdd.id);
        // Non-stackable items, and stackables not yet held, go to the lowest empty slot.
        return GetFirstEmptySlot();
    }

    public int GetFirstEmptySlot()
    {
        // Only indices below numberOfSlots are checked, and -1 is returned when all of them are
        // taken.
        for (int i = 0; i < GetNumberOfSlots(); i++)
        {
            Item oldItem = inventory.GetItemAtSlotId(i);
            if (oldItem == null)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Adds amountToAdd of the item, either at slotId or, when slotId is -1, at the slot chosen by
    /// GetFirstAvailableSlotForItem. A given slot must be empty or hold the same stackable id;
    /// otherwise the method returns false without a message, which drops onto occupied slots rely
    /// on. A stackable id that is already held only has its count raised, and no entry is added at
    /// whichever slot was passed. On success the side quest manager is notified, the slot may be
    /// labelled new and the grid is redrawn.
    /// </summary>
    public bool AddItem(Item item, bool chatMessage = true, int amountToAdd = 1, int slotId = -1, bool needNewItemLabel = true)
    {
        if (slotId == -1)
        {
            slotId = GetFirstAvailableSlotForItem(item);

            if (slotId == -1)
            {
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
                gameManager.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
                return false;
            }
        }

        Item oldItem = inventory.GetItemAtSlotId(slotId);
        if(oldItem != null)
        {
            if(oldItem.IsStackable() == false || oldItem.id != item.id)
                return false;
        }

        // Capacity checks: a new slot entry needs a free slot, which a non-stackable item always
        // takes and a stackable item takes only when its id is not held yet.
        if (item.IsStackable() == false && inventory.itemsDictionary.Count >= GetNumberOfSlots())
        {
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            gameManager.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            return false;
        }

        if (item.IsStackable() && inventory.IsItemInInventory(item.id) == false && inventory.itemsDictionary.Count >= GetNumberOfSlots())
        {
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            gameManager.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            return false;
        }


        if (item.IsStackable())
        {
            if (inventory.IsItemInInventory(item.id))
            {
                // Stacks are counted in itemsCount by id, so amountToAdd raises the single count
                // that belongs to the item's one slot.
                inventory.itemsCount[item.id] += amountToAdd;
            }
            else
            {
                // A new stack adds both a slot entry and a count; the two maps must stay in step
                // for GetItemCount and RemoveItemAtSlot to work.
                inventory.itemsDictionary.Add(slotId, item);
                inventory.itemsCount.Add(item.id, amountToAdd);
            }
        }
        else
        {
            inventory.itemsDictionary.Add(slotId, item);
        }

        if (chatMessage == true)
        {
            gameManager.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/x added to inventory."), item.GetColoredName()));
            LootOverlayManager.instance.ShowLoot(item);
        }

        // Runs for every successful add, including the re-adds made by
        // MigrateOldNotStackableItems.
        GameManager.instance.sideQuestManager.ItemPickedUp(item);

        // The slot is labelled new even when only an existing stack's count grew.
        if (needNewItemLabel)
            newItemSlotIds.Add(slotId);

        UpdateInventory();
        return true;
    }

    /// <summary>
    /// Metoda, która usuwa itemka z inventory po slocie. 
    /// </summary>
    /// <param name="slotId"></param>
    /// <param name="amountToRemove">Ilość do usunięcia, jeśli przekaże się -1 to removnięty zostaje cały stack danego przedmiotu</param>
    public void RemoveItemAtSlot(int slotId, int amountToRemove = -1)
    {
        // GetItemAtSlot uses the dictionary indexer, so an empty slotId throws
        // KeyNotFoundException. Example: removing 2 from a stack of 5 leaves 3, while removing 5
        // or more, or passing -1, removes both the count and the slot entry. A non-stackable
        // item's slot is always cleared.
        Item itemAtSlot = GetItemAtSlot(slotId);

        if (itemAtSlot.IsStackable())
        {
            if (amountToRemove == -1)
            {
                inventory.itemsCount.Remove(itemAtSlot.id);
                inventory.itemsDictionary.Remove(slotId);
            }
            else
            {
                inventory.itemsCount[itemAtSlot.id] -= amountToRemove;
                if(inventory.itemsCount[itemAtSlot.id] <= 0)
                {
                    inventory.itemsCount.Remove(itemAtSlot.id);
                    inventory.itemsDictionary.Remove(slotId);
                }
            }
        }
        else
        {
            inventory.itemsDictionary.Remove(slotId);
        }
    }

    /// <summary>
    /// Metoda, która usuwa itemka z inventory po id.
    /// </summary>
    /// <param name="_itemId"></param>
    /// <param name="amountToRemove">Ilość do usunięcia, jeśli przekaże się -1 to removnięty zostaje cały stack danego przedmiotu</param>
    public void RemoveItemById(int _itemId, int amountToRemove = 1)
    {
        // A stack that holds more than amountToRemove keeps the difference; otherwise it is
        // removed whole, the same as passing -1. Example: with 3 held, removing 1 leaves 2; with 1
        // held, removing 1 removes the stack. The count is dropped first, so RemoveItemAtSlot then
        // finds no count to remove, which Dictionary.Remove allows, and clears the slot. An id
        // that is not held changes nothing.
        Item itemAtSlot = GameManager.instance.itemManager.GetItemById(_itemId);
        int _slotId = inventory.GetItemSlotId(itemAtSlot.id);

        if (itemAtSlot.IsStackable())
        {
            int _itemCount = inventory.GetItemCount(_itemId);
            if (amountToRemove != -1 && _itemCount > amountToRemove)
            {
                inventory.itemsCount[_itemId] = _itemCount - amountToRemove;
            }
            else
            {
                inventory.itemsCount.Remove(_itemId);
                if(_slotId != -1)
                    RemoveItemAtSlot(_slotId);
            }

        }
        else
        {
            if(_slotId != -1)
                RemoveItemAtSlot(_slotId);
        }
        
    }

    public Item GetItemAtSlot(int slotId)
    {
        // Throws KeyNotFoundException for an empty slot, unlike Inventory.GetItemAtSlotId, which
        // returns null.
        return inventory.itemsDictionary[slotId];
    }

    public void SwitchItemsAtSlots(int slotFrom, int slotTo)
    {
        // slotFrom must hold an item, or the indexer throws. Moving onto an empty slot leaves
        // slotFrom empty, while moving onto an occupied slot swaps the two items. Counts are keyed
        // by item id, so a stack keeps its count when it moves.
        Item itemFrom = inventory.itemsDictionary[slotFrom];
        Item itemTo = null;
        if (inventory.itemsDictionary.ContainsKey(slotTo))
        {
            itemTo = inventory.itemsDictionary[slotTo];
        }

        inventory.itemsDictionary.Remove(slotFrom);
        inventory.itemsDictionary.Remove(slotTo);
        inventory.itemsDictionary[slotTo] = itemFrom;
        if (itemTo != null)
        {
            inventory.itemsDictionary[slotFrom] = itemTo;
        }

        UpdateInventory();
    }

    /// <summary>
    /// Metoda, która zwraca nextEmptySlotId do Gridów.
    /// </summary>
    /// <returns></returns>
    private int GetNextEmptySlotId()
    {
        return inventory.GetUsedSpace() + 1;
    }

    public void BuildInventorySlots()
    {
        foreach (Transform t in inventorySlots.transform)
        {
            // Object.Destroy takes effect at the end of the frame, so the old slot objects remain
            // children until then.
            UnityEngine.Object.Destroy(t.gameObject);
        }
        var src = Resources.Load("InventoryElement");

        // Creates one prefab instance per slot and initialises it with its index, so child order
        // matches slot ids.
        for (int i = 0; i < GetNumberOfSlots(); i++)
        {
            GameObject button = UnityEngine.Object.Instantiate(src, Vector3.zero, Quaternion.identity) as GameObject;
            button.transform.SetParent(inventorySlots.transform);
            button.GetComponent<InventoryElementGridUi>().Init(i);
        }
        GuiManager.instance.UpdateInventoryCurrencyText();
    }

    public void UpdateInventory()
    {
        int i = 0;
        foreach (Transform childTransform in inventorySlots.transform)
        {
            // Slot ids come from sibling order, so the grid children must stay in slot order.
            childTransform.GetComponent<InventoryElementGridUi>().Init(i);
            i++;
        }
        GuiManager.instance.UpdateInventoryCurrencyText();
    }

    public void RemoveGoldAfterDeath()
    {
        // Takes 5 percent, truncated toward zero by the int cast. Example: 1000 gold loses 50 and
        // keeps 950, while 19 gold loses (int)0.95 = 0.
        inventory.goldAmount = inventory.goldAmount - (int)(inventory.goldAmount * 0.05f);
    }

    public List<Item> GetAllWeaponsAsList()
    {
        // Returns the weapons in dictionary enumeration order, without their slot ids.
        return inventory.itemsDictionary.Where(pair => pair.Value.itemType == Item.ItemType.WEAPON)
                                 .Select(pair => pair.Value).ToList();
    }

    /// <summary>
    /// Metoda odpowiedzialna za kupowanie przerdmiotów od npc.
    /// </summary>
    /// <param name="item">Item do zakupienia.</param>
    /// <param name="fromSlotId">SlotId z npcInventory.</param>
    public void BuyFromNpc(Item item, int fromSlotId, int toSlotId = -1)
    {
        // Buys the whole NPC stack at once, for GetSellValue times the NPC's count. Example: a
        // sell value of 20 and a stack of 3 cost 60 gold. The item is added without a chat line or
        // a new label. Only if AddItem succeeds are the NPC slot emptied, the NPC grid reordered
        // and the gold taken.
        int itemCount = GameManager.instance.npcInventoryManager.inventory.GetItemCount(item.id);
        if (GameManager.instance.inventoryManager.GetInventory().goldAmount >= item.GetSellValue() * itemCount)
        {
            bool chatMessage = false;
            if (GameManager.instance.inventoryManager.AddItem(item, chatMessage, itemCount, toSlotId, false))
            {
                GameManager.instance.npcInventoryManager.RemoveItemAtSlot(fromSlotId);
                GameManager.instance.npcInventoryManager.Reorder();


                GameManager.instance.inventoryManager.RemoveGold(item.GetSellValue() * itemCount);
                GameManager.instance.audioManager.UiItemPositionChange();
                GameManager.instance.ShowNpcPanelMessage(string.Format(LocalizationManager.GetTranslation("Dynamic/Item bought for x gold"), (item.GetSellValue() * itemCount)));
            }
        }
        else
        {
            //cofniecie szarej z itemu do npc
            GameManager.instance.npcInventoryManager.UpdateInventory();
            GameManager.instance.ShowNpcPanelMessage(LocalizationManager.GetTranslation("Dynamic/Not enough gold"));
        }
    }

    /// <summary>
    /// Metoda, która ma za zadnie przypisać ItemIdToGain dla Chestów 50004 do 50008, które zawierają w sobie randomowe itemy. Dodtkowo ustawia sellValue na jeden poziom niżej niż on faktcznie się sprzedaje.
    /// </summary>
    /// <param name="_chestId"></param>
    /// <returns></returns>
    public Item GenerateItemForLuckyChest(int _chestId)
    {
        // Chest ids 50004 to 50007 generate an item based on the player's level and cap its
        // sellValue, 50008 picks a catalogue item by weight, and any other id returns null.
        Item item = null;
        //normalny chest
        if(_chestId == 50004)
        {
            // level od poziomu playera -5 do poziomu playera
            int minLevel = GameManager.instance.leftPlayerManager.stat.level - 5;
            int maxLevel = GameManager.instance.leftPlayerManager.stat.level;
            // Integer Random.Range excludes the max, hence maxLevel + 1. Example: at player level
            // 3 the roll is -2 to 3, and any value below 1 becomes 1.
            int _itemLevel = UnityEngine.Random.Range(minLevel, maxLevel + 1);
            if (_itemLevel < 1)
                _itemLevel = 1;
            item = GameManager.instance.itemManager.GenerateItemForLevel(_itemLevel);
            //jeżeli sellValue wygenerowanego itemu jest lepszej niż tych chestów to obniżam o x o ile sellValue chesta i na jeszcze -10.
            if (item.sellValue >= GameManager.instance.itemManager.GetItemById(50004).sellValue)
            {
                // A generated item worth at least as much as the chest is set to the chest's
                // sellValue minus 10. Example: with a chest worth 100, an item worth 120 or 100 is
                // set to 90.
                item.sellValue = GameManager.instance.itemManager.GetItemById(50004).sellValue - 10;
            }
        }

        //Adventurer Chest
        if(_chestId == 50005)
        {
            int minLevel = GameManager.instance.leftPlayerManager.stat.level - 4;
            int maxLevel = GameManager.instance.leftPlayerManager.stat.level;
            int _itemLevel = UnityEngine.Random.Range(minLevel, maxLevel + 1);
            if (_itemLevel < 1)
                _itemLevel = 1;

            Item.Rarity _rarity;
            // The roll is 0 to 200, which is 201 values: 200 gives LEGENDARY (1 in 201), 197 to
            // 199 give EPIC (3 values), 191 to 196 give RARE (6 values) and 0 to 190 give UNCOMMON
            // (191 values).
            int random = UnityEngine.Random.Range(0, 201);
            if (random > 199)
            {
                _rarity = Item.Rarity.LEGENDARY;
            }
            else if (random > 196)
            {
                _rarity = Item.Rarity.EPIC;
            }
            else if (random > 190)
            {
                _rarity = Item.Rarity.RARE;
            }
            else
            {
                _rarity = Item.Rarity.UNCOMMON;
            }

            item = GameManager.instance.itemManager.GenerateItemForLevel(_itemLevel, _rarity);
            if (item.sellValue >= GameManager.instance.itemManager.GetItemById(50005).sellValue)
            {
                item.sellValue = GameManager.instance.itemManager.GetItemById(50005).sellValue - 10;
            }
        }

        //Weather Chest
        if(_chestId == 50006)
        {
            // The level is exactly the player's level, with the same sellValue cap as the other
            // generated chests.
            item = GameManager.instance.itemManager.GenerateItemForLevel(GameManager.instance.leftPlayerManager.stat.level);
            if (item.sellValue >= GameManager.instance.itemManager.GetItemById(50006).sellValue)
            {
                item.sellValue = GameManager.instance.itemManager.GetItemById(50006).sellValue - 10;
            }
        }

        //Weather Chest
        if (_chestId == 50007)
        {
            Item.Rarity _rarity;
            // Uses the same rarity table as chest 50005, at the player's level.
            int random = UnityEngine.Random.Range(0, 201);
            if (random > 199)
            {
                _rarity = Item.Rarity.LEGENDARY;
            }
            else if (random > 196)
            {
                _rarity = Item.Rarity.EPIC;
            }
            else if (random > 190)
            {
                _rarity = Item.Rarity.RARE;
            }
            else
            {
                _rarity = Item.Rarity.UNCOMMON;
            }
            item = GameManager.instance.itemManager.GenerateItemForLevel(GameManager.instance.leftPlayerManager.stat.level, _rarity);
            if (item.sellValue >= GameManager.instance.itemManager.GetItemById(50007).sellValue)
            {
                item.sellValue = GameManager.instance.itemManager.GetItemById(50007).sellValue - 10;
            }
        }

        //Glowing Chest
        if (_chestId == 50008)
        {
            // The weights total 127, so each id is picked with probability weight / 127; for
            // example, 30001 and 30002 each come up 30 times in 127 on average. Picking with
            // replacement leaves every entry available for later picks.
            Weighted_Randomizer.IWeightedRandomizer<int> wr = new Weighted_Randomizer.DynamicWeightedRandomizer<int>();
            wr.Add(30001, 30);
            wr.Add(30002, 30);
            wr.Add(30010, 1);
            wr.Add(30015, 3);
            wr.Add(30016, 2);
            wr.Add(30024, 2);
            wr.Add(30008, 4);
            wr.Add(30003, 2);
            wr.Add(30021, 3);
            wr.Add(30017, 3);
            wr.Add(30026, 2);
            wr.Add(30012, 1);
            wr.Add(30030, 2);
            wr.Add(30007, 2);
            wr.Add(30009, 4);
            wr.Add(30005, 2);
            wr.Add(30022, 3);
            wr.Add(30018, 3);
            wr.Add(30027, 2);
            wr.Add(30013, 1);
            wr.Add(30006, 2);
            wr.Add(30023, 2);
            wr.Add(30019, 3);
            wr.Add(30028, 2);
            wr.Add(30014, 1);
            wr.Add(60000, 2);
            wr.Add(60001, 2);
            wr.Add(60002, 1);
            wr.Add(60005, 2);
            wr.Add(60006, 2);
            wr.Add(60007, 1);
            wr.Add(60010, 2);
            wr.Add(60011, 2);
            wr.Add(60012, 1);
            // The catalogue item is returned as it is, with no sellValue cap.
            item = GameManager.instance.itemManager.GetItemById(wr.NextWithReplacement());

        }

        return item;
    }

    public void ClearNewItems()
    {
        // Only clears the list; no grid slot is redrawn here.
        newItemSlotIds.Clear();
    }

    public void ClearNewItemAtSlot(int _slotId)
    {
        // List.Remove drops only the first occurrence of the slot id, and then the label is
        // cleared on the first grid child with that slotId.
        newItemSlotIds.Remove(_slotId);
        foreach (Transform childTransform in inventorySlots.transform)
        {
            if (childTransform.GetComponent<InventoryElementGridUi>().slotId == _slotId)
            {
                childTransform.GetComponent<InventoryElementGridUi>().ClearNewItemLabel();
                return;
            }
        }
    }

    public void SortByRarity()
    {
        // Each OrderBy below re-sorts the whole sequence, and LINQ ordering is stable, so the last
        // OrderBy is the main key and earlier ones only break ties. Because false sorts before
        // true, the result starts with items of types not listed, then WEAPON, SHIELD, ARMOR and
        // so on, ending with EQUIPMENT_SOCKET_GEM. Within a type, higher rarity values come first,
        // and ties fall back to name.
        var sortedDict = from entry in inventory.itemsDictionary orderby entry.Value.name select entry;

        Dictionary<int,Item> sortedDictionary = sortedDict.OrderByDescending(x => x.Value.rarity).
            OrderBy(x => x.Value.itemType == Item.ItemType.WEAPON).
            OrderBy(x => x.Value.itemType == Item.ItemType.SHIELD).
            OrderBy(x => x.Value.itemType == Item.ItemType.ARMOR).
            OrderBy(x => x.Value.itemType == Item.ItemType.HAT).
            OrderBy(x => x.Value.itemType == Item.ItemType.BOOTS).
            OrderBy(x => x.Value.itemType == Item.ItemType.BRACERS).
            OrderBy(x => x.Value.itemType == Item.ItemType.BELT).
            OrderBy(x => x.Value.itemType == Item.ItemType.GLOVES).
            OrderBy(x => x.Value.itemType == Item.ItemType.CLOAK).
            OrderBy(x => x.Value.itemType == Item.ItemType.RING).
            OrderBy(x => x.Value.itemType == Item.ItemType.NECKLACE).
            OrderBy(x => x.Value.itemType == Item.ItemType.CONSUMABLE).
            OrderBy(x => x.Value.itemType == Item.ItemType.KEY).
            OrderBy(x => x.Value.itemType == Item.ItemType.MAP).
            OrderBy(x => x.Value.itemType == Item.ItemType.PROPS).
            OrderBy(x => x.Value.itemType == Item.ItemType.FORGE_INGREDIENT).
            OrderBy(x => x.Value.itemType == Item.ItemType.RUNE_FOR_FORGE).
            OrderBy(x => x.Value.itemType == Item.ItemType.RUNE_FOR_UPGRADE).
            OrderBy(x => x.Value.itemType == Item.ItemType.RUNE_FOR_CHANCE).
            OrderBy(x => x.Value.itemType == Item.ItemType.EQUIPMENT_SOCKET_GEM).
            ToDictionary(x => x.Key, x => x.Value);
        // The sorted items receive fresh keys 0, 1, 2 in order, which packs them into the first
        // slots and closes gaps. itemsCount is keyed by id, so it needs no change.
        inventory.itemsDictionary.Clear();

        int i = 0;
        foreach (var item in sortedDictionary)
        {
            inventory.itemsDictionary.Add(i,item.Value);
            i++;
        }

        UpdateInventory();

    }

    public void SortByLevel()
    {
        // Puts the highest level first, breaks ties by higher rarity value, then repacks the items
        // into slots from 0 as SortByRarity does.
        Dictionary<int,Item> sortedDictionary =
             inventory.itemsDictionary.OrderByDescending(x => x.Value.level).
            ThenByDescending(x => x.Value.rarity).
            ToDictionary(x => x.Key, x => x.Value);
        inventory.itemsDictionary.Clear();

        int i = 0;
        foreach (var item in sortedDictionary)
        {
            inventory.itemsDictionary.Add(i, item.Value);
            i++;
        }

        UpdateInventory();
    }
}
