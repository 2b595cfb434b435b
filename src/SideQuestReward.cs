/*
 * One quest reward whose rewardType decides which value field is meaningful.
 */
using System;

[Serializable]
public class SideQuestReward {
    public enum RewardType {
        ITEM,
        GOLD,
        ARTIFACT,
        XP
    }

    public RewardType rewardType;
    public int itemId;
    public int gold;
    public int artifactId;
}
