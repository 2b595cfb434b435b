/*
 * Describes one goal of a side quest, either collecting items or killing enemies of a race, and
 * reports its display text and whether it is met. Collection progress is read live from the
 * inventory. Kill progress is the amountKilled counter, which is the only progress field kept on
 * save.
 */
using System;

[Serializable]
public class SideQuestGoal {
    public enum SideQuestGoalType {
        COLLECT_ITEM,
        KILL_MONSTER
    }

    public SideQuestGoalType sideQuestGoalType;

    [NonSerialized]
    public int itemIdToCollect;
    [NonSerialized]
    public int itemAmountToCollect;
    [NonSerialized]
    public int itemAmountCollected;

    [NonSerialized]
    public BaseEnemy.RaceType enemyRaceToKill;
    [NonSerialized]
    public int amountToKill;
    public int amountKilled;

    [NonSerialized]
    public bool isDeleted;

    public string GetGoalText(SideQuest _sideQuest) {
        string text;

        // The progress suffix is added only once the quest is started. It compares the current
        // inventory count with the target, so holding 4 of 10 shows "(4 / 10)".
        if (sideQuestGoalType == SideQuestGoalType.COLLECT_ITEM) {
            text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Collect x items"), itemAmountToCollect, GameManager.instance.itemManager.GetItemById(itemIdToCollect).name);

            if (_sideQuest.isStarted) {
                if (GameManager.instance.inventoryManager.GetInventory().GetItemCount(itemIdToCollect) >= itemAmountToCollect || _sideQuest.isCompleted) {
                    text = text + "(" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/completed") + ")";
                } else {
                    text = text + "(" + GameManager.instance.inventoryManager.GetInventory().GetItemCount(itemIdToCollect) + " / " + itemAmountToCollect + ")";
                }
            }

            return text;
        } else if (sideQuestGoalType == SideQuestGoalType.KILL_MONSTER) {
            text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Kill x enemies"), amountToKill, BaseEnemy.GetRaceTypeText(enemyRaceToKill));
            if (_sideQuest.isStarted) {
                // A completed quest always shows completed, even if the counter is below the
                // target.
                if (amountKilled >= amountToKill || _sideQuest.isCompleted) {
                    text = text + "(" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/completed") + ")";
                } else {
                    text = text + "(" + amountKilled + " / " + amountToKill + ")";
                }
            }

            return text;
        }

        // Fallback for a goal type that neither branch handles.
        return "n/a";
    }

    public bool IsGoalReached(SideQuest _sideQuest) {
        // After completion every goal counts as reached, so losing items later does not undo it.
        if (_sideQuest.isCompleted) {
            return true;
        }

        if (sideQuestGoalType == SideQuestGoalType.COLLECT_ITEM) {
            if (GameManager.instance.inventoryManager.GetInventory().GetItemCount(itemIdToCollect) >= itemAmountToCollect) {
                return true;
            }

            return false;
        }

        if (sideQuestGoalType == SideQuestGoalType.KILL_MONSTER) {
            if (amountKilled >= amountToKill) {
                return true;
            }

            return false;
        }

        return false;
    }
}
