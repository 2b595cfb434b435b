/*
 * Lets a skill icon be dragged by moving one shared scene object, SkillDragElement, under the
 * pointer. On begin drag it copies this icon's sprite onto that object and stops it blocking
 * raycasts. It also writes this skill's id into its SkillDragElement component. On end drag it
 * hides the image, restores raycasts and resets the id to 0, which drop zones treat as no skill.
 * All three handlers do nothing until SetDraggable(true) is called.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillDraggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private GameObject skillDragElement;
    private Image skillDragElementImage;
    private Image skillImage;
    private bool draggable = false;
    /// <summary>
    /// Defaults to 1 until SetSkillId is called.
    /// </summary>
    private int skillId = 1;


    public void Awake()
    {
        skillDragElement = GameObject.Find("SkillDragElement");
        skillDragElementImage = skillDragElement.GetComponent<Image>();
        skillDragElementImage.enabled = false;

        skillImage = this.transform.GetComponent<Image>();
    }


    public void SetDraggable(bool draggable)
    {
        this.draggable = draggable;
    }

    public void SetSkillId(int skillId)
    {
        this.skillId = skillId;
    }


    public int GetSkillId()
    {
        return this.skillId;
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!draggable) {
            return;
        }

        skillDragElement.SetActive(true);
        skillDragElementImage.enabled = true;

        skillDragElement.transform.position = eventData.position;
        skillDragElementImage.sprite = skillImage.sprite;

        // The dragged copy sits under the pointer, so turning off its raycast blocking lets the
        // drop reach the slot beneath it.
        skillDragElement.GetComponent<CanvasGroup>().blocksRaycasts = false;
        skillDragElement.GetComponent<SkillDragElement>().skillId = this.skillId;
    }


    public void OnDrag(PointerEventData eventData)
    {
        if (!draggable)
        {
            return;
        }

        skillDragElement.transform.position = eventData.position;
    }


    public void OnEndDrag(PointerEventData eventData)
    {
        if (!draggable)
        {
            return;
        }

        // Unity's event system calls drop handlers before end-drag, so a drop zone still reads the
        // id before it is reset to 0.
        skillDragElement.GetComponent<CanvasGroup>().blocksRaycasts = true;
        skillDragElementImage.enabled = false;
        skillDragElement.GetComponent<SkillDragElement>().skillId = 0;
    }
}
