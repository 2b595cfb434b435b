/*
 * Pads paired through target move a Player-tagged collider onto the target pad.
 */
using UnityEngine;

public class Teleport : MonoBehaviour
{
    public bool teleported;
    public Teleport target;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !teleported)
        {
            // Flagging the target stops it sending the player straight back.
            target.teleported = true;
            other.gameObject.transform.position = target.gameObject.transform.position;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            teleported = false;
        }
    }
}
