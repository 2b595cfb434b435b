/*
 * Holds one profile's game progress as a single serializable object graph. SaveManager.Save writes
 * it both with BinaryFormatter and as JSON, and the binary file is what gets read back on load.
 * Because the whole graph is serialized, every referenced type must also be serializable in both
 * formats.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveFile
{
	public int fileVersion = 1;
	public ItemManager itemManager;
	public Inventory inventory;
	public Inventory storageInventory;
	public Stat leftPlayerStat;
	public Stat rightPlayerStat;
	public List<int> foundSkills = new List<int>();
	/// <summary>
	/// Keyed by action bar slot number, 1 to 8, mapping to the id of the skill placed there; empty
	/// slots have no entry.
	/// </summary>
	public Dictionary<int, int> leftPlayerSkillPositions = new Dictionary<int, int>();
	public Dictionary<int, int> rightPlayerSkillPositions = new Dictionary<int, int>();
	/// <summary>
	/// Uses the same slot keys as the positions map and holds each button's remaining cooldown at
	/// the moment of saving.
	/// </summary>
	public Dictionary<int, float> leftPlayerSkillCooldowns = new Dictionary<int, float>();
	public Dictionary<int, float> rightPlayerSkillCooldowns = new Dictionary<int, float>();
	public int gemAmount;
	public Dictionary<CharacterSheetManager.SlotId, Item> itemsLeftPlayer = new Dictionary<CharacterSheetManager.SlotId, Item>();
	public Dictionary<CharacterSheetManager.SlotId, Item> itemsRightPlayer = new Dictionary<CharacterSheetManager.SlotId, Item>();
	/// <summary>
	/// Keyed by scene name; Save replaces only the active scene's entry and keeps the entries from
	/// the earlier save.
	/// </summary>
	public Dictionary<string, LevelData> levelData = new Dictionary<string, LevelData>();
	public string currentLevelName;
	public List<int> foundDiaryEntries = new List<int>();
	public List<int> foundNotes = new List<int>();
	public List<int> pickedUpNotes = new List<int>();
	public List<string> foundMaps = new List<string>();
	public List<string> pickedUpMaps = new List<string>();
	public List<int> foundArtifacts = new List<int>();
	public int playerFacing;
	public float playerPositionX;
	public float playerPositionY;
	public float playerPositionZ;
	/// <summary>
	/// Euler angles in degrees, as read from the player transform.
	/// </summary>
	public float playerRotationX;
	public float playerRotationY;
	public float playerRotationZ;
	public List<SideQuest> sideQuests = new List<SideQuest>();
	public BaseNpc.NpcData npcDataBlacksmith;
	public BaseNpc.NpcData npcGuardAtLevel3;
	public BaseNpc.NpcData npcGuardAtLevel1;
	public BaseNpc.NpcData npcGuardAtLevel9;
	public BaseNpc.NpcData luckyChestVendor;
	public Inventory balcksmithInventory;
	public int blacksmithInventoryLastState;
	public List<int> foundRecipes = new List<int>();
	public List<int> pickedUpRecipes = new List<int>();
	public List<DailyDungeon> dailyDungeons = new List<DailyDungeon>();
	public List<BaseStatusEffect> activeStatusEffectsLeftPlayer = new List<BaseStatusEffect>();
	public List<BaseStatusEffect> activeStatusEffectsRightPlayer = new List<BaseStatusEffect>();
	public bool isStorageChestAdditionalSpaceQuest1Completed;
}
