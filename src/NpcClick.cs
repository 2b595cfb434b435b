/*
 * Put on an NPC in the world: a tap within 5 units, not over the UI, opens the talk panel of the
 * NPC that npc names.
 */
using UnityEngine;

public class NpcClick : MonoBehaviour
{
    public BaseNpc.Npc npc;

    private void OnMouseDown()
    {
        if (GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }

        float distance = Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position);
        if (distance > 5f) return;

        switch (npc)
        {
            case BaseNpc.Npc.BLACKSMITH:
                GameManager.instance.openedNpc = GameManager.instance.npcBlacksmith;
                break;
            case BaseNpc.Npc.GUARD_AT_LEVEL_3:
                GameManager.instance.openedNpc = GameManager.instance.npcGuardAtLevel3;
                break;
            case BaseNpc.Npc.GUARD_AT_LEVEL_1:
                GameManager.instance.openedNpc = GameManager.instance.npcGuardAtLevel1;
                break;
            case BaseNpc.Npc.GUARD_AT_LEVEL_9:
                GameManager.instance.openedNpc = GameManager.instance.npcGuardAtLevel9;
                break;
            case BaseNpc.Npc.LUCKY_CHEST_VENDOR:
                GameManager.instance.openedNpc = GameManager.instance.luckyChestVendor;
                break;
        }

        GameManager.instance.OpenNpcTalkPanel();
    }
}
