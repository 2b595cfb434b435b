/*
 * Receives items dropped onto one storage chest slot. What is being dragged is read from the
 * shared inventory drag element, which is cached in Start, so a drop before Start has run has
 * nothing to read.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StorageChestDropzone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
	private InventoryDragElement inventoryDragElement;
	public int slotId;

	private void Awake()
	{
	}

	private void Start()
	{
		inventoryDragElement = GameManager.instance.inventoryManager.inventoryDragElement;
	}

	public void OnDrop(PointerEventData eventData)
	{
		// A drop with no item, or with an item whose name is empty, does nothing.
		if (inventoryDragElement.item == null || inventoryDragElement.item.name == string.Empty)
		{
			return;
		}

		if (inventoryDragElement.draggedFrom == "storageChest")
		{
			// A drag from chest to chest swaps the source slot with this slot.
			StorageChestManager.instance.SwitchItemsAtSlots(inventoryDragElement.slotId, slotId);
			AudioManager.instance.UiItemPositionChange();
		}
		else if (inventoryDragElement.draggedFrom == "inventory")
		{
			// A drag from the inventory moves the whole stack: the count is the inventory's total
			// for this item id. The inventory slot is cleared and redrawn only if the chest
			// accepted the item.
			if (StorageChestManager.instance.AddItem(
					inventoryDragElement.item,
					GameManager.instance.inventoryManager.inventory.GetItemCount(inventoryDragElement.item.id),
					slotId))
			{
				GameManager.instance.inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId);
				GameManager.instance.inventoryManager.UpdateInventory();
				AudioManager.instance.UiItemPositionChange();
			}
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
	}

	public void OnPointerExit(PointerEventData eventData)
	{
	}
}
