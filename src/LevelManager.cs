/*
 * Builds a fixed catalogue of levels in a set order, each starting with its own empty LevelData.
 * It then swaps in whatever data the save file holds under the same level id. Lookups go by id,
 * and the current level is the one whose id equals the active scene name, so level ids have to
 * match scene names exactly. The catalogue order is also the order returned by GetAllLevel and the
 * teleport filter.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManager
{
    public List<Level> levels = new List<Level>();

    public SaveFile currentSaveFile;

    public LevelManager(GameManager gameManager, SaveFile currentSaveFile)
    {
        // Stored before AddLevelData runs at the end of the constructor, which reads it.
        this.currentSaveFile = currentSaveFile;

        // Every level starts with a fresh LevelData, so levels absent from the save file still
        // have a non-null record to write progress into.
        Level level1 = new Level();
        level1.id = "level1";
        level1.name = "The Blacksmith";
        level1.hasTeleport = true;
        level1.levelData = new LevelData();
        levels.Add(level1);

        Level level2 = new Level();
        level2.id = "level2";
        level2.name = "Tombs of the Cruel Wolf";
        level2.hasTeleport = false;
        level2.levelData = new LevelData();
        levels.Add(level2); 

        Level level3 = new Level();
        level3.id = "level3";
        level3.name = "Tombs of the Cruel Wolf Level 2";
        level3.hasTeleport = true;
        level3.levelData = new LevelData();
        levels.Add(level3);

        Level level4 = new Level();
        level4.id = "level4";
        level4.name = "The Nether Chambers";
        level4.hasTeleport = false;
        level4.levelData = new LevelData();
        levels.Add(level4);

        Level level5 = new Level();
        level5.id = "level5";
        level5.name = "The Voiceless Dungeon";
        level5.hasTeleport = true;
        level5.levelData = new LevelData();
        levels.Add(level5);
        
        Level challengeLevel = new Level();
        challengeLevel.id = "level_challenge";
        challengeLevel.name = "The Wild Lair";
        challengeLevel.hasTeleport = true;
        challengeLevel.levelData = new LevelData();
        levels.Add(challengeLevel);

        Level donationsLevel = new Level();
        donationsLevel.id = "level_donations";
        donationsLevel.name = "The Chamber Of Heroes";
        donationsLevel.hasTeleport = false;
        donationsLevel.levelData = new LevelData();
        levels.Add(donationsLevel);
        
        Level level6 = new Level();
        level6.id = "level6";
        level6.name = "The Enchanted Labyrinth";
        level6.hasTeleport = true;
        level6.levelData = new LevelData();
        levels.Add(level6);

        Level level7 = new Level();
        level7.id = "level7";
        level7.name = "The Buried Quarters";
        level7.hasTeleport = false;
        level7.levelData = new LevelData();
        levels.Add(level7);

        Level level8 = new Level();
        level8.id = "level8";
        level8.name = "The Cold Pits";
        level8.hasTeleport = false;
        level8.levelData = new LevelData();
        levels.Add(level8);

        Level level9 = new Level();
        level9.id = "level9";
        level9.name = "Forsaken Tunnels";
        level9.hasTeleport = true;
        level9.levelData = new LevelData();
        levels.Add(level9);

        Level level10 = new Level();
        level10.id = "level10";
        level10.name = "Haunt of the Furious Golem";
        level10.hasTeleport = false;
        level10.levelData = new LevelData();
        levels.Add(level10);
        
        Level level11 = new Level();
        level11.id = "level11";
        level11.name = "The Cursed Labyrinth";
        level11.hasTeleport = true;
        level11.levelData = new LevelData();
        levels.Add(level11);

        Level level12 = new Level();
        // The id here is level12Boss, not level12; lookups and the matching scene name must use
        // this exact string.
        level12.id = "level12Boss";
        level12.name = "The Savage Point";
        level12.hasTeleport = false;
        level12.levelData = new LevelData();
        levels.Add(level12);

        Level dailyDungeon1Level = new Level();
        dailyDungeon1Level.id = "daily_dungeon_1";
        dailyDungeon1Level.name = "The Grim Dungeon";
        dailyDungeon1Level.hasTeleport = false;
        dailyDungeon1Level.levelData = new LevelData();
        levels.Add(dailyDungeon1Level);

        Level dailyDungeon2Level = new Level();
        dailyDungeon2Level.id = "daily_dungeon_2";
        dailyDungeon2Level.name = "The Restless Tunnels";
        dailyDungeon2Level.hasTeleport = false;
        dailyDungeon2Level.levelData = new LevelData();
        levels.Add(dailyDungeon2Level);

        Level levelDevLevel = new Level();
        levelDevLevel.id = "levelDev";
        levelDevLevel.name = "DEV TEST";
        levelDevLevel.hasTeleport = true;
        levelDevLevel.levelData = new LevelData();
        levels.Add(levelDevLevel);

        // hasTeleport is set after levelData here, which makes no difference to the result.
        Level levelCombatTest = new Level();
        levelCombatTest.id = "levelCombatTest";
        levelCombatTest.name = "levelCombatTest";
        levelCombatTest.levelData = new LevelData();
        levelCombatTest.hasTeleport = true;
        levels.Add(levelCombatTest);

        // Runs after every level is added, because it only replaces data for levels already in the
        // list.
        AddLevelData();
    }

    /// <summary>
    /// Replaces a level's fresh data with the save file's LevelData for the same id. Afterwards the
    /// level and the save file share one object, so progress recorded on the level is seen through
    /// the save file too. Save entries with no matching level are ignored. A null save file, or a
    /// null levelData map, leaves every level with its empty data.
    /// </summary>
    public void AddLevelData()
    {
        if (currentSaveFile == null)
        {
            return;
        }
        for (int i = 0; i < levels.Count; i++)
        {
            if (currentSaveFile.levelData != null && currentSaveFile.levelData.ContainsKey(levels[i].id))
            {
                levels[i].levelData = currentSaveFile.levelData[levels[i].id];
            }
        }
    }
    /// <summary>
    /// Returns the live list, so a caller that changes it changes the catalogue itself.
    /// </summary>
    public List<Level> GetAllLevel()
    {
        return levels;
    }
    /// <summary>
    /// Filters on the hasTeleport flag only, not on isTeleportUnlocked, and returns a new list in
    /// catalogue order.
    /// </summary>
    public List<Level> GetAllTeleportableLevel()
    {
        return levels.FindAll(item => item.hasTeleport == true);
    }
    /// <summary>
    /// List.Find returns the first level with this id, or null when none has it.
    /// </summary>
    public Level GetLevelById(string levelId)
    {
        return levels.Find(item => item.id == levelId);
    }
    /// <summary>
    /// Returns null whenever the active scene's name matches no level id.
    /// </summary>
    public Level GetCurrentLevel()
    {
        return GetLevelById(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
    public int GetNumberOfLevels()
    {
        return levels.Count;
    }
}
