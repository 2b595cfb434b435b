/*
 * Clicking the scroll picks up note noteId, but only when the pointer is off the UI and the player
 * is within 5 units.
 */
using UnityEngine;

public class ScrollOnTheFloor : MonoBehaviour
{
    public int noteId;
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

        // Only a successful AddItem reports the pickup and destroys the scroll; otherwise it stays
        // on the floor.
        if (GameManager.instance.inventoryManager.AddItem(GameManager.instance.itemManager.GetNoteItem(noteId), true, 1))
        {
            GameManager.instance.NotePickedUp(noteId);
            GameManager.instance.audioManager.DropPickup();
            Destroy(this.gameObject);
        }
    }
}
