/*
 * Lets the player collect a floor pickup by clicking it. Clicks on UI or from more than 5 units
 * away are ignored, and the ids and gold go to the inventory, which decides whether they fit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemOnFloor : MonoBehaviour
{
    public int goldAmount = 0;
    private GameManager gameManager;
    public List<int> itemIds = new List<int>();

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject())
            return;

        float distanceToPlayer = Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position);
        if (distanceToPlayer > 5f)
            return;

        bool hasSpace = gameManager.inventoryManager.AddItemsById(itemIds, goldAmount);
        // Only a successful add records the pickup under this object's name and destroys it. A
        // full inventory leaves the object on the floor for a later click.
        if (hasSpace)
        {
            gameManager.audioManager.DropPickup();
            gameManager.ItemOnFloorPickedUp(transform.name);
            Destroy(gameObject);
        }
    }
}
