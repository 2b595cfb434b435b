/*
 * Writes and reads the game state for the selected profile, plus the permanent data shared by all
 * profiles. Save gathers the live scene and manager state into a SaveFile and writes it as
 * BinaryFormatter .gd files and as JSON .data files, each JSON file with a SHA-256 hash file
 * beside it, and it rotates hourly backups for all four. Game files live in the profile folder
 * from GetFullSavePath, which re-reads saveProfile.data on every call, while permanent files sit
 * directly in Application.persistentDataPath. Load and NewGame hand off across a scene load: they
 * subscribe a one-shot sceneLoaded handler before calling LoadScene, and the handler removes
 * itself when it runs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;

public static class SaveManager
{
	/// <summary>
	/// Set by Load just before the scene change, so that SceneLoaded can pass it to GameManager
	/// once the new scene exists.
	/// </summary>
	public static SaveFile loadedSave;

	/// <summary>
	/// Starts from the existing binary save when there is one, so levelData entries for other
	/// scenes survive and only the active scene's entry is rebuilt. Returns the SaveFile that was
	/// written. With resetChallengeLevel, the doors, enemy locations and killed enemies stored for
	/// level_challenge are emptied before writing.
	/// </summary>
	public static SaveFile Save(GameManager gameManager, bool resetChallengeLevel = false)
	{
		SaveFile saveFile;
		if(IsSaveExists())
		{
			saveFile = GetCurrentSaveFile();
		}
		else
		{
			saveFile = new SaveFile();
		}

		// The scene name is both where Load will return and the key of this scene's levelData
		// entry.
		saveFile.currentLevelName = SceneManager.GetActiveScene().name;
		saveFile.foundDiaryEntries = gameManager.foundDiaryEntries;
		saveFile.foundNotes = gameManager.foundNotes;
		saveFile.pickedUpNotes = gameManager.pickedUpNotes;
		saveFile.foundMaps = gameManager.foundMaps;
		saveFile.pickedUpMaps = gameManager.pickedUpMaps;
		saveFile.foundArtifacts = gameManager.artifactManager.foundArtifacts;
		saveFile.npcDataBlacksmith = gameManager.npcBlacksmith.npcData;
		saveFile.npcGuardAtLevel3 = gameManager.npcGuardAtLevel3.npcData;
		saveFile.npcGuardAtLevel1 = gameManager.npcGuardAtLevel1.npcData;
		saveFile.npcGuardAtLevel9 = gameManager.npcGuardAtLevel9.npcData;
		saveFile.luckyChestVendor = gameManager.luckyChestVendor.npcData;

		// Save level data, but leave out daily dungeon scenes
		if (!gameManager.dailyDungeonManager.IsDailyDungeonScene(SceneManager.GetActiveScene().name))
		{
			// Each scene object's data is keyed by its GameObject name, so names must be unique
			// per kind within the scene, because Dictionary.Add throws on a repeat. Only door
			// failures are caught and logged; for any other kind, a repeated name or missing
			// component ends Save with an exception before any file is written.
			LevelData levelData = new LevelData();
			levelData.isTeleportUnlocked = gameManager.levelManager.GetCurrentLevel().isTeleportUnlocked();
			SecretDoor[] secretDoors = UnityEngine.Object.FindObjectsOfType(typeof(SecretDoor)) as SecretDoor[];
			foreach (SecretDoor secretDoor in secretDoors)
			{
				levelData.secretDoors.Add(secretDoor.name, secretDoor.GetComponent<SecretDoor>().secretDoorData);
			}
			levelData.pickedUpItemsOnFloor = gameManager.GetPickedUpItemsAtCurrentLevel();
			GameObject[] doors = GameObject.FindGameObjectsWithTag("door");
			foreach (GameObject door in doors)
			{
				try
				{
					levelData.doors.Add(door.name, door.GetComponent<Door>().doorData);
				}
				catch (Exception ex)
				{
					Debug.LogError("Error in SaveFile() doors: " + ex.Message + " " + door.name);
				}
			}
			GameObject[] breakableWoodWalls = GameObject.FindGameObjectsWithTag("BreakableWoodWall");
			foreach (GameObject breakableWoodWall in breakableWoodWalls)
			{
				levelData.breakableWoodWalls.Add(breakableWoodWall.name, breakableWoodWall.GetComponent<BreakableWoodWall>().breakableWoodWallData);
			}
			GameObject[] doorLevers = GameObject.FindGameObjectsWithTag("doorLever");
			foreach (GameObject doorLever in doorLevers)
			{
				levelData.doorLevers.Add(doorLever.name, doorLever.GetComponent<DoorLever>().doorLeverData);
			}
			TrapLever[] trapLevers = UnityEngine.Object.FindObjectsOfType(typeof(TrapLever)) as TrapLever[];
			foreach (TrapLever trapLever in trapLevers)
			{
				levelData.trapLevers.Add(trapLever.gameObject.name, trapLever.GetComponent<TrapLever>().trapLeverData);
			}
			GameObject[] breakables = GameObject.FindGameObjectsWithTag("breakable");
			foreach (GameObject breakable in breakables)
			{
				levelData.breakables.Add(breakable.name, breakable.GetComponent<Breakable>().breakableData);
			}
			GameObject[] wells = GameObject.FindGameObjectsWithTag("well");
			foreach (GameObject well in wells)
			{
				levelData.wells.Add(well.name, well.GetComponent<Well>().wellData);
			}
			SkullGemLock[] skullGemLocks = UnityEngine.Object.FindObjectsOfType(typeof(SkullGemLock)) as SkullGemLock[];
			foreach (SkullGemLock skullGemLock in skullGemLocks)
			{
				levelData.skullGemLocks.Add(skullGemLock.gameObject.name, skullGemLock.skullGemLockData);
			}
			CollectibleIngredient[] collectibleIngredients = UnityEngine.Object.FindObjectsOfType(typeof(CollectibleIngredient)) as CollectibleIngredient[];
			foreach (CollectibleIngredient collectibleIngredient in collectibleIngredients)
			{
				levelData.collectibleIngredients.Add(collectibleIngredient.gameObject.name, collectibleIngredient.collectibleIngredientData);
			}
			PrayingAltar[] prayingAltars = UnityEngine.Object.FindObjectsOfType(typeof(PrayingAltar)) as PrayingAltar[];
			foreach (PrayingAltar prayingAltar in prayingAltars)
			{
				levelData.prayingAltars.Add(prayingAltar.gameObject.name, prayingAltar.prayingAltarData);
			}
			ClickAltar[] clickAltars = UnityEngine.Object.FindObjectsOfType(typeof(ClickAltar)) as ClickAltar[];
			foreach (ClickAltar clickAltar in clickAltars)
			{
				levelData.clickAltars.Add(clickAltar.gameObject.name, clickAltar.clickAltarData);
			}
			SummoningStatue[] summoningStatues = UnityEngine.Object.FindObjectsOfType(typeof(SummoningStatue)) as SummoningStatue[];
			foreach (SummoningStatue summoningStatue in summoningStatues)
			{
				levelData.summoningStatues.Add(summoningStatue.gameObject.name, summoningStatue.summoningStatueData);
			}
			SkillStand[] skillStands = UnityEngine.Object.FindObjectsOfType(typeof(SkillStand)) as SkillStand[];
			foreach (SkillStand skillStand in skillStands)
			{
				levelData.skillStands.Add(skillStand.name, skillStand.skillStandData);
			}

			// Only direct children of the object named Enemies are examined. Dead enemies are
			// recorded by name, and living ones store their world position under keys x, y and z;
			// the indexer assignment means a repeated name overwrites rather than throws.
			if (GameObject.Find("Enemies"))
			{
				foreach (Transform child in GameObject.Find("Enemies").transform)
				{
					if (child.tag == "enemy")
					{
						if (child.GetComponent<BaseEnemy>().isDead)
						{
							levelData.killedEnemies.Add(child.name);
						}
						else
						{
							Dictionary<string, float> enemyTransform = new Dictionary<string, float>
							{
								{ "x", child.transform.position.x },
								{ "y", child.transform.position.y },
								{ "z", child.transform.position.z }
							};
							levelData.enemyLocations[child.name] = enemyTransform;
						}
					}
				}
			}
			// Only opened chests are listed, so a chest absent from the list is treated as closed.
			Chest[] chests = UnityEngine.Object.FindObjectsOfType(typeof(Chest)) as Chest[];
			foreach (Chest chest in chests)
			{
				if (chest.isOpened)
				{
					levelData.openedChests.Add(chest.gameObject.name);
				}
			}

			saveFile.levelData[SceneManager.GetActiveScene().name] = levelData;
		}

		// Must re-initialize level_challenge for certain things to work (saving of colliders in the scene, must do it only for the challenge0 know though)
		if (resetChallengeLevel && saveFile.levelData.ContainsKey("level_challenge"))
		{
			// Replaces the three collections with empty ones rather than removing the entry, so
			// the rest of level_challenge's data is kept.
			saveFile.levelData["level_challenge"].doors = new Dictionary<string, Door.DoorData>();
			saveFile.levelData["level_challenge"].enemyLocations = new Dictionary<string, Dictionary<string, float>>();
			saveFile.levelData["level_challenge"].killedEnemies = new List<string>();
		}

		saveFile.inventory = gameManager.inventoryManager.inventory;
		saveFile.storageInventory = StorageChestManager.instance.storage;
		saveFile.playerFacing = gameManager.playerPrefab.GetComponent<GridMovement>().GetFacing();
		saveFile.playerPositionX = gameManager.playerPrefab.transform.position.x;
		saveFile.playerPositionY = gameManager.playerPrefab.transform.position.y;
		saveFile.playerPositionZ = gameManager.playerPrefab.transform.position.z;
		saveFile.playerRotationX = gameManager.playerPrefab.transform.eulerAngles.x;
		saveFile.playerRotationY = gameManager.playerPrefab.transform.eulerAngles.y;
		saveFile.playerRotationZ = gameManager.playerPrefab.transform.eulerAngles.z;
		saveFile.leftPlayerStat = gameManager.leftPlayerManager.stat;
		saveFile.rightPlayerStat = gameManager.rightPlayerManager.stat;
		saveFile.itemsLeftPlayer = gameManager.characterSheetManager.itemsLeftPlayer;
		saveFile.itemsRightPlayer = gameManager.characterSheetManager.itemsRightPlayer;
		saveFile.foundSkills = gameManager.skillManager.foundSkills;
		// The save may have come from disk with old entries, and Add would throw on an existing
		// slot key, so all four maps are cleared first.
		saveFile.leftPlayerSkillPositions.Clear();
		saveFile.leftPlayerSkillCooldowns.Clear();
		saveFile.rightPlayerSkillPositions.Clear();
		saveFile.rightPlayerSkillCooldowns.Clear();
		// Slots run 1 to 8, so both slot collections must accept those indices. Each occupied slot
		// stores its skill id and the remaining cooldown of the button named like
		// AttackButtonSlot3Left for slot 3 on the left. If that object is not found,
		// GameObject.Find returns null and the GetComponent call throws.
		for (int i = 1; i <= 8; i++)
		{
			if (gameManager.leftPlayerSkillSlots[i] != null)
			{
				saveFile.leftPlayerSkillPositions.Add(i, gameManager.leftPlayerSkillSlots[i].id);
				saveFile.leftPlayerSkillCooldowns.Add(i, GameObject.Find("AttackButtonSlot" + i + "Left").GetComponent<AttackButton>().remainingCooldown);
			}
			if (gameManager.rightPlayerSkillSlots[i] != null)
			{
				saveFile.rightPlayerSkillPositions.Add(i, gameManager.rightPlayerSkillSlots[i].id);
				saveFile.rightPlayerSkillCooldowns.Add(i, GameObject.Find("AttackButtonSlot" + i + "Right").GetComponent<AttackButton>().remainingCooldown);
			}
		}

		saveFile.sideQuests = GameManager.instance.sideQuestManager.sideQuests;
		saveFile.blacksmithInventoryLastState = GameManager.instance.blacksmithInventoryLastState;
		saveFile.foundRecipes = MagicForgeManager.instance.foundRecipes;
		saveFile.pickedUpRecipes = MagicForgeManager.instance.pickedUpRecipes;
		saveFile.dailyDungeons = GameManager.instance.dailyDungeonManager.dailyDungeons;
		saveFile.activeStatusEffectsLeftPlayer = GameManager.instance.leftPlayerManager.activeStatusEffects;
		saveFile.activeStatusEffectsRightPlayer = GameManager.instance.rightPlayerManager.activeStatusEffects;
		saveFile.isStorageChestAdditionalSpaceQuest1Completed = GameManager.instance.isStorageChestAdditionalSpaceQuest1Completed;

		// The primary binary save goes to the profile folder, and File.Create overwrites any
		// existing file in place.
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		using (FileStream file = File.Create(GetFullSavePath() + "/savedGames.gd"))
		{
			binaryFormatter.Serialize(file, saveFile);
		}

		// Update current selected profile's datetime to now, since we're saving it
		UpdateSelectedProfileData();

		// Create a backup file on a regular basis (not creating an every save, since that could slow things)
		if (File.Exists(GetFullSavePath() + "/savedGamesBackup1.gd"))
		{
			// Backup1 is refreshed only once it is more than an hour old, and its previous
			// contents are first copied over Backup2. Example: with Backup1 written at 10:00, a
			// save at 10:30 leaves both backups alone, while a save at 11:05 moves the 10:00 state
			// into Backup2 and writes the 11:05 state to Backup1. If Backup1 does not exist yet,
			// it is written at once.
			if (File.GetLastWriteTime(GetFullSavePath() + "/savedGamesBackup1.gd").AddHours(1) < DateTime.Now)
			{
				File.Copy(GetFullSavePath() + "/savedGamesBackup1.gd", GetFullSavePath() + "/savedGamesBackup2.gd", true);
				WriteDataToFile(GetFullSavePath() + "/savedGamesBackup1.gd", saveFile);
			}
		}
		else
		{
			WriteDataToFile(GetFullSavePath() + "/savedGamesBackup1.gd", saveFile);
		}

		// Permanent data is built fresh on each save from the live managers rather than loaded
		// from disk. It is written outside the profile folder and is therefore shared by all
		// profiles.
		SaveFilePermanent saveFilePermanent = new SaveFilePermanent();
		saveFilePermanent.gemAmount = GameManager.instance.GetCurrentGemAmount();
		saveFilePermanent.usedRedeemCodes = IAPManager.instance.usedRedeemCodes;
		saveFilePermanent.numberOfSlots = GameManager.instance.inventoryManager.inventory.numberOfSlots;
		saveFilePermanent.numberOfSlotsForStorage = StorageChestManager.instance.storage.numberOfSlots;
		saveFilePermanent.iapElements = GameManager.instance.iapElementManager.elements;

		BinaryFormatter binaryFormatterPermanent = new BinaryFormatter();
		using (FileStream filePermanent = File.Create(Application.persistentDataPath + "/savedGamesPer.gd"))
		{
			binaryFormatterPermanent.Serialize(filePermanent, saveFilePermanent);
		}

		// Create a backup file on a regular basis (not creating an every save, since that could slow things)
		if (File.Exists(Application.persistentDataPath + "/savedGamesPerBackup1.gd"))
		{
			// Uses the same one-hour rotation as the profile backups, applied to the permanent
			// file.
			if (File.GetLastWriteTime(Application.persistentDataPath + "/savedGamesPerBackup1.gd").AddHours(1) < DateTime.Now)
			{
				File.Copy(Application.persistentDataPath + "/savedGamesPerBackup1.gd", Application.persistentDataPath + "/savedGamesPerBackup2.gd", true);
				WriteDataToFile(Application.persistentDataPath + "/savedGamesPerBackup1.gd", saveFilePermanent);
			}
		}
		else
		{
			WriteDataToFile(Application.persistentDataPath + "/savedGamesPerBackup1.gd", saveFilePermanent);
		}

		// Confirms the save in the chat log after both binary files and their backups are written,
		// but before the JSON files.
		gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Game saved.", true, 0, true, false, null, null));

		// New json format of save files
		WriteJsonDataToFile(GetFullSavePath(), "savedGameV2", saveFile);
		// The JSON copies go to the same two locations as the binary files, each with a matching
		// hash file.
		WriteJsonDataToFile(Application.persistentDataPath, "savedGamePerV2", saveFilePermanent);

		// The JSON backups rotate on the same hourly rule, checked against the write time of the
		// backup .data file.
		if (File.Exists(GetFullSavePath() + "/savedGameV2Backup1.data"))
		{
			if (File.GetLastWriteTime(GetFullSavePath() + "/savedGameV2Backup1.data").AddHours(1) < DateTime.Now)
			{
				File.Copy(GetFullSavePath() + "/savedGameV2Backup1.data", GetFullSavePath() + "/savedGameV2Backup2.data", true);
				WriteJsonDataToFile(GetFullSavePath(), "savedGameV2Backup1", saveFile);
			}
		}
		else
		{
			WriteJsonDataToFile(GetFullSavePath(), "savedGameV2Backup1", saveFile);
		}

		if (File.Exists(Application.persistentDataPath + "/savedGamePerV2Backup1.data"))
		{
			if (File.GetLastWriteTime(Application.persistentDataPath + "/savedGamePerV2Backup1.data").AddHours(1) < DateTime.Now)
			{
				File.Copy(Application.persistentDataPath + "/savedGamePerV2Backup1.data", Application.persistentDataPath + "/savedGamePerV2Backup2.data", true);
				WriteJsonDataToFile(Application.persistentDataPath, "savedGamePerV2Backup1", saveFilePermanent);
			}
		}
		else
		{
			WriteJsonDataToFile(Application.persistentDataPath, "savedGamePerV2Backup1", saveFilePermanent);
		}

		return saveFile;
	}

	/// <summary>
	/// Serializes any object with BinaryFormatter to the given path, replacing an existing file; it
	/// is used for the binary backups.
	/// </summary>
	static void WriteDataToFile(string fullPathWithFilename, object data)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		using (FileStream file = File.Create(fullPathWithFilename))
		{
			binaryFormatter.Serialize(file, data);
		}
	}

	/// <summary>
	/// Writes two files: the filename plus Hash.data, holding the hex SHA-256 of the JSON, then the
	/// filename plus .data, holding the JSON itself. The hash is taken over the UTF-8 bytes of the
	/// same string that is written.
	/// </summary>
	static void WriteJsonDataToFile(string path, string filename, object data)
	{
		var json = JsonConvert.SerializeObject(data);
		File.WriteAllText(Path.Combine(path, filename + "Hash.data"), GetHash(json));
		File.WriteAllText(Path.Combine(path, filename + ".data"), json);
	}

	/// <summary>
	/// Returns the SHA-256 digest of the UTF-8 bytes as lowercase hex, two digits per byte via
	/// {0:x2}. The result is therefore always 64 characters; for example, a byte of 10 becomes 0a.
	/// </summary>
	static string GetHash(string _fromString)
	{
		SHA256Managed hash = new SHA256Managed();
		string hashString = string.Empty;
		byte[] hashValue = hash.ComputeHash(Encoding.UTF8.GetBytes(_fromString), 0, Encoding.UTF8.GetByteCount(_fromString));
		foreach (byte x in hashValue)
		{
			hashString += String.Format("{0:x2}", x);
		}
		return hashString;
	}

	/// <summary>
	/// Checks only the binary game file in the selected profile's folder; the JSON files are not
	/// consulted.
	/// </summary>
	public static bool IsSaveExists()
	{
		return File.Exists(GetFullSavePath() + "/savedGames.gd");
	}

	/// <summary>
	/// Removes only the primary binary file; its backups, the JSON files and the permanent data
	/// stay on disk.
	/// </summary>
	public static void DeleteSaveFile()
	{
		if (File.Exists(GetFullSavePath() + "/savedGames.gd"))
		{
			File.Delete(GetFullSavePath() + "/savedGames.gd");
		}
	}

	/// <summary>
	/// Returns null when the profile has no binary save, so callers must check IsSaveExists first
	/// or handle null.
	/// </summary>
	public static SaveFile GetCurrentSaveFile()
	{
		SaveFile save = new SaveFile();
		if (File.Exists(GetFullSavePath() + "/savedGames.gd"))
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			using (FileStream file = File.Open(GetFullSavePath() + "/savedGames.gd", FileMode.Open))
			{
				file.Position = 0;
				save = (SaveFile)binaryFormatter.Deserialize(file);
			}
			return save;
		}
		return null;
	}

	/// <summary>
	/// Starts a fresh game in the selected profile. It writes a SaveFile holding only the two
	/// stats, makes sure permanent data exists, then loads level1 and finishes setup in
	/// Level1LoadedAfterNewGame. The handler is subscribed before LoadScene so that it receives the
	/// sceneLoaded event.
	/// </summary>
	public static void NewGame(Stat leftPlayerStat, Stat rightPlayerStat)
	{
		SaveFile save = new SaveFile();
		save.leftPlayerStat = leftPlayerStat;
		save.rightPlayerStat = rightPlayerStat;

		BinaryFormatter binaryFormatter = new BinaryFormatter();

		// Profiles 2 and 3 live in subfolders that may not exist yet; CreateDirectory does nothing
		// if the folder is already there.
		System.IO.Directory.CreateDirectory(GetFullSavePath());

		using (FileStream file = File.Create(GetFullSavePath() + "/savedGames.gd"))
		{
			binaryFormatter.Serialize(file, save);
		}
		CreatePermanentDataSaveIfNotExists();

		// write new save files in the new json format
		WriteJsonDataToFile(GetFullSavePath(), "savedGameV2", save);

		SceneManager.sceneLoaded += Level1LoadedAfterNewGame;
		SceneManager.LoadScene("level1");
	}

	/// <summary>
	/// Creating the file first means File.Open always finds it. On first run the result is a
	/// default SaveFilePermanent with 25 inventory and 15 storage slots.
	/// </summary>
	public static SaveFilePermanent GetCurrentPermanentSaveFile()
	{
		CreatePermanentDataSaveIfNotExists();
		SaveFilePermanent saveFilePermanent = new SaveFilePermanent();
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		using (FileStream file = File.Open(Application.persistentDataPath + "/savedGamesPer.gd", FileMode.Open))
		{
			saveFilePermanent = (SaveFilePermanent)binaryFormatter.Deserialize(file);
		}
		return saveFilePermanent;
	}

	/// <summary>
	/// The binary and JSON permanent files are created together, but only when the binary one is
	/// missing; an existing file is left untouched.
	/// </summary>
	static void CreatePermanentDataSaveIfNotExists()
	{
		if (!File.Exists(Application.persistentDataPath + "/savedGamesPer.gd"))
		{
			// Create a basic save
			SaveFilePermanent saveFilePermanent = new SaveFilePermanent();

			BinaryFormatter binaryFormatterPermanent = new BinaryFormatter();
			using (FileStream filePermanent = File.Create(Application.persistentDataPath + "/savedGamesPer.gd"))
			{
				binaryFormatterPermanent.Serialize(filePermanent, saveFilePermanent);
			}
			// also create it in the new json data format
			WriteJsonDataToFile(Application.persistentDataPath, "savedGamePerV2", saveFilePermanent);
		}
	}

	/// <summary>
	/// Reads the binary save into loadedSave, then loads a scene and lets SceneLoaded apply it.
	/// With forceCurrentLevel, the active scene is reloaded whatever the save says. Otherwise the
	/// saved level is used, falling back to level1 when none is recorded, which also happens when
	/// no file exists because a new SaveFile has a null level name.
	/// </summary>
	public static void Load(bool forceCurrentLevel = false)
	{
		SaveFile save = new SaveFile();
		if (File.Exists(GetFullSavePath() + "/savedGames.gd"))
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			using (FileStream file = File.Open(GetFullSavePath() + "/savedGames.gd", FileMode.Open))
			{
				save = (SaveFile)binaryFormatter.Deserialize(file);
			}
		}

		loadedSave = save;

		SceneManager.sceneLoaded += SceneLoaded;
		if (forceCurrentLevel)
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
		else if (string.IsNullOrEmpty(save.currentLevelName))
		{
			SceneManager.LoadScene("level1");
		}
		else
		{
			SceneManager.LoadScene(save.currentLevelName);
		}
	}

	/// <summary>
	/// Unsubscribes first so that later scene loads don't reapply the same save. Expects a
	/// GameObject named GameManager with a GameManager component in the new scene.
	/// </summary>
	public static void SceneLoaded(Scene newScene, LoadSceneMode mode)
	{
		SceneManager.sceneLoaded -= SceneLoaded;

		GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		gameManager.LoadLevelDatasAfterMainMenu(loadedSave);
	}

	/// <summary>
	/// This load is only happens after you start a new game, so you can safely load a level from the save file
	/// </summary>
	/// <param name="newScene">New scene.</param>
	/// <param name="mode">Mode.</param>
	public static void Level1LoadedAfterNewGame(Scene newScene, LoadSceneMode mode)
	{
		// Runs once after NewGame's level1 load: it removes itself, then reads back the save
		// NewGame just wrote together with the permanent file.
		SceneManager.sceneLoaded -= Level1LoadedAfterNewGame;

		GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		SaveFile save = GetCurrentSaveFile();
		SaveFilePermanent saveFilePermanent = GetCurrentPermanentSaveFile();

		// set permanent data
		gameManager.gemAmount = saveFilePermanent.gemAmount;
		// Slot counts are set before BuildSlots, so the storage chest is built with the stored
		// size.
		gameManager.inventoryManager.inventory.numberOfSlots = saveFilePermanent.numberOfSlots;
		StorageChestManager.instance.storage.numberOfSlots = saveFilePermanent.numberOfSlotsForStorage;
		StorageChestManager.instance.BuildSlots();
		IAPManager.instance.usedRedeemCodes = saveFilePermanent.usedRedeemCodes;
		GameManager.instance.iapElementManager.UpdateFromSave(saveFilePermanent.iapElements);

		// These are the stat objects deserialized from the new save, so the god mode changes and
		// default setup below act on them.
		gameManager.leftPlayerManager.stat = save.leftPlayerStat;
		gameManager.rightPlayerManager.stat = save.rightPlayerStat;

		gameManager.SetupNewGameInventory();

		// In god mode, skills 1 to 30 are each marked found and learned by both players, with
		// unusedAbilityPoints reset to 16 before every LearnAbility call. Afterward both players
		// are set to level 12 with 45000 xp.
		if (gameManager.IsGodModeActive())
		{
			for (int i = 1; i <= 30; i++)
			{
				gameManager.skillManager.AddSkillToFound(i);
				gameManager.leftPlayerManager.stat.unusedAbilityPoints = 16;
				gameManager.rightPlayerManager.stat.unusedAbilityPoints = 16;
				gameManager.leftPlayerManager.LearnAbility(i);
				gameManager.rightPlayerManager.LearnAbility(i);
			}
			gameManager.leftPlayerManager.stat.xp = 45000;
			gameManager.leftPlayerManager.stat.level = 12;
			gameManager.rightPlayerManager.stat.xp = 45000;
			gameManager.rightPlayerManager.stat.level = 12;
		}

		gameManager.characterSheetManager.UpdatePlayerNames();

		// Base values are set up first, and only then are the equipped item modifiers applied to
		// each player's stat.
		gameManager.leftPlayerManager.stat.SetupDefaultValues();
		gameManager.rightPlayerManager.stat.SetupDefaultValues();

		gameManager.leftPlayerManager.stat.ApplyItemModifiers(gameManager.characterSheetManager.itemsLeftPlayer);
		gameManager.rightPlayerManager.stat.ApplyItemModifiers(gameManager.characterSheetManager.itemsRightPlayer);

		gameManager.leftPlayerManager.UpdateHealthBar();
		gameManager.rightPlayerManager.UpdateHealthBar();
		gameManager.leftPlayerManager.UpdateManaBar();
		gameManager.rightPlayerManager.UpdateManaBar();
		gameManager.UpdateAvatars();
		gameManager.ShowLevelTitle();

		GameManager.instance.SetCrashlyticsValues();

		// Ends with a full Save, which writes the new game's inventory, position and level data,
		// creates the backups and stamps the profile's last-played time.
		Save(GameManager.instance);
	}

	/// <summary>
	/// Profile 1 uses the root of the persistent data path, and profiles 2 and 3 use subfolders;
	/// any other number falls back to the root. For profile 2, GetFullSavePath yields the
	/// persistent path followed by /profile_2.
	/// </summary>
	public static string GetProfilePath(int _profileNumber)
	{
		if(_profileNumber == 1)
		{
			return string.Empty;
		}
		if (_profileNumber == 2)
		{
			return "/profile_2";
		}
		if (_profileNumber == 3)
		{
			return "/profile_3";
		}
		return string.Empty;
	}

	/// <summary>
	/// Without saveProfile.data, a default object is returned with profile 1 existing and selected;
	/// nothing is written until SetSaveProfiles is called.
	/// </summary>
	public static SaveFileProfiles GetSaveProfiles()
	{
		if (File.Exists(Application.persistentDataPath + "/saveProfile.data"))
		{
			string fullFile = Path.Combine(Application.persistentDataPath, "saveProfile.data");
			return JsonConvert.DeserializeObject<SaveFileProfiles>(File.ReadAllText(fullFile));
		}

		return new SaveFileProfiles();
	}

	/// <summary>
	/// Updates the selected profile's last played overview data, when the game was last played.
	/// </summary>
	public static void UpdateSelectedProfileData()
	{
		// Read, update, write: the profile file is loaded from disk, the selected profile is
		// stamped with the current time and marked as existing, and the whole object is written
		// back.
		SaveFileProfiles saveProfiles = GetSaveProfiles();
		saveProfiles.UpdateSelectedProfileData();
		SetSaveProfiles(saveProfiles);
	}

	/// <summary>
	/// Overwrites saveProfile.data with the full object as JSON, with no hash file beside it.
	/// </summary>
	public static void SetSaveProfiles(SaveFileProfiles _saveFileProfiles)
	{
		var json = JsonConvert.SerializeObject(_saveFileProfiles);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "saveProfile.data"), json);
	}

	/// <summary>
	/// Reads saveProfile.data on each call, so a change to selectedProfileNumber stored through
	/// SetSaveProfiles redirects all later game saves and loads at once.
	/// </summary>
	public static string GetFullSavePath()
	{
		SaveFileProfiles saveProfiles = GetSaveProfiles();

		string profilePath = GetProfilePath(saveProfiles.selectedProfileNumber);

		return Application.persistentDataPath + profilePath;
	}
}
