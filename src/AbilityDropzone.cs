/*
 * A skill slot that accepts skills dragged through the scene's shared SkillDragElement. On drop it
 * reads the dragged skill id, checks that this slot's player has learned it, and asks the
 * GameManager to place it at slotPosition. SetAbility updates the slot's icon.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class AbilityDropzone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{

    protected GameManager gameManager;

    private GameObject skillDragElementGameObject;
    private SkillDragElement skillDragElement;

    public int slotPosition;
    /// <summary>
    /// Only "left" selects the left player; any other value is treated as the right player.
    /// </summary>
    public string playerPosition;

    private void Awake()
    {
        // Both objects are found by name, so the scene needs objects named "GameManager" and
        // "SkillDragElement".
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        skillDragElementGameObject = GameObject.Find("SkillDragElement");
        skillDragElement = skillDragElementGameObject.GetComponent<SkillDragElement>();
    }

    public void SetAbility(Skill skill)
    {
        // A null skill hides the child "Image"; otherwise its sprite comes from the skills atlas
        // by the skill's image name.
        if (skill == null) {
            this.transform.Find("Image").gameObject.SetActive(false);
        } else {
            this.transform.Find("Image").gameObject.SetActive(true);
            this.transform.Find("Image").GetComponent<Image>().sprite = GameManager.instance.skillsAtlas.GetSprite(skill.image);
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (skillDragElement.skillId == 0) return;

        if (playerPosition == "left")
        {
            if (!gameManager.leftPlayerManager.IsAbilityLearned(skillDragElement.skillId)) return;
        }
        else
        {
            if (!gameManager.rightPlayerManager.IsAbilityLearned(skillDragElement.skillId)) return;
        }

        gameManager.audioManager.UiSkillPositionChange();
        gameManager.ReplaceSkillAtSlot(skillDragElement.skillId, slotPosition, playerPosition);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
