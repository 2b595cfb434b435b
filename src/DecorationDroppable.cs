/*
 * Checks an item dropped on a decoration against requiredItemId and, for OPEN_SECRET_DOOR, opens
 * the linked secret door and reports success.
 */
using UnityEngine;

public class DecorationDroppable : MonoBehaviour
{
    public enum ActionType
    {
        OPEN_SECRET_DOOR,
        OPEN_DOOR
    }

    public ActionType actionType;
    public int requiredItemId;
    public SecretDoor targetSecretDoor;


    void Start()
    {
    }

    public bool Drop(Item item)
    {
        if (item.id == requiredItemId)
        {
            if (actionType == ActionType.OPEN_SECRET_DOOR)
            {
                targetSecretDoor.Open();
                FloatingTextManager.instance.ShowText($"The item fits, a secret door opens!", 2f);
                return true;
            }
        }
        else
        {
            FloatingTextManager.instance.ShowText($"This item won't fit.", 1.5f);
        }

        // Returns false for a wrong item, and also for a matching item under OPEN_DOOR, which
        // shows no message.
        return false;
    }
}
