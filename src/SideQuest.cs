/*
 * Holds one side quest. Fields marked NonSerialized are definition data rebuilt in code, and the
 * rest is player progress kept across saves. The checks read the level of both players and the
 * live goal objects. Display text comes from localization keys built from the quest id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SideQuest {
    public int id;
    [NonSerialized]
    public string name;
    [NonSerialized]
    public string description;
    [NonSerialized]
    public bool isRepeatable;
    public bool isStarted;
    public bool isCompleted;
    public bool isGoalsReachedMessageShowed;

    public string giverNpcName = string.Empty;
    public string giverNpcLocation = string.Empty;
    [NonSerialized]
    public int requiredLevel = 1;

    public DateTime lastCompletedDateTime = DateTime.MinValue;

    [NonSerialized]
    public float minutesBetweenRepeat = 1.0f;

    [NonSerialized]
    public bool isSelectable = true;

    [NonSerialized]
    public List<SideQuestReward> rewards = new List<SideQuestReward>();
    public List<SideQuestGoal> goals = new List<SideQuestGoal>();

    public string GetNextAcceptableTime() {
        // Time left before a repeatable quest can be taken again, formatted as hh:mm:ss from the
        // Hours, Minutes and Seconds parts. For example, completed at 10:00:00 with 1 minute
        // between repeats and now 10:00:20 gives 00:00:40.
        TimeSpan timeLeft = lastCompletedDateTime.AddMinutes(minutesBetweenRepeat) - TimeCheatPrevention.GetDateTimeUTC().ToLocalTime();
        return string.Format("{0:D2}:{1:D2}:{2:D2}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
    }

    public bool isGoalsReached() {
        // Every goal is checked without stopping early, and a quest with no goals counts as
        // reached.
        bool returnValue = true;

        foreach (SideQuestGoal sideQuestGoal in goals) {
            if (!sideQuestGoal.IsGoalReached(this)) {
                returnValue = false;
            }
        }

        return returnValue;
    }

    public bool IsSelectable() {
        // Either player meeting requiredLevel is enough, but the isSelectable flag must also be
        // true, so the placeholder quests never qualify.
        if (requiredLevel <= GameManager.instance.leftPlayerManager.stat.level || requiredLevel <= GameManager.instance.rightPlayerManager.stat.level) {
            if (isSelectable) {
                return true;
            }
        }

        return false;
    }

    public bool IsLevelRequirementMet() {
        if (requiredLevel <= GameManager.instance.leftPlayerManager.stat.level || requiredLevel <= GameManager.instance.rightPlayerManager.stat.level) {
            return true;
        }

        return false;
    }

    public string GetLocalizedName() {
        // The key is built from the id, so id 3 reads "SideQuest/3Name". Repeatable quests get the
        // translated repeatable word appended in parentheses.
        string result = I2.Loc.LocalizationManager.GetTranslation("SideQuest/" + id + "Name");
        
        if (isRepeatable) {
            result = result + " (" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Repeatable") + ")";
        }

        return result;
    }

    public string GetLocalizedDescription() {
        return I2.Loc.LocalizationManager.GetTranslation("SideQuest/" + id + "Desc");
    }

    public string GetLocalizedGiverName() {
        return I2.Loc.LocalizationManager.GetTranslation("SideQuest/" + id + "GiverName");
    }

    public string GetLocalizedGiverLocation() {
        return I2.Loc.LocalizationManager.GetTranslation("SideQuest/" + id + "GiverLocation");
    }
}
