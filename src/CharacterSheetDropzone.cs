/*
 * Handles an item dropped onto a character sheet slot, reading the dragged item from the shared
 * InventoryDragElement object. Awake finds the GameManager and the drag element, and Start takes
 * the inventory and character sheet managers from it, so OnDrop needs both to have run. A drop
 * stops for an empty drag, an item above the slot owner's level, or the item already in this slot.
 * Otherwise, if the item type matches, the item moves here from the inventory or another sheet
 * slot, and any displaced item goes to the inventory.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterSheetDropzone : MonoBehaviour, IDropHandler
{
	// Parent script
	protected GameManager gameManager;
	private GameObject inventoryDragElementObject;
	private InventoryDragElement inventoryDragElement;
	private InventoryManager inventoryManager;
	private CharacterSheetManager characterSheetManager;

	// Fields	
	public Item.ItemType allowedItemType;
	public CharacterSheetManager.SlotId slotId;
	public CharacterSheetManager.PlayerPosition playerPosition;

	private void Awake()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		inventoryDragElementObject = GameObject.Find("InventoryDragElement");
		inventoryDragElement = inventoryDragElementObject.GetComponent<InventoryDragElement>();
	}

	/// <summary>
	/// OnDrop uses both references, so it must not run before Start.
	/// </summary>
	private void Start()
	{
		inventoryManager = gameManager.inventoryManager;
		characterSheetManager = gameManager.characterSheetManager;
	}

	public void OnDrop(PointerEventData eventData)
	{
		// Do something only when we actually have an item
		if (inventoryDragElement.item == null || inventoryDragElement.item.name == string.Empty)
			return;

		// Level of the player who owns this slot: LEFT uses the left player, any other position
		// the right player.
		int playerLevel = 0;

		if (playerPosition == CharacterSheetManager.PlayerPosition.LEFT)
			playerLevel = gameManager.leftPlayerManager.stat.level;
		else
			playerLevel = gameManager.rightPlayerManager.stat.level;

		if (inventoryDragElement.item.level > playerLevel)
		{
			gameManager.ShowOverlayInfoText("Your level is not high enough to equip this item!", 2.5f);
			return;
		}

		gameManager.audioManager.UiItemPositionChange();

		// Item already in this slot, or null if it is empty; dropping that same item back here
		// stops after the sound.
		Item item = characterSheetManager.GetItemAtSlot(slotId, playerPosition);

		if (inventoryDragElement.item == item)
			return;

		// Inventory slot the item was dragged from, used both to remove it and to put a swapped
		// item back in its place.
		int draggedFromInventorySlotId = inventoryDragElement.slotId;

		if (inventoryDragElement.item.itemType == allowedItemType)
		{
			// inventory to character sheet
			if (inventoryDragElement.draggedFrom == "inventory")
			{
				// allow entering anyywhere
				if (item == null)
				{
					characterSheetManager.AddItemAtSlot(slotId, inventoryDragElement.item, playerPosition);
					inventoryManager.RemoveItemAtSlot(draggedFromInventorySlotId, 1);
				}
				else // exchange of items with the inventory
				{
					inventoryManager.RemoveItemAtSlot(draggedFromInventorySlotId, 1);

					// A stackable displaced item is added without a slot, while a non-stackable
					// one goes into the slot the dragged item left.
					if (item.IsStackable())
					{
						inventoryManager.AddItem(item, false);
					}
					else
					{
						inventoryManager.AddItem(item, false, 1, draggedFromInventorySlotId);
					}

					characterSheetManager.RemoveItemAtSlot(slotId, playerPosition);
					characterSheetManager.AddItemAtSlot(slotId, inventoryDragElement.item, playerPosition);
				}
			}
			else // character sheet to character sheet
			{
				// allow entering
				if (item == null)
				{
					characterSheetManager.RemoveItemAtSlot(inventoryDragElement.characterSheetSlotId, inventoryDragElement.playerPosition);
					characterSheetManager.AddItemAtSlot(slotId, inventoryDragElement.item, playerPosition);
				}
				else // switching of items
				{
					// Switching between sheet slots sends this slot's item to the inventory, so at
					// least one free space is needed first.
					if(inventoryManager.GetEmptySpaceCount() <= 0)
					{
						gameManager.AddChatLine("Not enough space in inventory.");
                        gameManager.ShowOverlayInfoWithBg("Not enough space in inventory.");
                        return;
					}

					inventoryManager.AddItem(item, false,1, -1,true);
					characterSheetManager.RemoveItemAtSlot(inventoryDragElement.characterSheetSlotId, inventoryDragElement.playerPosition);

					characterSheetManager.RemoveItemAtSlot(slotId, playerPosition);
					characterSheetManager.AddItemAtSlot(slotId, inventoryDragElement.item, playerPosition);
				}
			}
		}

		// Runs even when the item type did not match.
		characterSheetManager.UpdateStatsText();
	}
}
