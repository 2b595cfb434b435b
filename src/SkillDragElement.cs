using UnityEngine;

/*
 * The skill icon that follows the finger while a skill is dragged from the ability panel (SkillDraggable)
 * to a slot (SkillDropzone, AbilityDropzone); skillId is the dragged skill, 0 when nothing is dragged.
 */
public class SkillDragElement : MonoBehaviour
{
    public int skillId;
}
