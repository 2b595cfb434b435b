/*
 * Serializable inventory data: itemsDictionary maps slot index to item, itemsCount maps item id to
 * stack size for stackable items, and goldAmount and numberOfSlots hold currency and capacity.
 * InventoryManager changes this data, and these methods only read it.
 */
using System.Collections.Generic;

[System.Serializable]
public class Inventory
{
	public int goldAmount;
	public List<Item> items = new List<Item>();
	/// <summary>
	/// Only stackable items have entries here.
	/// </summary>
	public Dictionary<int, int> itemsCount = new Dictionary<int, int>(); // key: itemId | value: count
	public Dictionary<int, Item> itemsDictionary = new Dictionary<int, Item>();
	public int numberOfSlots = 25;

	public Inventory()
	{
	}

	public int GetNumberOfSlots()
	{
		return numberOfSlots;
	}

	public void SetNumberOfSlots(int numberOfSlots)
	{
		this.numberOfSlots = numberOfSlots;
	}

	/// <summary>
	/// A stack of any size counts as one used slot.
	/// </summary>
	public int GetUsedSpace()
	{
		return itemsDictionary.Count;
	}

	public bool IsItemInInventory(int _itemToFindId)
	{
		foreach (KeyValuePair<int, Item> keyValue in itemsDictionary)
		{
			if (_itemToFindId == keyValue.Value.id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first slot found holding the id, or -1.
	/// </summary>
	public int GetItemSlotId(int _itemToFindId)
	{
		foreach (KeyValuePair<int, Item> keyValue in itemsDictionary)
		{
			if (_itemToFindId == keyValue.Value.id)
			{
				return keyValue.Key;
			}
		}
		return -1;
	}

	public Item GetItemAtSlotId(int _slotId)
	{
		if (itemsDictionary.ContainsKey(_slotId))
		{
			return itemsDictionary[_slotId];
		}

		return null;
	}
    
    
	/// <summary>
	/// A non-stackable item counts as 0 or 1, even when copies of it fill several slots.
	/// </summary>
	public int GetItemCount(int _itemId)
	{
		Item itemToCount = GameManager.instance.itemManager.GetItemById(_itemId);
		if (itemToCount == null)
		{
			return 1;
		}
		
		if (itemToCount.isStackable)
		{
			if (itemsCount.ContainsKey(_itemId))
			{
				return itemsCount[_itemId];
			}
			return 0;
		}
		else
		{
			if (IsItemInInventory(itemToCount.id))
			{
				return 1;
			}
			return 0;
		}
	}
}
