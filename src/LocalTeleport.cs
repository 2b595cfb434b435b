/*
 * A pad on a collider tagged "localTeleport": a party ending a step on it is moved to destination,
 * taking its rotation (GridMovement.MoveCompleted). Without a destination the pad does nothing.
 */
using UnityEngine;

public class LocalTeleport : MonoBehaviour
{
    public GameObject destination;
}
