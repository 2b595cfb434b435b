/*
 * Keeps the single storage chest, an Inventory whose itemsDictionary maps a slot index to an Item
 * and whose itemsCount maps a stackable item's id to its stack size. Opening the panel moves the
 * shared inventory background under the chest panel, and closing moves it back. Every change to
 * the contents (add, remove, swap, sort) ends with UpdateSlots. UpdateSlots re-initialises the
 * slot elements that BuildSlots created, by their child position, and refreshes the used/total
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StorageChestManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reached by other classes, such as StoragePageButton.
    /// </summary>
    public static StorageChestManager instance;
    public GameObject storageChestPanelGo;
    public GameObject storageChestElementPrefab;

    public Transform inventoryContainerTransform;
    public Transform chestInventoryContainerTransform;

    public TMPro.TextMeshProUGUI spaceAmountText;

    public Inventory storage = new Inventory();

    bool isStorageChestOpen = false;

    void Awake()
    {
        // A second copy destroys its whole GameObject and returns before claiming the instance, so
        // the first instance and its panel stay in place.
        if (instance != null) { Destroy (this.gameObject); return; }        
        instance = this;
        // The panel starts hidden; only OpenStorageChestPanel shows it.
        storageChestPanelGo.SetActive(false);
    }

    public void SetInventoryAfterLoadGame(Inventory _inventoryToSet)
    {
        storage.itemsDictionary = _inventoryToSet.itemsDictionary;
        // A null itemsCount from the loaded data keeps the current counts instead of clearing
        // them.
        if (_inventoryToSet.itemsCount != null)
            storage.itemsCount = _inventoryToSet.itemsCount;    
    }

    /// <summary>
    /// Merges stackable items that have a slot but no itemsCount entry into single stacks. For
    /// example, three slots holding item id 7 with no count are all removed, then AddItem(item, 3)
    /// places one stack of 3.
    /// </summary>
    public void MigrateOldNotStackableItems()
    {
        Dictionary<Item, int> newItemsToAdd = new Dictionary<Item, int>();
        List<int> keysToRemove = new List<int>();
        foreach (KeyValuePair<int, Item> kv in storage.itemsDictionary)
        {
            if (kv.Value.IsStackable() && !storage.itemsCount.ContainsKey(kv.Value.id))
            {
                // Only the first Item seen per id is kept; its amount is the number of slots
                // holding that id.
                if (!newItemsToAdd.Keys.Any(x => x.id == kv.Value.id))
                {
                    int amount = storage.itemsDictionary.Count(x => x.Value.id == kv.Value.id);
                    newItemsToAdd.Add(kv.Value, amount);
                }
                keysToRemove.Add(kv.Key);
            }
        }

        // Keys are removed after the loop because removing from a dictionary while enumerating it
        // throws.
        foreach (int key in keysToRemove)
        {
            storage.itemsDictionary.Remove(key);
        }

        foreach (KeyValuePair<Item, int> kv in newItemsToAdd)
        {       
            // Re-adds through the normal placement rules with an automatic slot choice.
            AddItem(kv.Key, kv.Value);
        }
    }

    public bool IsPanelOpen()
    {
        return isStorageChestOpen;
    }

    public void OpenStorageChestPanel()
    {
        isStorageChestOpen = true;
        GameManager.instance.audioManager.UiCommonClick();
        // The inventory and the slot views are refreshed before the panel becomes visible.
        GameManager.instance.inventoryManager.UpdateInventory();
        GuiManager.instance.UpdateStoragePageButtons();
        UpdateSlots();
        // The inventory background is reparented under the storage panel and zeroed to the
        // container origin; CloseStorageChestPanel does the reverse.
        GuiManager.instance.inventoryBgTransform.SetParent(GuiManager.instance.storagePanelInventoryContainer);
        GuiManager.instance.inventoryBgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
        storageChestPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        storageChestPanelGo.SetActive(true);
    }

    public void CloseStorageChestPanel()
    {
        // The item tooltip and any dragged item are cleared so neither outlives the hidden panel.
        GuiManager.instance.HideItemInfo();
        GameManager.instance.audioManager.UiCommonClick();
        isStorageChestOpen = false;
        GuiManager.instance.inventoryBgTransform.SetParent(GuiManager.instance.inventoryPanelInventoryContainer);
        GuiManager.instance.inventoryBgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        GameManager.instance.inventoryManager.ClearDraggableItem();
        storageChestPanelGo.SetActive(false);
    }

    public int GetNumberOfSlots()
    {
        // For example, 25 slots from storage become 28 once the quest flag is set.
        int numberOfSlots = storage.GetNumberOfSlots();
        if (GameManager.instance.isStorageChestAdditionalSpaceQuest1Completed)      
            numberOfSlots += 3;
        
        return numberOfSlots;
    }

    public void BuildSlots()
    {
        // Old slot elements are destroyed so the rebuilt count matches GetNumberOfSlots.
        foreach (Transform child in chestInventoryContainerTransform)
        {
            Destroy(child.gameObject);
        }        

        int slotsCount = GetNumberOfSlots();
        for (int i = 0; i < slotsCount; i++)
        {
            GameObject slot = GameObject.Instantiate(storageChestElementPrefab, Vector3.zero, Quaternion.identity);
            slot.transform.SetParent(chestInventoryContainerTransform);
            slot.GetComponent<StorageChestElement>().Init(i);
        }

        UpdateSpaceText();
    }

    public void UpdateSlots()
    {
        // The child order is taken as the slot index, so the layout order must match the slot
        // keys.
        int index = 0;
        foreach (Transform child in chestInventoryContainerTransform)
        {
            child.GetComponent<StorageChestElement>().Init(index);
            index++;
        }
        UpdateSpaceText();
    }

    public Item GetItemAtSlot(int slotId)
    {
        // The dictionary indexer throws on a key that is not present, so callers must pass an
        // occupied slot.
        return storage.itemsDictionary[slotId];
    }

    public void RemoveItemAtSlot(int slotId)
    {
        Item item = GetItemAtSlot(slotId);
        // Dropping the count by id removes the whole stack; for a non-stackable item there is no
        // entry and nothing changes.
        storage.itemsCount.Remove(item.id);

        storage.itemsDictionary.Remove(slotId);
        UpdateSlots();
    }

    /// <summary>
    /// Moves the item in slotFrom, which must be occupied, to slotTo. If slotTo held an item, that
    /// item goes back to slotFrom; otherwise slotFrom ends up empty, e.g. moving slot 2 to an empty
    /// slot 5 leaves slot 2 free.
    /// </summary>
    public void SwitchItemsAtSlots(int slotFrom, int slotTo)
    {
        Item itemFrom = storage.itemsDictionary[slotFrom];
        Item itemTo = null;
        if (storage.itemsDictionary.ContainsKey(slotTo)) itemTo = storage.itemsDictionary[slotTo];

        storage.itemsDictionary.Remove(slotFrom);

        storage.itemsDictionary.Remove(slotTo);

        storage.itemsDictionary[slotTo] = itemFrom;

        if (itemTo != null)
        {
            storage.itemsDictionary[slotFrom] = itemTo;
        }

        UpdateSlots();
    }

    public int GetFirstAvailableSlotForItem(Item itemToAdd)
    {
        // A stackable item already in the chest goes to its existing stack's slot; anything else
        // needs an empty slot.
        if (itemToAdd.IsStackable() && storage.IsItemInInventory(itemToAdd.id))
        {
            return storage.GetItemSlotId(itemToAdd.id);
        } else
        {
            return GetFirstEmptySlot();
        }        
    }

    /// <summary>
    /// Returns the lowest empty slot index below the slot count, or -1 when every slot is filled.
    /// </summary>
    public int GetFirstEmptySlot()
    {
        int limit = GetNumberOfSlots();
        for (int i=0; i<limit; i++)
        {
            if (storage.GetItemAtSlotId(i) == null)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Passing slotId -1 lets the chest choose the slot; returns false without changes when the
    /// item cannot be placed.
    /// </summary>
    public bool AddItem(Item item, int amount, int slotId = -1)
    {
        //choose first available slot
        if (slotId == -1)
        {
            // The chat line and the overlay are shown only here, when no slot at all is available.
            slotId = GetFirstAvailableSlotForItem(item);
            if (slotId == -1)
            {
                GameManager.instance.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Not enough space in the storage chest."));
                GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Not enough space in the storage chest."));
                return false;
            }
        }

        //check if we can add item to passed slot
        Item itemInSlot = storage.GetItemAtSlotId(slotId);
        if (itemInSlot != null)
        {
            // An occupied slot accepts only the same stackable item; the empty branch lets the
            // method fall through to the space checks.
            if (itemInSlot.IsStackable() && itemInSlot.id == item.id)
            {
                //we can add this items to stack
            }
            else
            {
                //we can't put this item in selected slot
                return false;
            }
        }       

        //check if there is enough space
        if (!item.IsStackable() && storage.itemsDictionary.Count >= GetNumberOfSlots())
        {
            // A non-stackable item needs a new slot, so the chest is full when the occupied slot
            // count reaches the slot limit.
            GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Not enough space in the storage chest."));
            return false;
        }

        // The same limit applies to a stackable item that would start a new stack.
        if (item.IsStackable() && !storage.IsItemInInventory(item.id) && storage.itemsDictionary.Count >= GetNumberOfSlots())
        {
            //trying to add stackable item whithin new slot and we don't have enough space
            GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Not enough space in the storage chest."));
            return false;
        }

        //add the item
        if (item.IsStackable())
        {
            if (storage.IsItemInInventory(item.id))
            {
                // An existing stack only grows its count where it already sits, e.g. 10 of id 4 in
                // slot 3 plus 5 gives 15, still in slot 3.
                storage.itemsCount[item.id] += amount;
            }
            else
            {
                storage.itemsDictionary.Add(slotId, item);
                storage.itemsCount.Add(item.id, amount);
            }
        } else
        {
            storage.itemsDictionary.Add(slotId, item);
        }

        UpdateSlots();
        return true;
    }

    public void UpdateSpaceText()
    {
        // Shows the used space over the slot limit, both as plain numbers.
        spaceAmountText.text = storage.GetUsedSpace() + "/" + GetNumberOfSlots();
    }

    public void SortByLevel()
    {
        // Orders items by level, highest first, breaking ties by rarity, highest first.
        Dictionary<int, Item> new_dict = storage.itemsDictionary.OrderByDescending(x => x.Value.level).ThenByDescending(x => x.Value.rarity).ToDictionary(x => x.Key, x => x.Value);
        // ToDictionary has already materialised the sorted copy, so clearing the source is safe.
        storage.itemsDictionary.Clear();
        int index = 0;
        foreach (KeyValuePair<int, Item> kv in new_dict)
        {
            // Keys are renumbered from 0, closing any gaps: items in slots 0, 4 and 9 end up in
            // slots 0, 1 and 2.
            storage.itemsDictionary.Add(index, kv.Value);
            index++; 
        }
        UpdateSlots();
    }

    public void SortByRarity()
    {
        // Each OrderBy is a stable re-sort, so the last call is the main key. False sorts before
        // true, so types listed earlier come first: weapons, then shields, and so on down to
        // socket gems last. Any type not named here sorts ahead of weapons. Within one type, items
        // go by rarity, highest first, then by name.
        Dictionary<int, Item> new_dict =
            storage.itemsDictionary.OrderBy(x => x.Value.name)
            .OrderByDescending(x => x.Value.rarity)
             .OrderBy(x => x.Value.itemType == Item.ItemType.WEAPON)
             .OrderBy(x => x.Value.itemType == Item.ItemType.SHIELD)
             .OrderBy(x => x.Value.itemType == Item.ItemType.ARMOR)
             .OrderBy(x => x.Value.itemType == Item.ItemType.HAT)
             .OrderBy(x => x.Value.itemType == Item.ItemType.BOOTS)
             .OrderBy(x => x.Value.itemType == Item.ItemType.BRACERS)
             .OrderBy(x => x.Value.itemType == Item.ItemType.BELT)
             .OrderBy(x => x.Value.itemType == Item.ItemType.GLOVES)
             .OrderBy(x => x.Value.itemType == Item.ItemType.CLOAK)
             .OrderBy(x => x.Value.itemType == Item.ItemType.RING)
             .OrderBy(x => x.Value.itemType == Item.ItemType.NECKLACE)
             .OrderBy(x => x.Value.itemType == Item.ItemType.CONSUMABLE)
             .OrderBy(x => x.Value.itemType == Item.ItemType.KEY)
             .OrderBy(x => x.Value.itemType == Item.ItemType.MAP)
             .OrderBy(x => x.Value.itemType == Item.ItemType.PROPS)
             .OrderBy(x => x.Value.itemType == Item.ItemType.FORGE_INGREDIENT)
             .OrderBy(x => x.Value.itemType == Item.ItemType.RUNE_FOR_FORGE)
             .OrderBy(x => x.Value.itemType == Item.ItemType.RUNE_FOR_UPGRADE)
             .OrderBy(x => x.Value.itemType == Item.ItemType.RUNE_FOR_CHANCE)
             .OrderBy(x => x.Value.itemType == Item.ItemType.EQUIPMENT_SOCKET_GEM)
             .ToDictionary(x => x.Key, x => x.Value);

        // The same renumbering from 0 as in SortByLevel.
        storage.itemsDictionary.Clear();
        int index = 0;
        foreach (KeyValuePair<int, Item> kv in new_dict)
        {
            storage.itemsDictionary.Add(index, kv.Value);
            index++;
        }
        UpdateSlots();
    }

}
