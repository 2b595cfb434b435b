/*
 * Clicking a storage chest slot's image moves that slot's item into the inventory, using the
 * chest's full count for its id. The chest slot is emptied only when the inventory accepts the
 * item. The image must sit directly under a StorageChestElement.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StorageChestElementImage : MonoBehaviour, IPointerDownHandler
{
	public void OnPointerDown(PointerEventData eventData)
	{
		if (transform.parent.GetComponent<StorageChestElement>().item == null)
		{
			return;
		}

		if (GameManager.instance.inventoryManager.AddItem(
				transform.parent.GetComponent<StorageChestElement>().item,
				false,
				StorageChestManager.instance.storage.GetItemCount(transform.parent.GetComponent<StorageChestElement>().item.id)))
		{
			GameManager.instance.inventoryManager.UpdateInventory();
			StorageChestManager.instance.RemoveItemAtSlot(transform.parent.GetComponent<StorageChestElement>().slotId);
			AudioManager.instance.UiItemPositionChange();
		}
	}
}
