/*
 * The loot bag a dead enemy leaves. Clicking it (off the UI, within 5 units) opens the loot
 * selection panel with its items. Each item taken from the panel leaves the bag, and the bag
 * disappears once it is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class Drop : MonoBehaviour
{
    public List<Item> items = new List<Item>();
    private GameManager gameManager;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        GuiManager.lootItemPickedUpAction += ItemPickedUp;
    }

    private void OnDestroy()
    {
        GuiManager.lootItemPickedUpAction -= ItemPickedUp;
    }

    private void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }

        float distanceToPlayer = Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position);
        if (distanceToPlayer > 5f)
        {
            return;
        }

        GuiManager.instance.OpenLootSelectPanel(items);
    }

    private void ItemPickedUp(Item item)
    {
        // Every bag hears each pickup; only the bag that holds the item takes it out.
        if (items.Remove(item) && items.Count == 0)
        {
            gameManager.audioManager.DropPickup();
            Destroy(gameObject);
        }
    }
}
