/*
 * Opens the storage chest panel on mouse press, unless the pointer is over UI or the player stands
 * over 5 units away.
 */
using UnityEngine;

public class StorageChestClick : MonoBehaviour
{
    private void OnMouseDown()
    {
        if (GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }

        float distance = Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position);
        if (distance > 5f) return;

        StorageChestManager.instance.OpenStorageChestPanel();
    }
}
