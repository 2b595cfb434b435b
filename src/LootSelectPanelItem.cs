/*
 * One item in the loot selection panel: its sprite, rarity color and name. Tapping it opens the
 * item info popup, whose pick-up button takes the item.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LootSelectPanelItem : MonoBehaviour, IPointerClickHandler
{
    public Item item;

    public void Init(Item _item)
    {
        item = _item;
        transform.Find("Image").GetComponent<Image>().sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
        transform.Find("RarityColor").GetComponent<Image>().color = item.GetColor();
        transform.Find("Name").GetComponent<TextMeshProUGUI>().text = item.GetColoredName();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GuiManager.instance.ShowItemInfo(item, transform.position, ItemInfoPopupUi.ClickSource.LootSelectPanel, 0);
    }
}
