/*
 * One input slot of the magic forge. SetItem shows the item put in; Reset gives it back to the
 * backpack (it stays if the backpack is full); Used empties the slot after the forge has consumed
 * the item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForgeInput : MonoBehaviour
{
    [System.NonSerialized]
    public Item item;
    public Image image;
    public Transform moveToPosition;

    public void SetItem(Item _item)
    {
        item = _item;
        image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
        image.enabled = true;
    }

    public void Reset()
    {
        if (item != null && GameManager.instance.inventoryManager.AddItem(item, false, 1, -1, false))
        {
            Used();
        }
    }

    public void Used()
    {
        item = null;
        image.sprite = null;
        image.enabled = false;
    }
}
