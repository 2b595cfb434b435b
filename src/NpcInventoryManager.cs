/*
 * The stock of the trading NPC and its grid in the NPC panel. BuildSlots makes one
 * "NpcInventoryElement" per slot under "NpcInventorySlots"; each slot carries an
 * InventoryDropzoneNpc and an "Image" child with the ItemDraggable the player drags from. Items
 * the player sells join the stock, so they can be bought back.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Keeps the trading NPC's stock in its own Inventory and mirrors it into the slot objects under
/// "NpcInventorySlots". AddItem, RemoveItemAtSlot, Reorder and RemoveAll change only the data;
/// BuildSlots recreates the slot objects and UpdateInventory refreshes the existing ones, so one of
/// these must follow a data change before the grid shows it. SellItemToNpc moves a whole stack from
/// the player's backpack into this stock, pays the gold and refreshes the grid itself.
/// </summary>
public class NpcInventoryManager
{
    public Inventory inventory;
    GameObject npcInventorySlots;

    public NpcInventoryManager()
    {
        inventory = new Inventory();
        // The slot container is looked up once, so it must already exist in the scene when this
        // manager is constructed.
        npcInventorySlots = GameObject.Find("NpcInventorySlots");
    }

    public void AddItem(Item item, int amount)
    {
        // A stackable item already in stock only grows its count and takes no new slot; selling 3
        // more onto a stock of 5 gives 8.
        if (item.IsStackable() && inventory.IsItemInInventory(item.id))
        {
            inventory.itemsCount[item.id] += amount;
            return;
        }

        // Otherwise the item takes the first empty slot; if every slot is full, the loop ends and
        // the item is not added, with no error.
        for (int slotId = 0; slotId < inventory.GetNumberOfSlots(); slotId++)
        {
            if (inventory.GetItemAtSlotId(slotId) == null)
            {
                inventory.itemsDictionary.Add(slotId, item);
                if (item.IsStackable())
                {
                    // Counts are keyed by item id, not by slot, and only stackable items get an
                    // entry here.
                    inventory.itemsCount.Add(item.id, amount);
                }
                return;
            }
        }
    }

    public void RemoveAll()
    {
        inventory.itemsDictionary.Clear();
        inventory.itemsCount.Clear();
    }

    public void RemoveItemAtSlot(int slotId)
    {
        // The Dictionary indexer throws KeyNotFoundException if this slot is empty.
        Item item = inventory.itemsDictionary[slotId];
        inventory.itemsCount.Remove(item.id);
        inventory.itemsDictionary.Remove(slotId);
    }

    // Closes the gaps: the items keep their order and fill the slots from the first one.
    public void Reorder()
    {
        // Items at slots 0, 2 and 5 move to slots 0, 1 and 2; counts stay as they are because they
        // are keyed by id.
        List<Item> items = inventory.itemsDictionary.OrderBy(pair => pair.Key).Select(pair => pair.Value).ToList();
        inventory.itemsDictionary.Clear();
        for (int i = 0; i < items.Count; i++)
        {
            inventory.itemsDictionary.Add(i, items[i]);
        }
    }

    public void BuildSlots()
    {
        foreach (Transform t in npcInventorySlots.transform)
        {
            // Object.Destroy takes effect only after the current frame, so the old slots are still
            // children while the new ones are added.
            Object.Destroy(t.gameObject);
        }
        var src = Resources.Load("NpcInventoryElement");

        for (int i = 0; i < inventory.GetNumberOfSlots(); i++)
        {
            GameObject slot = Object.Instantiate(src, Vector3.zero, Quaternion.identity) as GameObject;
            slot.transform.SetParent(npcInventorySlots.transform);
            // Each new slot is filled at once with its index as its slotId.
            UpdateSlot(slot.transform, i);
        }
    }

    public void UpdateInventory()
    {
        int i = 0;
        // Slot ids come from child order, so the children must stay in the order BuildSlots made
        // them.
        foreach (Transform slot in npcInventorySlots.transform)
        {
            UpdateSlot(slot, i);
            i++;
        }
    }

    private void UpdateSlot(Transform slot, int slotId)
    {
        slot.GetComponent<InventoryDropzoneNpc>().slotId = slotId;
        Transform imageTransform = slot.Find("Image");
        Image image = imageTransform.GetComponent<Image>();
        ItemDraggable itemDraggable = imageTransform.GetComponent<ItemDraggable>();
        Image rarityColorImage = slot.Find("RarityColor").GetComponent<Image>();
        Transform piecesTransform = slot.Find("Pieces");

        Item item = inventory.GetItemAtSlotId(slotId);
        if (item != null)
        {
            int numberOfPieces = inventory.GetItemCount(item.id);

            image.enabled = true;
            image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
            itemDraggable.SetItem(item);
            rarityColorImage.enabled = true;
            rarityColorImage.color = item.GetColor();
            // The pieces label appears only for more than one piece.
            piecesTransform.gameObject.SetActive(numberOfPieces > 1);
            piecesTransform.Find("PiecesText").GetComponent<TextMeshProUGUI>().text = numberOfPieces > 1 ? numberOfPieces.ToString() : string.Empty;
        }
        else
        {
            // An empty slot gives its draggable no item.
            itemDraggable.SetItem(null);
            image.enabled = false;
            image.sprite = null;
            rarityColorImage.enabled = false;
            piecesTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sells the item (the whole stack) at the player's backpack slot: the NPC pays its value and takes it into the stock.
    /// </summary>
    public void SellItemToNpc(Item item, int slotId)
    {
        InventoryManager inventoryManager = GameManager.instance.inventoryManager;

        if (!item.IsSellable())
        {
            GameManager.instance.ShowNpcPanelMessage(LocalizationManager.GetTranslation("Dynamic/Value: not sellable"));
            // The grid is redrawn even though nothing changed hands.
            UpdateInventory();
            return;
        }

        // The count is read before the slot is emptied; a sell value of 4 with 3 pieces pays 12
        // gold.
        int itemCount = inventoryManager.inventory.GetItemCount(item.id);
        int goldAmount = item.GetSellValue() * itemCount;

        inventoryManager.RemoveItemAtSlot(slotId);
        AddItem(item, itemCount);
        inventoryManager.AddGold(goldAmount);

        GameManager.instance.audioManager.UiItemPositionChange();
        GameManager.instance.ShowNpcPanelMessage(string.Format(LocalizationManager.GetTranslation("Dynamic/Item sold for x gold"), goldAmount));
        UpdateInventory();
    }
}
