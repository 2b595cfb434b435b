/*
 * Shows a reward item's icon, and shows its loot overlay while the icon is held down. Init must
 * run first to store the id and load the sprite. Each press looks the item up again, and releasing
 * closes every overlay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class SideQuestItemRewardUi : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Image image;
    private int itemId;
    
    public void Init(int _itemId)
    {
        itemId = _itemId;
        image.sprite = GameManager.instance.itemsAtlas.GetSprite(GameManager.instance.itemManager.GetItemById(itemId).image);
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
        LootOverlayManager.instance.ShowLoot(GameManager.instance.itemManager.GetItemById(itemId));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        LootOverlayManager.instance.CloseAll();
    }
}
