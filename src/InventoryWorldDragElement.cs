/*
 * Makes this object follow the mouse each frame, placing it 10 units in front of the main camera.
 */
using UnityEngine;

public class InventoryWorldDragElement : MonoBehaviour
{
    protected GameManager gameManager;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void Update()
    {
        Vector3 mousePoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10);
        transform.position = Camera.main.ScreenToWorldPoint(mousePoint);
    }
}
