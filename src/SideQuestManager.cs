/*
 * Builds the full table of side quests in code, then overlays saved progress onto it and updates
 * kill counts and goal notices as the game reports kills and pickups. The constructor creates each
 * quest with its goals and rewards. LoadQuestDataFromSave must run after it, matching saved
 * entries by id and copying only progress fields. EnemyKilled and ItemPickedUp end with the same
 * once-per-quest notice, guarded by isGoalsReachedMessageShowed. GetById and GetAll hand out the
 * live quest objects, so changes made by callers affect this table directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class SideQuestManager {
    /// <summary>
    /// Every quest in definition order. Ids must be unique, since lookups return the first match.
    /// </summary>
    public List<SideQuest> sideQuests = new List<SideQuest>();

    /// <summary>
    /// Quest definitions live only here. Name, description, rewards, requiredLevel and repeat
    /// settings are NonSerialized, so they always come from this code rather than from a save.
    /// </summary>
    public SideQuestManager() {

        // first quest
        // ================================================================================================================================================
        SideQuest quest1 = new SideQuest();
        // The id is the match key for saved progress and the base of every localization key, so
        // changing it detaches existing saves and texts.
        quest1.id = 1;
        // Compared against the level of either player by IsSelectable and IsLevelRequirementMet.
        quest1.requiredLevel = 1;
        quest1.giverNpcLocation = "Near the blacksmith";
        quest1.giverNpcName = "Rath Highrock";

        SideQuestGoal sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal1.enemyRaceToKill = BaseEnemy.RaceType.SKELTON;
        // While the quest is started, EnemyKilled raises amountKilled for each kill of this race,
        // and the goal is reached once the count is 7 or more.
        sideQuestGoal1.amountToKill = 7;
        // Goal order matters because saved kill counts are restored by list index. Inserting or
        // reordering goals would shift progress onto a different goal.
        quest1.goals.Add(sideQuestGoal1);

        // Rewards are NonSerialized and defined only here. An ITEM reward uses itemId and leaves
        // gold and artifactId at 0.
        SideQuestReward rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.ITEM;
        rewardQuest1.itemId = 20001;
        quest1.rewards.Add(rewardQuest1);

        // name and description are NonSerialized, and the localized getters on SideQuest read text
        // by id rather than from these fields.
        quest1.name = "There are too many";
        quest1.description = "I've been ordered to deal with a recent threat to our lands, but I'm afraid the reports were wrong. The reports mentioned only a few, but there are about a dozen of them. I need you to kill those disgusting skeletons. Unfortunately I cannot join you, but I have faith in you, I don't think you'll have much troubles dealing with those. I'll make sure to reward you greatly once you return.";
        sideQuests.Add(quest1);

        // second quest
        // ================================================================================================================================================
        SideQuest quest2 = new SideQuest();
        quest2.id = 2;
        quest2.requiredLevel = 1;
        quest2.giverNpcLocation = "Near the blacksmith";
        quest2.giverNpcName = "Rath Highrock";

        // sideQuestGoal1 is reused as a variable, but each new assigns a fresh object, so the goal
        // already added to quest1 is not changed.
        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        // With two collection goals, the quest is reached only when the inventory holds at least 1
        // of each item at the same time.
        sideQuestGoal1.itemIdToCollect = 10000;
        sideQuestGoal1.itemAmountToCollect = 1;
        quest2.goals.Add(sideQuestGoal1);

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal1.itemIdToCollect = 10001;
        sideQuestGoal1.itemAmountToCollect = 1;
        quest2.goals.Add(sideQuestGoal1);

        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.ITEM;
        rewardQuest1.itemId = 20000;
        quest2.rewards.Add(rewardQuest1);

        // One quest may mix reward types. A GOLD reward carries its amount in gold, here 150.
        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.GOLD;
        rewardQuest1.gold = 150;
        quest2.rewards.Add(rewardQuest1);

        quest2.name = "Torture for Professionals";
        quest2.description = "Everyone knows I am really good at torturing, but you know we never have to stop learning! If you can find me some books about torturing I will be thankful.";
        sideQuests.Add(quest2);

        // third quest
        // ================================================================================================================================================
        SideQuest quest3 = new SideQuest();
        quest3.id = 3;
        // Not selectable until either player reaches level 3.
        quest3.requiredLevel = 3;
        quest3.giverNpcLocation = "Tombs of the Cruel Wolf Level 2";
        quest3.giverNpcName = "Orazio";

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal1.enemyRaceToKill = BaseEnemy.RaceType.SPIDER;
        // Kill goals filter on enemyRaceToKill, so spider kills count here while skeleton kills go
        // to the skeleton goals of quests 1, 6 and 10.
        sideQuestGoal1.amountToKill = 5;
        quest3.goals.Add(sideQuestGoal1);

        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.ITEM;
        rewardQuest1.itemId = 10001;
        quest3.rewards.Add(rewardQuest1);

        quest3.name = "They have 8 legs!";
        quest3.description = "I really hate them! If you can kill 5 spiders I can give you this old book.";
        sideQuests.Add(quest3);

        // fourth quest
        // ================================================================================================================================================
        SideQuest quest4 = new SideQuest();
        quest4.id = 4;
        quest4.requiredLevel = 1;
        quest4.giverNpcLocation = "Near the blacksmith";
        quest4.giverNpcName = "Rath Highrock";

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal1.itemIdToCollect = 10002;
        sideQuestGoal1.itemAmountToCollect = 10;
        quest4.goals.Add(sideQuestGoal1);

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal1.itemIdToCollect = 10003;
        // Item 10003 is also the target of quest 5. Both goals read the same inventory count, so
        // one stack can satisfy both.
        sideQuestGoal1.itemAmountToCollect = 8;
        quest4.goals.Add(sideQuestGoal1);

        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.ITEM;
        rewardQuest1.itemId = 20002;
        quest4.rewards.Add(rewardQuest1);

        quest4.name = "Eyes an skulls";
        quest4.description = "Yes, I need spider eyes and skeleton skulls. I know you don't believe me, but it is an important ingredient for potions, I will give them to my wizard friend when I can get out of here.";
        sideQuests.Add(quest4);

        // fifth quest
        // ================================================================================================================================================
        SideQuest quest5 = new SideQuest();
        quest5.id = 5;
        quest5.requiredLevel = 1;
        quest5.giverNpcLocation = "Blacksmith";
        quest5.giverNpcName = "Kikdrad Greyflayer";

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal1.itemIdToCollect = 10003;
        sideQuestGoal1.itemAmountToCollect = 10;
        quest5.goals.Add(sideQuestGoal1);

        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.ITEM;
        rewardQuest1.itemId = 7004;
        quest5.rewards.Add(rewardQuest1);

        // The same item id is listed again as a second, separate reward entry.
        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.ITEM;
        rewardQuest1.itemId = 7004;
        quest5.rewards.Add(rewardQuest1);

        quest5.name = "Materials";
        quest5.description = "Skeleton skull is a valuable material for some of the equipment I make. If you bring me some, I will give you two of my rarest potions.";
        sideQuests.Add(quest5);

        // sixth quest
        // ================================================================================================================================================
        SideQuest quest6 = new SideQuest();
        quest6.id = 6;
        quest6.requiredLevel = 1;
        quest6.giverNpcLocation = "Blacksmith";
        quest6.giverNpcName = "Kikdrad Greyflayer";

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal1.enemyRaceToKill = BaseEnemy.RaceType.SKELTON;
        sideQuestGoal1.amountToKill = 5;
        quest6.goals.Add(sideQuestGoal1);

        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.ITEM;
        rewardQuest1.itemId = 30001;
        quest6.rewards.Add(rewardQuest1);

        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.ITEM;
        rewardQuest1.itemId = 30002;
        quest6.rewards.Add(rewardQuest1);

        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.ITEM;
        rewardQuest1.itemId = 7005;
        quest6.rewards.Add(rewardQuest1);

        quest6.name = "Out of control";
        quest6.description = "Vile creatures have crept up in our lands. Reports of attacks are trickling in slowly, but we cannot afford to sit back idly. This could get out of control very quickly. Hero, seek them out and deal with those beings. My duties prevent me from going with you, but I doubt I'd be needed anyway.";
        sideQuests.Add(quest6);

        // seventh quest
        // ================================================================================================================================================
        SideQuest quest7 = new SideQuest();
        quest7.id = 7;
        // Level 4 is the highest requirement in this table.
        quest7.requiredLevel = 4;
        quest7.giverNpcLocation = "Blacksmith";
        quest7.giverNpcName = "Kikdrad Greyflayer";

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal1.enemyRaceToKill = BaseEnemy.RaceType.OGRE;
        sideQuestGoal1.amountToKill = 8;
        quest7.goals.Add(sideQuestGoal1);

        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.ITEM;
        rewardQuest1.itemId = 20003;
        quest7.rewards.Add(rewardQuest1);

        quest7.name = "Ogres";
        quest7.description = "How dare they steal from me? How dare they! Filthy miscreants. Retribution and vengeance are necessary, please unleash it upon those terrible ogres.";
        sideQuests.Add(quest7);

        // eighth quest
        // ================================================================================================================================================
        SideQuest quest8 = new SideQuest();
        quest8.id = 8;
        quest8.requiredLevel = 3;
        quest8.giverNpcLocation = "Near the blacksmith";
        quest8.giverNpcName = "Rath Highrock";

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        // Three collection goals, each needing 2 of a different item, and all three must be met
        // together.
        sideQuestGoal1.itemIdToCollect = 30012;
        sideQuestGoal1.itemAmountToCollect = 2;
        quest8.goals.Add(sideQuestGoal1);

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal1.itemIdToCollect = 30013;
        sideQuestGoal1.itemAmountToCollect = 2;
        quest8.goals.Add(sideQuestGoal1);

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal1.itemIdToCollect = 30014;
        sideQuestGoal1.itemAmountToCollect = 2;
        quest8.goals.Add(sideQuestGoal1);

        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.ITEM;
        rewardQuest1.itemId = 50000; // Legendary Knowledge Elixir
        quest8.rewards.Add(rewardQuest1);

        quest8.name = "Special ingredients";
        quest8.description = "I really need some special ingredients, if you can bring me all of them I will give you one of the Legendary Knowledge Elixir!";
        sideQuests.Add(quest8);

        // sideQuest 9
        // ================================================================================================================================================
        SideQuest quest9 = new SideQuest();
        quest9.id = 9;
        quest9.requiredLevel = 1;
        quest9.giverNpcLocation = "Forsaken Tunnels";
        quest9.giverNpcName = "Rodmund";

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal1.itemIdToCollect = 10004;
        sideQuestGoal1.itemAmountToCollect = 15;
        quest9.goals.Add(sideQuestGoal1);

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal1.itemIdToCollect = 10005;
        sideQuestGoal1.itemAmountToCollect = 15;
        quest9.goals.Add(sideQuestGoal1);

        rewardQuest1 = new SideQuestReward();
        // An ARTIFACT reward uses artifactId instead of itemId.
        rewardQuest1.rewardType = SideQuestReward.RewardType.ARTIFACT;
        rewardQuest1.artifactId = 2;
        quest9.rewards.Add(rewardQuest1);

        quest9.name = "An useless object";
        quest9.description = "I have it for ages, but I can't do anything with it. Some says it's valuable. Do you need it? Bring me Golem shards.";
        sideQuests.Add(quest9);

        // sideQuest 10
        // ================================================================================================================================================
        SideQuest quest10 = new SideQuest();
        quest10.id = 10;
        quest10.requiredLevel = 1;
        quest10.giverNpcLocation = "Near the blacksmith";
        quest10.giverNpcName = "Rath Highrock";
        // Repeatable: GetLocalizedName appends the repeatable suffix, and GetNextAcceptableTime
        // counts 1 minute from lastCompletedDateTime.
        quest10.isRepeatable = true;
        quest10.minutesBetweenRepeat = 1.0f;

        sideQuestGoal1 = new SideQuestGoal();
        // Three kill goals of different races. Each kill raises only the goal whose race matches,
        // so the quest is reached when all three counts reach 5.
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal1.enemyRaceToKill = BaseEnemy.RaceType.SKELTON;
        sideQuestGoal1.amountToKill = 5;
        quest10.goals.Add(sideQuestGoal1);

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal1.enemyRaceToKill = BaseEnemy.RaceType.OGRE;
        sideQuestGoal1.amountToKill = 5;
        quest10.goals.Add(sideQuestGoal1);

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal1.enemyRaceToKill = BaseEnemy.RaceType.SPIDER;
        sideQuestGoal1.amountToKill = 5;
        quest10.goals.Add(sideQuestGoal1);

        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.GOLD;
        rewardQuest1.gold = 250;
        quest10.rewards.Add(rewardQuest1);
        
        quest10.name = "Easy money";
        quest10.description = "Just kill them.";
        sideQuests.Add(quest10);

        // sideQuest 11
        // ================================================================================================================================================
        SideQuest quest11 = new SideQuest();
        quest11.id = 11;
        quest11.requiredLevel = 1;
        quest11.giverNpcLocation = "Near the blacksmith";
        quest11.giverNpcName = "Rath Highrock";

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal1.itemIdToCollect = 30033;
        sideQuestGoal1.itemAmountToCollect = 5;
        quest11.goals.Add(sideQuestGoal1);

        sideQuestGoal1 = new SideQuestGoal();
        sideQuestGoal1.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal1.itemIdToCollect = 30034;
        sideQuestGoal1.itemAmountToCollect = 5;
        quest11.goals.Add(sideQuestGoal1);

        rewardQuest1 = new SideQuestReward();
        rewardQuest1.rewardType = SideQuestReward.RewardType.ITEM;
        rewardQuest1.itemId = 50003;
        quest11.rewards.Add(rewardQuest1);

        quest11.name = "Need more space";
        quest11.description = "I can show you the way how you can upgrade your storage chest space. Just bring me some mushrooms.";
        sideQuests.Add(quest11);

        // empty quests
        // ================================================================================================================================================
        SideQuest quest1000 = new SideQuest();
        // The entries with ids 1000 to 1004 have isSelectable set to false, so IsSelectable
        // returns false at any level. Having no goals, isGoalsReached returns true for them.
        quest1000.id = 1000;
        quest1000.isSelectable = false;
        quest1000.name = "Placeholder";
        sideQuests.Add(quest1000);

        SideQuest quest1001 = new SideQuest();
        quest1001.id = 1001;
        quest1001.isSelectable = false;
        quest1001.name = "Placeholder";
        sideQuests.Add(quest1001);

        SideQuest quest1002 = new SideQuest();
        quest1002.id = 1002;
        quest1002.isSelectable = false;
        quest1002.name = "Placeholder";
        sideQuests.Add(quest1002);

        SideQuest quest1003 = new SideQuest();
        quest1003.id = 1003;
        quest1003.isSelectable = false;
        quest1003.name = "Placeholder";
        sideQuests.Add(quest1003);

        SideQuest quest1004 = new SideQuest();
        quest1004.id = 1004;
        quest1004.isSelectable = false;
        quest1004.name = "Placeholder";
        sideQuests.Add(quest1004);
    }

    public void LoadQuestDataFromSave(List<SideQuest> sideQuestsFromSave) {
        // A null save list leaves every quest at its constructor defaults.
        if (sideQuestsFromSave == null) {
            return;
        }

        foreach (SideQuest sideQuest in sideQuests) {
            // Matches by id and takes the first saved entry with that id. Saved ids not in this
            // table are ignored, and quests missing from the save keep their defaults.
            SideQuest _sideQuest = sideQuestsFromSave.Find(item => item.id == sideQuest.id);
            if (_sideQuest != null) {
                // Only progress flags are copied, and definition fields stay as built in the
                // constructor.
                sideQuest.isCompleted = _sideQuest.isCompleted;
                sideQuest.isStarted = _sideQuest.isStarted;
                sideQuest.isGoalsReachedMessageShowed = _sideQuest.isGoalsReachedMessageShowed;

                // Only amountKilled is restored, by index, since collection progress comes from
                // the inventory. The guards skip a null goal list, goals beyond the saved count
                // and null entries, so a save with 2 goals against a 3-goal quest restores the
                // first two and leaves the third at 0.
                for (int i = 0; i < sideQuest.goals.Count; i++) {
                    if (_sideQuest.goals != null && i < _sideQuest.goals.Count && _sideQuest.goals[i] != null) {
                        sideQuest.goals[i].amountKilled = _sideQuest.goals[i].amountKilled;
                    }
                }
            }
        }
    }

    public SideQuest GetById(int id) {
        // Returns the first quest with this id, or null when none matches.
        return sideQuests.Find(item => item.id == id);
    }

    public List<SideQuest> GetAll() {
        // Returns this manager's own list, not a copy, so adding or removing entries changes the
        // table.
        return sideQuests;
    }

    public void EnemyKilled(BaseEnemy enemy) {
        // Only started quests are scanned. Every matching KILL_MONSTER goal in each of them gains
        // one kill, and counts keep rising past amountToKill.
        foreach (SideQuest sq in sideQuests.FindAll(sq => sq.isStarted == true)) {
            foreach (SideQuestGoal goal in sq.goals) {
                if (goal.sideQuestGoalType == SideQuestGoal.SideQuestGoalType.KILL_MONSTER && goal.enemyRaceToKill == enemy.raceType) {
                    goal.amountKilled++;
                }
            }

            // The notice fires once per quest because the flag is set before showing it and is
            // saved with the quest, so later kills do not repeat it.
            if (sq.isStarted && sq.isGoalsReached() && sq.isGoalsReachedMessageShowed == false) {
                sq.isGoalsReachedMessageShowed = true;
                // The floating text wraps the message in a color tag, and the chat line carries
                // the same text without it.
                FloatingTextManager.instance.ShowText("<color=#53FF51>Quest goals reached: " + sq.GetLocalizedName() + "</color>", 4.0f);
                GameManager.instance.AddChatLine("Quest goals reached: " + sq.GetLocalizedName());
            }
        }
    }

    public void ItemPickedUp(Item item) {
        foreach (SideQuest sq in sideQuests) {
            // Collection progress is read from the inventory inside isGoalsReached, so each
            // started quest is rechecked on every pickup and gets the same one-time notice.
            if (sq.isStarted && sq.isGoalsReached() && sq.isGoalsReachedMessageShowed == false) {
                sq.isGoalsReachedMessageShowed = true;
                FloatingTextManager.instance.ShowText("<color=#53FF51>Quest goals reached: " + sq.GetLocalizedName() + "</color>", 4.0f);
                GameManager.instance.AddChatLine("Quest goals reached: " + sq.GetLocalizedName());
            }
        }
    }
}
