/*
 * Uses the same pickup flow as the note scroll, but fetches a map item by the string mapId and
 * reports it through MapPickedUp.
 */
using UnityEngine;

public class ScrollOnTheFloorMap : MonoBehaviour
{
    public string mapId = string.Empty;
    private GameManager gameManager;
    
    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    
    private void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }

        var playerDistance = Vector3.Distance(this.transform.position, gameManager.playerPrefab.transform.position);
        if (playerDistance > 5f)
        {
            return;
        }

        // If the inventory rejects the item, nothing is reported and the scroll remains to be
        // clicked again.
        if (GameManager.instance.inventoryManager.AddItem(GameManager.instance.itemManager.GetMapItem(mapId), true, 1))
        {
            GameManager.instance.MapPickedUp(mapId);
            GameManager.instance.audioManager.DropPickup();
            Destroy(this.gameObject);
        }
    }
}
