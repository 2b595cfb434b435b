/*
 * Holds the configured daily dungeons and the one run in progress, which is described by
 * startedDungeon, startedDungeonDifficulty and startedDungeonRoute. Callers set the dungeon and
 * difficulty, then call StartDungeon. During the run, the difficulty selects the enemy data,
 * dungeon level and loot level, and GetRandomRoute picks a route. LevelCompleted counts the
 * completion and clears the run, while RespawnAtBlacksmithCalled clears it without counting. Saved
 * counters and last attempt times are merged in by id, and current timestamps come from
 * GetCurrentDateTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class DailyDungeonManager
{
    public List<DailyDungeon> dailyDungeons = new List<DailyDungeon>();

    /// <summary>
    /// Null whenever no run is active; LevelCompleted and RespawnAtBlacksmithCalled set it back to
    /// null, and the level getters return 1 while it is null.
    /// </summary>
    public DailyDungeon startedDungeon;
    /// <summary>
    /// Written only by GetRandomRoute, so it always lies between 1 and the started dungeon's
    /// routeCount.
    /// </summary>
    public int startedDungeonRoute;
    public DailyDungeon.Difficulty startedDungeonDifficulty;

    public DateTime networkDateTime = DateTime.MinValue;
    public DateTime networkDateTimeSyncedAt = DateTime.MinValue;

    public DailyDungeonManager()
    {
        // EnemyData
        EnemyData enemyDataEasy = (EnemyData)ScriptableObject.CreateInstance(typeof(EnemyData));
        // Enemy stats are built in code with ScriptableObject.CreateInstance, so each dungeon owns
        // three separate instances, one per difficulty.
        enemyDataEasy.level = 2;
        enemyDataEasy.baseDamage = 15;
        enemyDataEasy.baseDropLevel = 2;
        enemyDataEasy.baseHp = 120;
        enemyDataEasy.baseXp = 15;
        enemyDataEasy.attackRate = 2;

        EnemyData enemyDataMedium = (EnemyData)ScriptableObject.CreateInstance(typeof(EnemyData));
        enemyDataMedium.level = 4;
        enemyDataMedium.baseDamage = 40;
        enemyDataMedium.baseDropLevel = 4;
        enemyDataMedium.baseHp = 360;
        enemyDataMedium.baseXp = 20;
        enemyDataMedium.attackRate = 2;

        EnemyData enemyDataHard = (EnemyData)ScriptableObject.CreateInstance(typeof(EnemyData));
        enemyDataHard.level = 6;
        enemyDataHard.baseDamage = 70;
        enemyDataHard.baseDropLevel = 5;
        enemyDataHard.baseHp = 500;
        enemyDataHard.baseXp = 30;
        enemyDataHard.attackRate = 2;

        // The dungeon's own level and loot fields are separate from its enemy data; for example,
        // dungeon 1 on HARD fights enemies with level 6, while GetStartedDungeonLevel reports 5
        // and GetStartedDungeonLootLevel reports 6.
        DailyDungeon dd1 = new DailyDungeon
        {
            id = 1,
            name = "The Grim Dungeon",
            description = "daily dungeon 1",
            sceneName = "daily_dungeon_1",
            requiredLevel = 4,
            easyLevel = 3,
            easyLootLevel = 3,

            mediumLevel = 4,
            mediumLootLevel = 4,

            hardLevel = 5,
            hardLootLevel = 6,

            minutesBetweenEnter = 1440,

            isUnlockedByStory = true,
            backgroundImageColor = new Color32(38, 193, 46, 255),

            routeCount = 4,

            enemyDataEasy = enemyDataEasy,
            enemyDataMedium = enemyDataMedium,
            enemyDataHard = enemyDataHard
        };
        dailyDungeons.Add(dd1);


        // second dungeon

        EnemyData enemyDataEasy2 = (EnemyData)ScriptableObject.CreateInstance(typeof(EnemyData));
        enemyDataEasy2.level = 8;
        enemyDataEasy2.baseDamage = 70;
        enemyDataEasy2.baseDropLevel = 7;
        enemyDataEasy2.baseHp = 600;
        enemyDataEasy2.baseXp = 35;
        enemyDataEasy2.attackRate = 2.6f;

        EnemyData enemyDataMedium2 = (EnemyData)ScriptableObject.CreateInstance(typeof(EnemyData));
        enemyDataMedium2.level = 9;
        enemyDataMedium2.baseDamage = 190;
        enemyDataMedium2.baseDropLevel = 8;
        enemyDataMedium2.baseHp = 1200;
        enemyDataMedium2.baseXp = 35;
        enemyDataMedium2.attackRate = 2;

        EnemyData enemyDataHard2 = (EnemyData)ScriptableObject.CreateInstance(typeof(EnemyData));
        enemyDataHard2.level = 11;
        enemyDataHard2.baseDamage = 260;
        enemyDataHard2.baseDropLevel = 9;
        enemyDataHard2.baseHp = 1800;
        enemyDataHard2.baseXp = 35;
        enemyDataHard2.attackRate = 2;

        DailyDungeon dd2 = new DailyDungeon
        {
            id = 2,
            name = "The Restless Tunnels",
            description = "daily dungeon 1",
            sceneName = "daily_dungeon_2",
            requiredLevel = 10,

            easyLevel = 8,
            mediumLevel = 9,
            hardLevel = 11,

            minutesBetweenEnter = 1440,

            easyLootLevel = 7,
            mediumLootLevel = 8,
            hardLootLevel = 9,

            isUnlockedByStory = true,
            backgroundImageColor = new Color32(214, 127, 0, 255),

            routeCount = 1,
            isRandomSpawn = false,

            enemyDataEasy = enemyDataEasy2,
            enemyDataMedium = enemyDataMedium2,
            enemyDataHard = enemyDataHard2
        };
        dailyDungeons.Add(dd2);


        // Uses the same scene name as id 1, so IsDailyDungeonScene returns true for both and a
        // scene name alone does not tell them apart.
        DailyDungeon dd3 = new DailyDungeon
        {
            id = 3,
            name = "Chaotic Point",
            description = "daily dungeon 1",
            sceneName = "daily_dungeon_1",

            easyLevel = 15,
            mediumLevel = 17,
            hardLevel = 19,

            minutesBetweenEnter = 1440,

            isUnlockedByStory = false,
            backgroundImageColor = new Color32(214, 62, 0, 255),
        };
        dailyDungeons.Add(dd3);
    }

    /// <summary>
    /// Returns the first dungeon with a matching id, or null when none matches.
    /// </summary>
    public DailyDungeon GetById(int id)
    {
        return dailyDungeons.Find(item => item.id == id);
    }

    /// <summary>
    /// Expects startedDungeon and startedDungeonDifficulty to be set beforehand, because both are
    /// read for the analytics event.
    /// </summary>
    public void StartDungeon()
    {
        LocalNotificationManager.instance.Schedule();

        Analytics.CustomEvent("StartDailyDungeon", new Dictionary<string, object>
        {
            { "name", startedDungeon.sceneName },
            { "startedDungeonDifficulty", startedDungeonDifficulty.ToString() }
        });

        // Forces normal game speed before the scene switch, whatever time scale was in effect.
        Time.timeScale = 1;
        GameManager.instance.questPanel.SetActive(false);
        GameManager.instance.audioManager.UiCommonClick();
        GameManager.instance.StartDailyDungeon(startedDungeon.sceneName);
    }

    /// <summary>
    /// Maps the difficulty to enemy data, and any value outside the three checked ones falls back
    /// to the hard data; startedDungeon must be set.
    /// </summary>
    public EnemyData GetStartedDungeonEnemyData()
    {
        if (startedDungeonDifficulty == DailyDungeon.Difficulty.EASY)
        {
            return startedDungeon.enemyDataEasy;
        } else if (startedDungeonDifficulty == DailyDungeon.Difficulty.MEDIUM)
        {
            return startedDungeon.enemyDataMedium;
        }   else if (startedDungeonDifficulty == DailyDungeon.Difficulty.HARD)
        {
            return startedDungeon.enemyDataHard;
        }

        return startedDungeon.enemyDataHard;
    }

    /// <summary>
    /// Returns 1 when no run is active or the difficulty is unmatched; for example, dungeon 2 on
    /// MEDIUM gives 8.
    /// </summary>
    public int GetStartedDungeonLootLevel()
    {
        if (startedDungeon == null)
        {
            return 1;
        }

        if (startedDungeonDifficulty == DailyDungeon.Difficulty.EASY)
        {
            return startedDungeon.easyLootLevel;
        }
        else if (startedDungeonDifficulty == DailyDungeon.Difficulty.MEDIUM)
        {
            return startedDungeon.mediumLootLevel;
        }
        else if (startedDungeonDifficulty == DailyDungeon.Difficulty.HARD)
        {
            return startedDungeon.hardLootLevel;
        }

        return 1;
    }

    /// <summary>
    /// Walks the list in order and returns the first open dungeon whose easyLevel at least one
    /// player reaches; with easyLevel 8 and player levels 5 and 9 it is returned, with 5 and 7 it
    /// is skipped. Returns null when none qualifies.
    /// </summary>
    public DailyDungeon GetFirstOpenDungeon()
    {
        foreach (DailyDungeon item in dailyDungeons)
        {
            if (!item.IsOpen())
            {
                continue;
            }

            if (item.easyLevel > GameManager.instance.leftPlayerManager.stat.level && item.easyLevel > GameManager.instance.rightPlayerManager.stat.level)
            {
                continue;
            }

            return item;
        }

        return null;
    }

    /// <summary>
    /// Uses the same fallback to 1 as the loot level; for example, dungeon 1 on EASY gives 3.
    /// </summary>
    private int GetStartedDungeonLevel()
    {
        if (startedDungeon == null)
        {
            return 1;
        }

        if (startedDungeonDifficulty == DailyDungeon.Difficulty.EASY)
        {
            return startedDungeon.easyLevel;
        }
        else if (startedDungeonDifficulty == DailyDungeon.Difficulty.MEDIUM)
        {
            return startedDungeon.mediumLevel;
        }
        else if (startedDungeonDifficulty == DailyDungeon.Difficulty.HARD)
        {
            return startedDungeon.hardLevel;
        }

        return 1;
    }

    /// <summary>
    /// Event for updating daily dungeon level on COMPLETED
    /// </summary>
    public void LevelCompleted()
    {
        // Because startedDungeon is cleared at the end, any repeated call after the first one
        // returns here without counting again.
        if (startedDungeon == null)
        {
            return;
        }

        // Only the completion counter for the chosen difficulty changes; the started counters are
        // not touched here.
        if (startedDungeonDifficulty == DailyDungeon.Difficulty.EASY)
        {
            startedDungeon.timesCompletedEasy++;
        } else if (startedDungeonDifficulty == DailyDungeon.Difficulty.MEDIUM)
        { 
            startedDungeon.timesCompletedMedium++;
        } else if (startedDungeonDifficulty == DailyDungeon.Difficulty.HARD)
        { 
            startedDungeon.timesCompletedHard++;
        }

        Analytics.CustomEvent("CompletedDailyDungeon", new Dictionary<string, object>
        {
            { "name", startedDungeon.sceneName },
            { "startedDungeonDifficulty", startedDungeonDifficulty.ToString() }
        });

        // Cleared after the event, so the event can still read the scene name.
        startedDungeon = null;
    }

    /// <summary>
    /// Событие если насильно попали в локацию и нам надо сбросить статус DD
    /// </summary>
    public void RespawnAtBlacksmithCalled()
    {
        if (startedDungeon == null)
        {
            return;
        }

        // The run is dropped only when the player is actually in the started dungeon's scene, and
        // no completion is counted or reported.
        Scene scene = SceneManager.GetActiveScene();

        if (scene.name == startedDungeon.sceneName) {
            startedDungeon = null;
        }
    }

    /// <summary>
    /// Sets each last attempt to minutesBetweenEnter + 1 hours before now (1441 hours for a value
    /// of 1440), then refreshes the menu rows; this needs DailyDungeonManagerUi.instance to exist.
    /// </summary>
    public void ResetTimers()
    {
        foreach (DailyDungeon dd in dailyDungeons)
        {
            dd.lastAttemptDateTime = GameManager.instance.dailyDungeonManager.GetCurrentDateTime().AddHours(-(dd.minutesBetweenEnter + 1));
        }
        DailyDungeonManagerUi.instance.UpdateElements();
    }

    /// <summary>
    /// Returns true when any configured dungeon uses exactly this scene name, using a
    /// case-sensitive string comparison.
    /// </summary>
    public bool IsDailyDungeonScene(string _sceneName)
    {
        DailyDungeon dailyDungeon = dailyDungeons.Find(d => d.sceneName == _sceneName);

        if (dailyDungeon != null)
        {
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Merges by id and copies only the progress fields, so names, levels and enemy data keep their
    /// constructor values. Saved entries with unknown ids are ignored, dungeons absent from the
    /// save keep their current values, and a null list changes nothing.
    /// </summary>
    public void LoadDataFromSave(List<DailyDungeon> dailyDungeonsFromSave)
    {
        if (dailyDungeonsFromSave == null)
        {
            return;
        }

        foreach (DailyDungeon dailyDungeon in dailyDungeons)
        {
            DailyDungeon dungeonFromSave = dailyDungeonsFromSave.Find(item => item.id == dailyDungeon.id);

            if (dungeonFromSave != null)
            {
                dailyDungeon.timesCompletedEasy = dungeonFromSave.timesCompletedEasy;
                dailyDungeon.timesCompletedMedium = dungeonFromSave.timesCompletedMedium;
                dailyDungeon.timesCompletedHard = dungeonFromSave.timesCompletedHard;

                dailyDungeon.timesStartedEasy = dungeonFromSave.timesStartedEasy;
                dailyDungeon.timesStartedMedium = dungeonFromSave.timesStartedMedium;
                dailyDungeon.timesStartedHard = dungeonFromSave.timesStartedHard;

                dailyDungeon.lastAttemptDateTime = dungeonFromSave.lastAttemptDateTime;
            }
        }
    }

    /// <summary>
    /// Takes the UTC time from TimeCheatPrevention and converts it to the device's local time zone.
    /// </summary>
    public DateTime GetCurrentDateTime()
    {
        DateTime now = TimeCheatPrevention.GetDateTimeUTC().ToLocalTime();
        return now;
    }

    public int GetRandomRoute()
    {
        // With a routeCount of 4 this yields 1 to 4, and with 1 it always yields 1; startedDungeon
        // must be set.
        int i = UnityEngine.Random.Range(1, startedDungeon.routeCount + 1); // max is exclusive
        startedDungeonRoute = i;
        return i;
    }
}
