/*
 * Holds a skill buff with its player position and creation time.
 */
using UnityEngine;

public class ActiveBuff : MonoBehaviour
{
    public string playerPosition;
    public float createdAt;
    public Skill skill;
}
