/*
 * Turns an inventory drag into a world drag when the pointer enters this area. If a non-empty item
 * is dragged from anywhere but the NPC's own inventory, the shared drag element is flagged as
 * dragged to world, scaled to 1.5 and the inventory panel is closed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InventoryUseAtWorldDropzone : MonoBehaviour, IPointerEnterHandler
{
    protected GameManager gameManager;
    GameObject inventoryDragElementObject;
    InventoryDragElement inventoryDragElement;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        inventoryDragElementObject = GameObject.Find("InventoryDragElement");
        inventoryDragElement = inventoryDragElementObject.GetComponent<InventoryDragElement>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if( inventoryDragElement.item != null && inventoryDragElement.item.name != string.Empty && inventoryDragElement.draggedFrom != "npcPanelNpc")
        {
            inventoryDragElement.isDraggedToWorld = true;
            inventoryDragElementObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            gameManager.CloseInventoryPanelForWorldDrag();
        }
    }
}
