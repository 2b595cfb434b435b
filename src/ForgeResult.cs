/*
 * The result of a forge, shown in the forge result panel. SetItem shows the item and puts it in
 * the backpack (the forge checks for a free slot before it starts). Tapping it opens the item info
 * popup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ForgeResult : MonoBehaviour, IPointerClickHandler
{
    public Image image;
    public TextMeshProUGUI nameText;
    private Item item;

    public void SetItem(Item _item)
    {
        item = _item;
        image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
        nameText.text = item.GetColoredName();
        nameText.color = item.GetColor();
        GameManager.instance.inventoryManager.AddItem(item, false, 1, -1, true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GuiManager.instance.ShowItemInfo(item, transform.position, ItemInfoPopupUi.ClickSource.ForgeResult, 0);
    }
}
