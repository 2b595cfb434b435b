/*
 * Describes a level and the saved progress record for it. Level pairs an id, display name and
 * teleport flag with a LevelData. LevelData lists the ids of chests, enemies, floor items and
 * notes already dealt with, and maps each interactive object's id to that object's own state
 * class.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level
{
    public string id;
    public string name;
    public bool hasTeleport;

    public LevelData levelData;

    /// <summary>
    /// level1 counts as unlocked whatever its data says. Any other level reads the saved flag, and
    /// a level with no LevelData attached is treated as locked.
    /// </summary>
    public bool isTeleportUnlocked()
    {
        if (id == "level1")
        {
            return true;
        }
        return levelData != null ? levelData.isTeleportUnlocked : false;
    }
}
/// <summary>
/// Marked serializable so the whole record can be stored as part of a save.
/// </summary>
[System.Serializable]
public class LevelData
{
    /// <summary>
    /// Defaults to locked; Level.isTeleportUnlocked overrides this for level1 only.
    /// </summary>
    public bool isTeleportUnlocked = false;
    public List<string> openedChests = new List<string>();
    public List<string> killedEnemies = new List<string>();
    public List<string> pickedUpItemsOnFloor = new List<string>();
    public List<string> foundNotes = new List<string>();
    public Dictionary<string, Door.DoorData> doors = new Dictionary<string, Door.DoorData>();
    public Dictionary<string, SkullGemLock.SkullGemLockData> skullGemLocks = new Dictionary<string, SkullGemLock.SkullGemLockData>();
    public Dictionary<string, SecretDoor.SecretDoorData> secretDoors = new Dictionary<string, SecretDoor.SecretDoorData>();
    public Dictionary<string, DoorLever.DoorLeverData> doorLevers = new Dictionary<string, DoorLever.DoorLeverData>();
    public Dictionary<string, Breakable.BreakableData> breakables = new Dictionary<string, Breakable.BreakableData>();
    public Dictionary<string, SkillStand.SkillStandData> skillStands = new Dictionary<string, SkillStand.SkillStandData>();
    /// <summary>
    /// Keyed by string, each entry holding its own map from string to float.
    /// </summary>
    public Dictionary<string, Dictionary<string, float>> enemyLocations = new Dictionary<string, Dictionary<string, float>>();
    public Dictionary<string, Well.WellData> wells = new Dictionary<string, Well.WellData>();
    public Dictionary<string, TrapLever.TrapLeverData> trapLevers = new Dictionary<string, TrapLever.TrapLeverData>();
    public Dictionary<string, BreakableWoodWall.BreakableWoodWallData> breakableWoodWalls = new Dictionary<string, BreakableWoodWall.BreakableWoodWallData>();
    public Dictionary<string, CollectibleIngredient.CollectibleIngredientData> collectibleIngredients = new Dictionary<string, CollectibleIngredient.CollectibleIngredientData>();
    public Dictionary<string, PrayingAltar.PrayingAltarData> prayingAltars = new Dictionary<string, PrayingAltar.PrayingAltarData>();
    public Dictionary<string, ClickAltar.ClickAltarData> clickAltars = new Dictionary<string, ClickAltar.ClickAltarData>();
    public Dictionary<string, SummoningStatue.SummoningStatueData> summoningStatues = new Dictionary<string, SummoningStatue.SummoningStatueData>();
}
