/*
 * Reports diary entry entryId to the game manager whenever a collider tagged Player enters this
 * trigger.
 */
using UnityEngine;

public class DiaryLogTrigger : MonoBehaviour
{
    protected GameManager gameManager;
    public int entryId = 1;

    public void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            gameManager.DiaryEntryFound(entryId);
        }
    }
}
