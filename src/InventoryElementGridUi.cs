/*
 * One slot of the backpack grid. Init gives the slot id to this element and to its drop zone, then
 * shows what the backpack holds at that slot: the sprite and draggable item on the "Image" child,
 * the rarity color, the stack count (hidden for a single piece) and the "new" label of items
 * added since the player last looked at the slot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryElementGridUi : MonoBehaviour
{
    public int slotId;

    private InventoryDropzone inventoryDropzone;
    private Image image;
    private ItemDraggable itemDraggable;
    private Image rarityColorImage;
    private GameObject piecesGo;
    private TextMeshProUGUI piecesText;
    private GameObject newItemLabelGo;

    private void Awake()
    {
        inventoryDropzone = GetComponent<InventoryDropzone>();
        Transform imageTransform = transform.Find("Image");
        image = imageTransform.GetComponent<Image>();
        itemDraggable = imageTransform.GetComponent<ItemDraggable>();
        rarityColorImage = transform.Find("RarityColor").GetComponent<Image>();
        piecesGo = transform.Find("Pieces").gameObject;
        piecesText = piecesGo.transform.Find("PiecesText").GetComponent<TextMeshProUGUI>();
        newItemLabelGo = transform.Find("NewItemLabel").gameObject;
    }

    public void Init(int _slotId)
    {
        slotId = _slotId;
        inventoryDropzone.slotId = _slotId;

        InventoryManager inventoryManager = GameManager.instance.inventoryManager;
        Item item = inventoryManager.inventory.GetItemAtSlotId(slotId);

        if (item != null)
        {
            int numberOfPieces = inventoryManager.inventory.GetItemCount(item.id);

            image.enabled = true;
            image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
            itemDraggable.SetItem(item);
            rarityColorImage.enabled = true;
            rarityColorImage.color = item.GetColor();
            piecesGo.SetActive(numberOfPieces > 1);
            piecesText.text = numberOfPieces > 1 ? numberOfPieces.ToString() : string.Empty;
            newItemLabelGo.SetActive(inventoryManager.newItemSlotIds.Contains(slotId));
        }
        else
        {
            itemDraggable.SetItem(null);
            image.enabled = false;
            image.sprite = null;
            rarityColorImage.enabled = false;
            piecesGo.SetActive(false);
            newItemLabelGo.SetActive(false);
        }
    }

    public void ClearNewItemLabel()
    {
        newItemLabelGo.SetActive(false);
    }
}
