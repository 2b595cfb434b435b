/*
 * A stand holding a skill to find. A tap within 5 units, not over the UI, reports skill skillId as
 * found once, plays the pickup sound and leaves the stand empty (skillGo hidden). The picked-up
 * state is saved per level and restored through SetPickedUpState; the stand itself stays active,
 * so it is saved again with every later save.
 */
using System;
using UnityEngine;

public class SkillStand : MonoBehaviour
{
    [Serializable]
    public struct SkillStandData
    {
        public bool isPickedUp;
    }

    public SkillStandData skillStandData;
    public int skillId;
    public GameObject skillGo;

    private void OnMouseDown()
    {
        if (GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }

        float distance = Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position);
        if (distance > 5f) return;

        if (skillStandData.isPickedUp) return;

        GameManager.instance.SkillPickedUp(skillId);
        GameManager.instance.audioManager.SkillPickedUp();
        SetPickedUpState();
    }

    public void SetPickedUpState()
    {
        skillStandData.isPickedUp = true;
        skillGo.SetActive(false);
    }
}
