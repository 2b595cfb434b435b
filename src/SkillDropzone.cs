/*
 * Makes a skill slot accept a dragged skill. On drop it reads the id from the shared
 * SkillDragElement and looks the skill up. It compares the skill's requiredLevel with the level of
 * the player on this slot's side. It then either shows a warning, or plays a sound and asks the
 * game manager to put the skill in this slot. The slot's side and position come from the
 * AttackButton on the same object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillDropzone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    protected GameManager gameManager;
    private GameObject skillDragElementGameObject;
    private SkillDragElement skillDragElement;


    private void Awake()
    {
        this.gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        this.skillDragElementGameObject = GameObject.Find("SkillDragElement");
        this.skillDragElement = skillDragElementGameObject.GetComponent<SkillDragElement>();
    }


    public void OnDrop(PointerEventData eventData)
    {
        // An id of 0 means no drag is in progress; the draggable sets it when a drag ends.
        if (skillDragElement.skillId == 0)
        {
            return;
        }

        Skill droppedSkill = gameManager.skillManager.GetSkillById(skillDragElement.skillId);
        int charLevel = 0;

        if (this.gameObject.GetComponent<AttackButton>().playerPosition == "left")
        {
            charLevel = gameManager.leftPlayerManager.stat.level;
        }
        else
        {
            charLevel = gameManager.rightPlayerManager.stat.level;
        }

        // Example: a skill requiring level 7 dropped on a level 5 player's slot is refused, and
        // the slot is left unchanged.
        if (droppedSkill.requiredLevel > charLevel)
        {
            gameManager.ShowOverlayInfoText("Your level is not high enough to use this skill!", 2.5f);
            return;
        }

        gameManager.audioManager.UiSkillPositionChange();
        gameManager.ReplaceSkillAtSlot(skillDragElement.skillId, this.gameObject.GetComponent<AttackButton>().slotPosition, this.gameObject.GetComponent<AttackButton>().playerPosition);
    }


    public void OnPointerEnter(PointerEventData eventData)
    {

    }


    public void OnPointerExit(PointerEventData eventData)
    {

    }
}
