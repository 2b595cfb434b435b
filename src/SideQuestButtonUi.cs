/*
 * Drives one button in the side quest list. Init binds the quest, then chooses the label and
 * whether the button can be pressed. It then calls UpdateState, which shows at most one of four
 * status icons. UpdateState can be called again later to refresh the icons for the bound quest,
 * and Select passes the quest to SideQuestManagerUi.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SideQuestButtonUi : MonoBehaviour
{
    public SideQuest sideQuest;
    public TextMeshProUGUI buttonText;
    public GameObject
        completedImageGo,
        notStartedImageGo,
        inPogressImageGo,
        goalsReachedGo;

    public void Init(SideQuest _sideQuest)
    {
        sideQuest = _sideQuest;
        if (sideQuest.IsSelectable())
        {
            buttonText.text = sideQuest.GetLocalizedName();
            gameObject.GetComponent<Button>().interactable = true;
        }
        else if (sideQuest.IsLevelRequirementMet())
        {
            // This quest is not selectable even though the level is high enough, so it shows as
            // locked instead of showing a level requirement.
            buttonText.text = "Locked";
            gameObject.GetComponent<Button>().interactable = false;
        }
        else
        {
            // Reached only when the level requirement is not met.
            buttonText.text = "Requires level " + sideQuest.requiredLevel;
            gameObject.GetComponent<Button>().interactable = false;
        }

        UpdateState();
    }

    public void Select()
    {
        SideQuestManagerUi.instance.SelectQuest(sideQuest);
    }

    public void UpdateState()
    {
        // The checks run in priority order: not started, completed, goals reached, in progress. A
        // completed quest whose goals are also reached shows only the completed icon, because
        // completed is tested first.
        if (sideQuest.IsSelectable())
        {
            if (!sideQuest.isStarted)
            {
                goalsReachedGo.SetActive(false);
                completedImageGo.SetActive(false);
                notStartedImageGo.SetActive(true);
                inPogressImageGo.SetActive(false);
            }
            else if (sideQuest.isCompleted)
            {
                goalsReachedGo.SetActive(false);
                completedImageGo.SetActive(true);
                notStartedImageGo.SetActive(false);
                inPogressImageGo.SetActive(false);
            }
            else if (sideQuest.isGoalsReached())
            {
                goalsReachedGo.SetActive(true);
                completedImageGo.SetActive(false);
                notStartedImageGo.SetActive(false);
                inPogressImageGo.SetActive(false);
            }
            else
            {
                goalsReachedGo.SetActive(false);
                completedImageGo.SetActive(false);
                notStartedImageGo.SetActive(false);
                inPogressImageGo.SetActive(true);
            }
        }
        else
        {
            // Quests that cannot be selected show no status icon.
            goalsReachedGo.SetActive(false);
            completedImageGo.SetActive(false);
            notStartedImageGo.SetActive(false);
            inPogressImageGo.SetActive(false);
        }
    }
}
