/*
 * One slot in the storage chest UI that shows whatever the storage holds at its slot id. Init
 * gives the same id to this element and to its drop zone, then UpdateElements reads that slot from
 * StorageChestManager's storage. A filled slot gets its sprite, rarity color, draggable item and
 * stack count, and an empty slot has all of them cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StorageChestElement : MonoBehaviour
{
    public Image image;
    public int slotId;
    public Item item;
    public ItemDraggable itemDraggable;
    public StorageChestDropzone storageChestDropzone;
    public RectTransform rectTransform;
    public Image rarityColorImage;
    public GameObject piecesGo;
    public TextMeshProUGUI piecesText;

    public void Init(int _slotId)
    {
        slotId = _slotId;
        // The drop zone gets the same id so that items dropped on it go to this slot.
        storageChestDropzone.slotId = _slotId;
        UpdateElements();
    }
    public void UpdateElements()
    {
        // Resets the scale to 1 on every refresh.
        rectTransform.localScale = new Vector2(1, 1);
        item = StorageChestManager.instance.storage.GetItemAtSlotId(slotId);

        if (item != null)
        {
            // The count comes from the storage by item id, not from this slot alone; a count of 1
            // hides the badge and a count of 3 shows "3".
            int numberOfPieces = StorageChestManager.instance.storage.GetItemCount(item.id);

            image.enabled = true;
            image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
            itemDraggable.SetItem(item);
            rarityColorImage.gameObject.SetActive(true);
            rarityColorImage.color = item.GetColor();
            if (numberOfPieces > 1)
            {
                piecesGo.SetActive(true);
                piecesText.text = numberOfPieces.ToString();
            }
            else
            {
                piecesGo.SetActive(false);
                piecesText.text = string.Empty;
            }

        }
        else
        {
            // An empty slot leaves piecesText unchanged because its parent object is hidden.
            itemDraggable.SetItem(null);
            image.enabled = false;
            image.sprite = null;
            piecesGo.SetActive(false);
            rarityColorImage.gameObject.SetActive(false);
        }
    }
}
