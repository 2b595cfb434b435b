/*
 * Drives the side quest window, listing quests either for the NPC the player has open or, in log
 * mode, for every started quest from the side quest manager. Opening calls InitSideQuests to
 * rebuild the button list. Picking a quest calls SelectQuest, which fills the right panel and then
 * UpdateButtonStates. Accept and collect change flags on the selected SideQuest and then refresh
 * both the detail buttons and the list buttons. Update re-runs UpdateButtonStates once a second
 * while the window is open, so a repeat wait that runs out enables the accept button without
 * reopening the window.
 */
using I2.Loc;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SideQuestManagerUi : MonoBehaviour
{
    public GameObject npcSideQuestsPanelGo;
    public GameObject npcSideQuestButtonPrefabGo;
    public GameObject npcSideQuestsPanelRightSelectQuestGo;
    public GameObject npcSideQuestsPanelRightGo;
    public GameObject npcSideQuestsLeftPanelGo; 
    public GameObject noQuestsYetPanelGo;
    public Transform questButtonsContainerTransform;       
    
    
    public TextMeshProUGUI selectedQuestNameText;
    public TextMeshProUGUI selectedQuestDescriptionText;
    public TextMeshProUGUI selectedQuestGoalsText;
    public TextMeshProUGUI selectedQuestGoldRewardText;
    
    
    public Transform selectedQuestItemsRewardContainerTransform;
    public GameObject sideQuestRewardPrefabGo;

    public GameObject collectRewardButtonGo;
    public GameObject acceptQuestButtonGo;
    public GameObject completedTextGo;
    public GameObject inProgressGo;
    public GameObject goalsReachedGo;
    public TextMeshProUGUI nextAcceptDateTimeText;
    /// <summary>
    /// Time.time of the last throttled refresh in Update; it starts at zero, so the first open
    /// frame after one second of play refreshes at once.
    /// </summary>
    float lastUpdateTime;
    public TextMeshProUGUI npcNameText;
    public TextMeshProUGUI npcLocationText;
    
    /// <summary>
    /// Single instance kept by Awake; other scripts reach the window through it.
    /// </summary>
    public static SideQuestManagerUi instance;

    /// <summary>
    /// Stays null until SelectQuest runs, and Update skips its refresh while it is null.
    /// </summary>
    SideQuest selectedSideQuest;
    /// <summary>
    /// Set by the two open methods before InitSideQuests; it decides which quest source, which
    /// giver text and which button set apply.
    /// </summary>
    QuestPanelOpenType panelOpenType;
    public enum QuestPanelOpenType
    {
        NPC,
        LOG
    }

    void Awake()
    {
        // A later copy destroys its own GameObject and returns, so the first instance and its
        // DontDestroyOnLoad root remain the only one across scene loads.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(transform.gameObject);
        npcSideQuestsPanelGo.SetActive(false);
    }

    // This method is used for opening the Npc's first page.
    public void OpenNpcSideQuestsPanel()
    {
        // The mode must be set before InitSideQuests, which reads it to list the opened NPC's
        // quests.
        panelOpenType = QuestPanelOpenType.NPC;
        InitSideQuests();
        GameManager.instance.audioManager.UiCommonClick();

        GameManager.instance.CloseNpcTalkPanel();

        // Disabling the main camera is undone only by CloseNpcSideQuestsPanel.
        GameManager.instance.mainCamera.enabled = false;
        npcSideQuestsPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        npcSideQuestsPanelGo.SetActive(true);
        
    }
    
    // This method is used for opening the side quests tab from player's main UI.
    public void OpenSideQuestsPanelForLog()
    {
        // Log mode lists started quests from the quest manager and takes giver name and location
        // from each quest rather than from an opened NPC.
        panelOpenType = QuestPanelOpenType.LOG;
        InitSideQuests();
        GameManager.instance.audioManager.UiCommonClick();



        GameManager.instance.mainCamera.enabled = false;
        npcSideQuestsPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        npcSideQuestsPanelGo.SetActive(true);
        
    }

    void InitSideQuests()
    {
        // Old quest buttons are removed before new ones are made, so reopening never doubles the
        // list.
        foreach(Transform child in questButtonsContainerTransform)
        {
            Destroy(child.gameObject);
        }
         // NPC mode always shows the list panel, even when the NPC has no quests; only log mode
         // switches to the "no quests yet" panel.
         if (panelOpenType == QuestPanelOpenType.NPC)
         {
            foreach(SideQuest sideQuest in GameManager.instance.openedNpc.sideQuests)
            {

                GameObject go = GameObject.Instantiate(npcSideQuestButtonPrefabGo, questButtonsContainerTransform);
                go.GetComponent<SideQuestButtonUi>().Init(sideQuest);
            }
            
            noQuestsYetPanelGo.SetActive(false);
            npcSideQuestsLeftPanelGo.SetActive(true);
            npcSideQuestsPanelRightGo.SetActive(false);
            npcSideQuestsPanelRightSelectQuestGo.SetActive(true);
        }
        else
        {
            foreach(SideQuest sideQuest in GameManager.instance.sideQuestManager.sideQuests.FindAll(quest => quest.isStarted == true))
            {
                GameObject go = GameObject.Instantiate(npcSideQuestButtonPrefabGo, questButtonsContainerTransform);
                go.GetComponent<SideQuestButtonUi>().Init(sideQuest);
            }

            // The started-quest filter runs a second time here; with zero started quests, every
            // other panel is hidden and only the empty notice shows.
            if(GameManager.instance.sideQuestManager.sideQuests.FindAll(quest => quest.isStarted == true).Count == 0)
            {
                noQuestsYetPanelGo.SetActive(true);
                npcSideQuestsLeftPanelGo.SetActive(false);
                npcSideQuestsPanelRightGo.SetActive(false);
                npcSideQuestsPanelRightSelectQuestGo.SetActive(false);
            } else {
                noQuestsYetPanelGo.SetActive(false);
                npcSideQuestsLeftPanelGo.SetActive(true);
                npcSideQuestsPanelRightGo.SetActive(false);
                npcSideQuestsPanelRightSelectQuestGo.SetActive(true);
            }

        }
    }

    void UpdateQuestButtonStates()
    {
        foreach(Transform child in questButtonsContainerTransform)
        {
            // Each list button is asked to redraw itself after accepting or collecting, so its
            // look follows the quest's new flags.
            child.gameObject.GetComponent<SideQuestButtonUi>().UpdateState();
        }
    }

    public void CloseNpcSideQuestsPanel()
    {
        GameManager.instance.audioManager.UiCommonClick();
        GameManager.instance.mainCamera.enabled = true;
        // Loot overlays are closed with the window so none stay on screen after it hides.
        LootOverlayManager.instance.CloseAll();
        npcSideQuestsPanelGo.SetActive(false);
    }

    public void SelectQuest(SideQuest _sideQuest)
    {
        GameManager.instance.audioManager.UiCommonClick();
        npcSideQuestsPanelRightSelectQuestGo.SetActive(false);
        npcSideQuestsPanelRightGo.SetActive(true);
        LootOverlayManager.instance.CloseAll();

        selectedSideQuest = _sideQuest;
        selectedQuestNameText.text = _sideQuest.GetLocalizedName();
        selectedQuestDescriptionText.text = _sideQuest.GetLocalizedDescription();
        // Goal lines are added one per goal, each ending in a newline; for two goals the text is
        // "goal A\ngoal B\n".
        selectedQuestGoalsText.text = string.Empty;
        foreach(SideQuestGoal goal in _sideQuest.goals)
        {
            selectedQuestGoalsText.text += goal.GetGoalText(_sideQuest) + "\n";
        }
        // Cleared first so a quest with no gold reward shows no leftover amount from the
        // previously selected quest.
        selectedQuestGoldRewardText.text = string.Empty;
        
        foreach(Transform child in selectedQuestItemsRewardContainerTransform)
        {
            Destroy(child.gameObject);
        }

        // Each ITEM reward gets its own reward tile; GOLD and ARTIFACT rewards both write to the
        // same text field, so the last of them in the list is what shows.
        foreach(SideQuestReward reward in selectedSideQuest.rewards)
        {
            if(reward.rewardType == SideQuestReward.RewardType.ITEM)
            {
                GameObject go = GameObject.Instantiate(sideQuestRewardPrefabGo, selectedQuestItemsRewardContainerTransform);
                go.GetComponent<SideQuestItemRewardUi>().Init(reward.itemId);
            }


            if(reward.rewardType == SideQuestReward.RewardType.GOLD)
            {
                selectedQuestGoldRewardText.text = string.Format(LocalizationManager.GetTranslation("Dynamic/x gold"), reward.gold);
            }

            
            if(reward.rewardType == SideQuestReward.RewardType.ARTIFACT)
            {
                selectedQuestGoldRewardText.text = LocalizationManager.GetTranslation("Dynamic/A useless item.");
            }

        }

        // The giver shown in NPC mode is the open NPC; in log mode it is the name and location
        // that AcceptQuest stored on the quest.
        if (panelOpenType == QuestPanelOpenType.NPC)
        {
            npcNameText.text = GameManager.instance.openedNpc.fancyName;
            npcLocationText.text = GameManager.instance.openedNpc.levelLocation;
        }
        else
        {
            npcNameText.text = selectedSideQuest.GetLocalizedGiverName();
            npcLocationText.text = selectedSideQuest.GetLocalizedGiverLocation();
        }

        UpdateButtonStates();
    }


    public void NpcSideQuestsCollectReward()
    {
        GameManager.instance.audioManager.UiCommonClick();
        // When goals are not reached the click only plays the sound and changes nothing.
        if(selectedSideQuest.isGoalsReached()) {

            // One empty inventory slot is needed per ITEM reward: with two item rewards and one
            // empty slot, the not-enough-space message shows and no items are taken or given.
            int spaceNeeded = selectedSideQuest.rewards.FindAll(reward=>reward.rewardType == SideQuestReward.RewardType.ITEM).Count;
            if(spaceNeeded <= GameManager.instance.inventoryManager.GetEmptySpaceCount()) {

                // Items asked for by COLLECT_ITEM goals are taken from the inventory before the
                // rewards are handed out.
                foreach(SideQuestGoal goal in selectedSideQuest.goals)
                {
                    if(goal.sideQuestGoalType == SideQuestGoal.SideQuestGoalType.COLLECT_ITEM)
                    {
                        GameManager.instance.inventoryManager.RemoveItemById(goal.itemIdToCollect, goal.itemAmountToCollect);
                    }
                }
                
                foreach(SideQuestReward reward in selectedSideQuest.rewards)
                {
                    if(reward.rewardType == SideQuestReward.RewardType.ITEM)
                    {
                        // This one item id is not put in the inventory; instead it sets a
                        // GameManager flag, rebuilds the storage chest slots and shows an info
                        // overlay with the number 3 filled into the text.
                        if (reward.itemId == 50003) {
                            GameManager.instance.isStorageChestAdditionalSpaceQuest1Completed = true;
                            StorageChestManager.instance.BuildSlots();
                            GameManager.instance.ShowOverlayInfoWithBg(string.Format(LocalizationManager.GetTranslation("Dynamic/You got x storage chest space with quest"),3)); 
                        }
                        else
                        {
                            GameManager.instance.inventoryManager.AddItemById(reward.itemId);
                        }
                    }
                    
                    if(reward.rewardType == SideQuestReward.RewardType.GOLD)
                    {
                        GameManager.instance.inventoryManager.AddGold(reward.gold, 2f);
                    }
                    
                    if(reward.rewardType == SideQuestReward.RewardType.ARTIFACT)
                    {
                        GameManager.instance.ArtifactFound(reward.artifactId);
                    }
                }
                
                // Refreshes the inventory view once after all removals and additions.
                GameManager.instance.inventoryManager.UpdateInventory();
                
                
                selectedSideQuest.isCompleted = true;

                // A repeatable quest goes back to not started and not completed, and only
                // KILL_MONSTER goals have their kill count reset, so it can be accepted again once
                // the wait has passed.
                if(selectedSideQuest.isRepeatable) {
                    // reset quest
                    selectedSideQuest.isCompleted = false;
                    selectedSideQuest.isStarted = false;
                    selectedSideQuest.isGoalsReachedMessageShowed = false;
                    foreach(SideQuestGoal goal in selectedSideQuest.goals)
                    {
                        if(goal.sideQuestGoalType == SideQuestGoal.SideQuestGoalType.KILL_MONSTER)
                        {
                            goal.amountKilled = 0;
                        }
                    }
                }
                
                // The completion time is stored as local time from TimeCheatPrevention's UTC;
                // UpdateButtonStates compares against the same value to work out the repeat wait.
                selectedSideQuest.lastCompletedDateTime = TimeCheatPrevention.GetDateTimeUTC().ToLocalTime();
                
                UpdateButtonStates();
                UpdateQuestButtonStates();
            }   
            else
            {
                GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            }
        }
    }

    public void AcceptQuest()
    {
        GameManager.instance.audioManager.UiCommonClick();
        selectedSideQuest.isStarted = true;
        // Reads GameManager.instance.openedNpc, which is only reached in NPC mode because
        // UpdateButtonStates shows the accept button only there; the stored giver is what log mode
        // shows later.
        selectedSideQuest.giverNpcName = GameManager.instance.openedNpc.fancyName;
        selectedSideQuest.giverNpcLocation = GameManager.instance.openedNpc.levelLocation;
        // Selecting the same quest again redraws the detail panel, so the accept button gives way
        // to the in-progress or collect state.
        SelectQuest(selectedSideQuest);
        UpdateQuestButtonStates();
    }

    void UpdateButtonStates()
    {
        // Every status widget is hidden first, so exactly one is shown by the branches below.
        acceptQuestButtonGo.SetActive(false);
        inProgressGo.SetActive(false);
        goalsReachedGo.SetActive(false);
        collectRewardButtonGo.SetActive(false);
        completedTextGo.SetActive(false);

        if (panelOpenType == QuestPanelOpenType.NPC)
        {
            if(!selectedSideQuest.isStarted)
            {
                if(selectedSideQuest.isRepeatable)
                {
                    acceptQuestButtonGo.SetActive(true);
                    // The wait ends strictly after last completion plus minutesBetweenRepeat:
                    // completed at 12:00 with 30 minutes, the button stays disabled at 12:30 and
                    // enables just after it, while the next allowed time is shown in the meantime.
                    if(selectedSideQuest.lastCompletedDateTime.AddMinutes(selectedSideQuest.minutesBetweenRepeat) < TimeCheatPrevention.GetDateTimeUTC().ToLocalTime())
                    {
                        nextAcceptDateTimeText.gameObject.SetActive(false);
                        acceptQuestButtonGo.SetActive(true);
                        acceptQuestButtonGo.GetComponent<Button>().interactable = true;
                    }else {
                        acceptQuestButtonGo.GetComponent<Button>().interactable = false;
                        nextAcceptDateTimeText.gameObject.SetActive(true);
                        nextAcceptDateTimeText.text = selectedSideQuest.GetNextAcceptableTime();
                    }
                    
                }
                else {
                    nextAcceptDateTimeText.gameObject.SetActive(false);
                    acceptQuestButtonGo.SetActive(true);
                    acceptQuestButtonGo.GetComponent<Button>().interactable = true;
                }
            } else {
                nextAcceptDateTimeText.gameObject.SetActive(false);
                // A started quest shows collect while its goals are reached and it is not
                // completed, completed once it is, and in-progress otherwise.
                if(selectedSideQuest.isGoalsReached())
                {
                    if(selectedSideQuest.isCompleted)
                    {
                        completedTextGo.SetActive(true);
                    }else {
                        collectRewardButtonGo.SetActive(true);
                        collectRewardButtonGo.GetComponent<Button>().interactable = true;
                    }
                }else {
                    inProgressGo.SetActive(true);
                }
            }
        } else {
            // Log mode only shows status and never the accept or collect buttons, so quests can be
            // acted on only through their NPC.
            nextAcceptDateTimeText.gameObject.SetActive(false);
            if(selectedSideQuest.isCompleted)
            {
                completedTextGo.SetActive(true);
            }else if(selectedSideQuest.isGoalsReached())
            {
                goalsReachedGo.SetActive(true);
            }else {
                inProgressGo.SetActive(true);
            }
        }


    }

    void Update()
    {
        if(!npcSideQuestsPanelGo.activeSelf)
        {
            return;
        }

        if(selectedSideQuest == null)
        {
            return;
        }


        // Refreshes at most once per second: with lastUpdateTime at 10.0, frames at 10.5 do
        // nothing and the first frame after 11.0 refreshes and sets it to that time.
        if(lastUpdateTime+1f < Time.time)
        {
            lastUpdateTime = Time.time;
            UpdateButtonStates();
        }
    }
}
