/*
 * Reports diary entry entryId to the game manager when this collider is clicked, unless the
 * pointer is over UI or the player is more than 5 units away.
 */
using UnityEngine;

public class DiaryLogOnClickTrigger : MonoBehaviour
{
    protected GameManager gameManager;
    public int entryId = 1;

    public void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }

        var distance = Vector3.Distance(this.transform.position, gameManager.playerPrefab.transform.position);

        if (distance > 5f)
        {
            return;
        }

        gameManager.DiaryEntryFound(entryId);
    }
}
