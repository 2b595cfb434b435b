/*
 * Holds one dungeon that can be entered once per cooldown, by default 1440 minutes, together with
 * its attempt counters. Only id, lastAttemptDateTime and the completed and started counters are
 * saved; fields marked NonSerialized are filled in again each session. Every time check uses the
 * dungeon manager's current time. Each Start method counts the attempt, registers the dungeon and
 * difficulty, stamps the attempt time and hands over to the dungeon manager.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DailyDungeon
{
    public enum Difficulty
    {
        EASY,
        MEDIUM,
        HARD
    }

    public int id;
    /* --- Refreshed properties --- represented in localization */
    [NonSerialized]
    public string name;
    [NonSerialized]
    public string description;
    [NonSerialized]
    public bool isUnlockedByStory = false;
    [NonSerialized]
    public int requiredLevel;
    [NonSerialized]
    public string sceneName = string.Empty;
    [NonSerialized]
    public int easyLevel;       // Max Player Level
    [NonSerialized]
    public int mediumLevel;     // Max Player Level
    [NonSerialized]
    public int hardLevel;       // Max Player Level
    [NonSerialized]
    public EnemyData enemyDataEasy;
    [NonSerialized]
    public EnemyData enemyDataMedium;
    [NonSerialized]
    public EnemyData enemyDataHard;
    [NonSerialized]
    public int easyLootLevel;
    [NonSerialized]
    public int mediumLootLevel;
    [NonSerialized]
    public int hardLootLevel;
    /* --- End of Refreshed --- */
    /* --- Combat properties--- */
    [NonSerialized]
    public int routeCount = 4;
    [NonSerialized]
    public bool isRandomSpawn = true;
    /* --- End of Combat --- */

    /* --- Last Players Save values ---*/
    // Save last attempt date
    public DateTime lastAttemptDateTime = DateTime.MinValue;
    public int timesCompletedEasy = 0;
    public int timesCompletedMedium = 0;
    public int timesCompletedHard = 0;
    public int timesStartedEasy = 0;
    public int timesStartedMedium = 0;
    public int timesStartedHard = 0;

    [NonSerialized] // Do not save this - to maximize flexibilty (change on client)
    public int minutesBetweenEnter = 1440; // 1440 = 1 day

    [NonSerialized] // Do not save this - to maximize flexibilty (change on client side)
    public Color32 backgroundImageColor;

    public bool IsOpen()
    {
        // Opening needs both the story unlock and a fully passed cooldown. With the default
        // minimum date, the first check passes as soon as the dungeon is unlocked.
        if (isUnlockedByStory && lastAttemptDateTime.AddMinutes(minutesBetweenEnter) < GameManager.instance.dailyDungeonManager.GetCurrentDateTime())
            return true;

        return false;
    }

    public string GetOpensIn()
    {
        TimeSpan dateDifference = (lastAttemptDateTime.AddMinutes(minutesBetweenEnter) - GameManager.instance.dailyDungeonManager.GetCurrentDateTime());
        // Days are left out of the text, so 1 day 2 hours remaining shows as 02:00:00. Once the
        // dungeon is open, the span is negative.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", dateDifference.Hours, dateDifference.Minutes, dateDifference.Seconds);
    }

    public DateTime GetNextOpenDateTime()
    {
        TimeSpan dateDifference = (lastAttemptDateTime.AddMinutes(minutesBetweenEnter) - GameManager.instance.dailyDungeonManager.GetCurrentDateTime());
        // Adding the remaining span to the current time gives lastAttemptDateTime plus the
        // cooldown. For example, an attempt at 10:00 with 1440 minutes yields 10:00 the next day.
        return GameManager.instance.dailyDungeonManager.GetCurrentDateTime().AddSeconds(dateDifference.TotalSeconds);
    }

    public void StartEasy()
    {
        timesStartedEasy++;
        // The dungeon and difficulty are registered before Start, so they are already set when
        // StartDungeon runs.
        GameManager.instance.dailyDungeonManager.startedDungeon = this;
        GameManager.instance.dailyDungeonManager.startedDungeonDifficulty = Difficulty.EASY;
        Start();
    }

    public void StartMedium()
    {
        timesStartedMedium++;
        GameManager.instance.dailyDungeonManager.startedDungeon = this;
        GameManager.instance.dailyDungeonManager.startedDungeonDifficulty = Difficulty.MEDIUM;
        Start();
    }

    public void StartHard()
    {
        timesStartedHard++;
        GameManager.instance.dailyDungeonManager.startedDungeon = this;
        GameManager.instance.dailyDungeonManager.startedDungeonDifficulty = Difficulty.HARD;
        Start();
    }

    void Start()
    {
        // The attempt is stamped before the run starts, so the dungeon closes for the cooldown as
        // soon as it is entered, whatever the outcome.
        lastAttemptDateTime = GameManager.instance.dailyDungeonManager.GetCurrentDateTime();

        GameManager.instance.dailyDungeonManager.StartDungeon();
    }
}
