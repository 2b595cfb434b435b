/*
 * Coordinates one game session. It holds the two heroes, the shared UI panels, the skill bars and
 * buffs, NPC shop stock, the combat target lists and the settings kept in PlayerPrefs. Scene
 * changes follow one pattern: set isLevelChangingInProgress, save, subscribe a one-shot
 * sceneLoaded handler, then call LoadScene. The handler unsubscribes itself and reapplies the
 * current save file's per-level state to scene objects, matched by name. It then places the player
 * at a named start point and sets grid facing from the point's yaw, rounded to a quarter turn.
 * Panels are shown by moving them to (0,0) and fading in with DOTween, often with Time.timeScale
 * set to 0 while open. Awake locates UI objects while they are still active, and Start then hides
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.Analytics;
using UnityEngine.U2D;
using System.Linq;
using UnityEngine.EventSystems;
using Firebase;
using Firebase.Crashlytics;
using TMPro;
using I2.Loc;

/// <summary>
/// A persistent singleton: Awake marks it DontDestroyOnLoad, and later scenes that bring their own
/// copy destroy that copy at once.
/// </summary>
public class GameManager : MonoBehaviour {

    public LayerMask enemyLayerMask;
    public LayerMask playerAndWallLayerMask;
    public Text chatWindowText;
    public GameObject chatWindowGo;
    public GameObject playerPrefab;
    /// <summary>
    /// Awake replaces these four references by searching the scene, so Inspector values for them
    /// are not kept.
    /// </summary>
    public GameObject leftPlayer;
    public GameObject rightPlayer;
    public GameObject leftSheetGO;
    public GameObject rightSheetGO;

    /// <summary>
    /// Taken from the LeftPlayer and RightPlayer components on the two hero children of
    /// PlayerPrefab; most hero-specific calls in this class go through these two.
    /// </summary>
    public LeftPlayer leftPlayerManager;
    public RightPlayer rightPlayerManager;

    /// <summary>
    /// Loaded in Awake from Resources; its sprites are split into avatarSpriteArrayMale and
    /// avatarSpriteArrayFemale by whether the sprite name contains "m_".
    /// </summary>
    SpriteAtlas avatarAtlas;
    Sprite[] avatarSpriteArray;

    public SpriteAtlas itemsAtlas;
    public SpriteAtlas skillsAtlas;

    /// <summary>
    /// Becomes true only when PlayerIsDead finds both heroes dead, and is cleared again by the two
    /// respawn paths.
    /// </summary>
    public bool isGameOver = false;
    public GameObject buffPanel;
    /// <summary>
    /// Written from the Firebase dependency-check continuation started in Awake;
    /// SetCrashlyticsValues does nothing until it is true.
    /// </summary>
    private bool isFirebaseReady;

    /// <summary>
    /// Awake creates these managers with new, so they are plain objects owned by this class rather
    /// than scene components.
    /// </summary>
    public InventoryManager inventoryManager;
    public NpcInventoryManager npcInventoryManager;
    public ItemManager itemManager;
    public CharacterSheetManager characterSheetManager;
    public SkillManager skillManager;
    public LevelManager levelManager;
    public QuestManager questManager;
    public NoteManager noteManager;
    public SideQuestManager sideQuestManager;
    public DailyDungeonManager dailyDungeonManager;
    public IAPBuffManager iAPBuffManager;
    public IAPElementManager iapElementManager;

    public Camera mainCamera;
    GameObject skillsPanelContent;
    GameObject abilityPanelAbilities;
    GameObject skillsPanel;

    /// <summary>
    /// Hidden from the Inspector but public so other code can reach the panel; Awake fills it by
    /// name.
    /// </summary>
    [HideInInspector]
    public GameObject inventoryPanel;
    GameObject mainMenuPanel;
    GameObject gameOverPanel;

    GameObject teleportPanel;
    GameObject teleportPanelContent;

    GameObject blacksmithPanel;

    GameObject npcPanel;
    GameObject npcTalkPanel;
    Text npcTalkPanelText;
    GameObject npcTalkTradeButton;
    GameObject npcTalkPanelNextButton;
    GameObject npcTalkSideQuestsButton;
    public Text npcPanelMessage;
    public GameObject questPanel;
    public Text questText;
    public TextMeshProUGUI notesText;
    public Transform mapsTabContainerTransform;

    /// <summary>
    /// Set as soon as the NPC trade panel opens or starts closing, not when its fade ends.
    /// </summary>
    public bool isNpcPanelOpen = false;
    /// <summary>
    /// Changes only when the open or close fade tween completes, so during a fade it still holds
    /// the old value that ToggleInventoryPanel reads.
    /// </summary>
    bool isInventoryPanelOpen = false;
    GameObject levelTitle;

    GameObject overlayInfoText;

    Text inventoryGoldAmount;
    Text inventorySpaceAmount;

    /// <summary>
    /// Names of floor items already picked up in the current scene. Once
    /// LoadLevelDataForItemsOnFloor finds an entry for the scene, this field holds the save file's
    /// list object for that level, so additions land in that same list.
    /// </summary>
    List<string> pickedUpItemsOnFloorAtCurrentLevel = new List<string>();

    /// <summary>
    /// Set by the first Awake to run; any later GameManager destroys itself in its own Awake.
    /// </summary>
    public static GameManager instance;

    public AudioManager audioManager;

    public GameObject enemyInfoPanel;
    public Text enemyInfoPanelName;
    public Image enemyInfoPanelHpBar;

    public bool isEnemyInfoPanelActive = false;

    /// <summary>
    /// The enemy whose name and health bar the info panel shows; UpdateEnemyInfoPanel and
    /// HideEnemyInfoPanel act only when called with this same enemy.
    /// </summary>
    public BaseEnemy enemyForInfoPanel;

    /// <summary>
    /// Held so that the next ShowLevelTitle or ShowOverlayInfoText call can complete the running
    /// fade before starting a new one.
    /// </summary>
    Tweener levelTitleTween;
    Tweener levelTitleTween2;
    Tweener overlayInfoTextTween;
    Tweener overlayInfoTextTween2;

    bool isSavingInProgress = false;

    /// <summary>
    /// True from the start of a scene change until the matching load handler or coroutine finishes;
    /// BuyForGemTeleportToBlacksmith refuses to start while it is set.
    /// </summary>
    public bool isLevelChangingInProgress = false;

    GameObject settingsPanel;
    public Dropdown dropdownQuality;
    public Dropdown dropdownFpsTarget;
    public Dropdown dropdownFpsDisplay;
    public Dropdown dropdownAudio;
    public Dropdown dropdownHead;
    public Dropdown dropdownSwipeInverted;
    public Dropdown dropdownLanguage;

    public FPSDisplay fpsDisplay;

    /// <summary>
    /// Stored setting value taken from the head-movement dropdown index, read from PlayerPrefs in
    /// Awake.
    /// </summary>
    public int headMovement;

    public GameObject buttonSkills;
    public GameObject buttonQuest;
    public GameObject buttonInventory;
    public GameObject buttonMenu;

    public Text enemyInfoPanelAdditionalInfo;

    public bool isEnemyInfoPanelMinified = false;

    public Transform inventoryBg;
    public Transform inventoryPanelInventoryContainer;

    /// <summary>
    /// Restored from the save file in LoadLevelDatasAfterMainMenu.
    /// </summary>
    public bool isStorageChestAdditionalSpaceQuest1Completed = false;

    [HideInInspector]
    public delegate void OnSpellReachTargetEvent ();

    public GameObject scrollsTab;
    public GameObject artifactsTab;
    public GameObject notesTab;
    public GameObject mapsTab;
    public GameObject iapTab;
    public GameObject dailyDungeonsTab;
    GameObject artifactImage1;
    GameObject artifactImage2;
    GameObject artifactImage3;
    Text artifactDescriptionText;
    GameObject overlayInfoWithBg;
    TextMeshProUGUI overlayInfoTextWithBgText;
    GameObject betaEndOverlay;

    /// <summary>
    /// The NPC currently being talked to. Code outside this class must set it before
    /// OpenNpcTalkPanel or OpenNpcPanel runs, because both read it without a null check.
    /// </summary>
    public BaseNpc openedNpc;

    /// <summary>
    /// Awake creates each NPC with new, and LoadLevelDatasAfterMainMenu swaps in its saved npcData;
    /// OpenNpcPanel and SetupNpcInventory compare openedNpc against these references.
    /// </summary>
    public Blacksmith npcBlacksmith;
    public GuardAtLevel3 npcGuardAtLevel3;
    public GuardAtLevel1 npcGuardAtLevel1;
    public GuardAtLevel9 npcGuardAtLevel9;
    public LuckyChestVendor luckyChestVendor;

    public ArtifactManager artifactManager;

    public Image hero1AvatarImage;
    public Image hero2AvatarImage;

    public Image hero1AvatarImageAbility;
    public Image hero2AvatarImageAbility;

    public GameObject abilityPanel;
    public GameObject abilitySlotsLeft;
    public GameObject abilitySlotsRight;
    public Text abilityPanelPointsText;

    /// <summary>
    /// Copied from the save file in LoadLevelDatasAfterMainMenu.
    /// </summary>
    public int blacksmithInventoryLastState = 0;

    public GameObject compassGo;

    public GameObject mapsTabElementPrefabGo;
    public GameObject mapsTabOverlayGo;
    public Image mapsTabOverlayMapImage;

    /// <summary>
    /// Enemy prefabs for random daily-dungeon spawns. SceneLoadedForDailyDungeon picks one
    /// uniformly per spawn point with Random.Range(0, Count), so the list must not be empty when a
    /// random-spawn dungeon starts.
    /// </summary>
    public List<GameObject> enemiesForDailyDungeon = new List<GameObject>();

    /// <summary>
    /// Read from the permanent save file on load. RemoveGems subtracts without checking, so callers
    /// such as BuyForGemTeleportToBlacksmith check the balance first.
    /// </summary>
    public int gemAmount;
    /// <summary>
    /// Stored as the dropdown index, 0 or 1, rather than a bool.
    /// </summary>
    public int isSwipeInverted;
    /// <summary>
    /// When true, the next SetupNpcInventory call rebuilds the stock for whichever NPC is open.
    /// Each scene-load handler sets it through ResetBlacksmithInventory, so stock is rerolled after
    /// changing level.
    /// </summary>
    public bool resetBlacksmithInventory = true;

    /// <summary>
    /// Largest angle in degrees between the player's forward and the direction to an enemy for that
    /// enemy to count as in attack range.
    /// </summary>
    float maxAngleToAttack = 90f;

    /// <summary>
    /// Enemies the melee and area attacks may hit. AddEnemyToAttackRange and
    /// RemoveEnemyFromAttackRange keep it current, and ResetVariablesAfterLevelChange empties it on
    /// each level change.
    /// </summary>
    List<BaseEnemy> enemiesInAttackRange = new List<BaseEnemy>();
    /// <summary>
    /// Kept free of duplicates by AddEnemyToInSight.
    /// </summary>
    List<BaseEnemy> enemiesInSight = new List<BaseEnemy>();
    
    List<Sprite> avatarSpriteArrayMale = new List<Sprite>();
    List<Sprite> avatarSpriteArrayFemale = new List<Sprite>();
    /// <summary>
    /// The last chat lines shown, at most 10; AddChatLine drops the oldest first.
    /// </summary>
    List<string> chatRows = new List<string>();
    /// <summary>
    /// Name of the object to spawn at after a walk-in level change; an empty value means the
    /// default "LevelStartPoint".
    /// </summary>
    string startingPointForLoadedLevel = string.Empty;
    /// <summary>
    /// Keys 1 to 8, one per attack button, are added in Awake; a null value marks an empty slot.
    /// The same skill id appears in at most one slot per bar, because ReplaceSkillAtSlot clears the
    /// old slot.
    /// </summary>
    public Dictionary<int, Skill> leftPlayerSkillSlots = new Dictionary<int, Skill>();

    public Dictionary<int, Skill> rightPlayerSkillSlots = new Dictionary<int, Skill>();

    Dictionary<int, int> leftPlayerSkillLevels = new Dictionary<int, int>();
    Dictionary<int, int> rightPlayerSkillLevels = new Dictionary<int, int>();

    /// <summary>
    /// UI buff elements under buffPanel, each carrying an ActiveBuff. Passive ones stay while their
    /// skill is on a bar, and timed ones until their duration runs out; HandleBuffs is the only
    /// place that removes them.
    /// </summary>
    List<GameObject> activeBuffs = new List<GameObject>();

    //DIARY
    public List<int> foundDiaryEntries = new List<int>();
    /// <summary>
    /// New ids go to the front of these lists, so the newest entry comes first.
    /// </summary>
    public List<int> foundNotes = new List<int>();
    public List<int> pickedUpNotes = new List<int>();
    public List<string> foundMaps = new List<string>();
    public List<string> pickedUpMaps = new List<string>();

    /// <summary>
    /// Looked up by GetMapTabSprite, which matches a sprite's name to a level id.
    /// </summary>
    public List<Sprite> levelMapSprites = new List<Sprite>();

    /// <summary>
    /// Called when a hero dies; game over starts only once both heroes are dead.
    /// </summary>
    public void PlayerIsDead () {
        if (leftPlayerManager.IsDead() && rightPlayerManager.IsDead()) {
            isGameOver = true;
            HandleGameOver();
        }
    }

    public void HandleGameOver () {
        //Analytics
        string eventName = "GameOverAt" + SceneManager.GetActiveScene().name;
        // The event name carries the scene name, so each level reports its own game-over event,
        // with the x and z of the player prefab as data.
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("position", "x:" + playerPrefab.transform.position.x + " z:" + playerPrefab.transform.position.z);
        Analytics.CustomEvent(eventName, eventData);

        // Both branches first lower the player prefab to local height 0.2 over 1.4 seconds, a
        // sinking effect; ResetPlayerPrefab later lifts it back to 2. The challenge level then
        // uses GuiManager's own game-over panel.
        if (SceneManager.GetActiveScene().name == "level_challenge") {
            playerPrefab.transform.DOLocalMoveY(0.2f, 1.4f).OnComplete(() => {
                GuiManager.instance.OpenGameOverPanelAtChallengeLevel();
            });
        }
        else {
            playerPrefab.transform.DOLocalMoveY(0.2f, 1.4f).OnComplete(() => {
                OpenGameOverPanel();
            });
        }
    }

    /// <summary>
    /// Order matters: heroes are respawned and lifted back to normal height before ResetChallenge
    /// saves and reloads the challenge scene.
    /// </summary>
    public void RespawnAfterChallengeLevelDead () {
        isGameOver = false;

        leftPlayerManager.Respawn();
        rightPlayerManager.Respawn();
        ResetPlayerPrefab();
        ResetChallenge();
    }

    public void SaveAndExit () {
        // The click sound plays even if the save is refused below.
        audioManager.UiCommonClick();

        if (isSavingInProgress) {
            return;
        }

        // No save while GridMovement reports movement, so the stored position is never taken
        // mid-step.
        GridMovement gridMovement = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();

        if (gridMovement.IsMoving) {
            return;
        }

        // Saves first, then leaves; ExitToMainMenu does not save on its own.
        SaveManager.Save(this);
        ExitToMainMenu();
    }

    public void ExitToMainMenu () {
        // Subscribed before LoadScene so the handler runs when the level scene unloads.
        SceneManager.sceneUnloaded += SceneUnloadedBeforeMainMenu;
        SceneManager.LoadScene("mainMenu");
    }

    public void SceneUnloadedBeforeMainMenu (Scene scene) {
        // Unsubscribes first so this runs once per exit, not on every later unload.
        SceneManager.sceneUnloaded -= SceneUnloadedBeforeMainMenu;
        // Removes the gameplay objects found by these names before the main menu runs, and
        // restores time scale because several panels pause the game with timeScale 0.
        Destroy(GameObject.Find("Canvas"));
        Destroy(GameObject.Find("GameManager"));
        Destroy(GameObject.Find("PlayerPrefab"));
        Time.timeScale = 1;
    }

    public void DestroyCanvas () {
        Destroy(GameObject.Find("Canvas"));
    }

    public void OpenNpcTalkPanel () {
        // TalkBegins resets or starts the NPC's dialogue before the first row is read.
        openedNpc.TalkBegins();
        npcTalkPanelText.text = openedNpc.GetCurrentTalkRow();

        // The Next, Trade and Side Quests buttons follow the NPC's state each time the panel
        // opens.
        if (openedNpc.HasNextRow()) {
            npcTalkPanelNextButton.SetActive(true);
        }
        else {
            npcTalkPanelNextButton.SetActive(false);
        }

        if (openedNpc.canTrade) {
            npcTalkTradeButton.SetActive(true);
        }
        else {
            npcTalkTradeButton.SetActive(false);
        }

        if (openedNpc.HaveSideQuests()) {
            npcTalkSideQuestsButton.SetActive(true);
        }
        else {
            npcTalkSideQuestsButton.SetActive(false);
        }

        // Placed 230 units lower and slid up to y -20 over 0.3 seconds, so the panel rises into
        // view.
        npcTalkPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -250f);
        npcTalkPanel.SetActive(true);
        npcTalkPanel.GetComponent<RectTransform>().DOAnchorPosY(-20f, 0.3f);
    }

    public void CloseNpcTalkPanel () {
        npcTalkPanel.SetActive(false);
    }

    public void NpcTalkPanelNextRow () {
        // The text fades out over 0.2 seconds, and the next row is swapped in only after the fade
        // completes so the change is not seen, then it fades back in.
        npcTalkPanelText.GetComponent<CanvasGroup>().DOFade(0f, 0.2f).OnComplete(() => {
            npcTalkPanelText.text = openedNpc.GetCurrentTalkRow();

            if (openedNpc.HasNextRow()) {
                npcTalkPanelNextButton.SetActive(true);
            }
            else {
                npcTalkPanelNextButton.SetActive(false);
            }

            npcTalkPanelText.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
        });
    }

    public void NpcSideQuestsCollectReward () {
    }

    public void OpenNpcPanel () {
        // Speaking to the blacksmith also records diary entry 2; DiaryEntryFound ignores repeats.
        if (openedNpc == npcBlacksmith) {
            DiaryEntryFound(2);
            GuiManager.instance.npcTradePanelNpcName.text = LocalizationManager.GetTranslation("UI/Kikdrad Greyflayer The blacksmith");
        }
        else if (openedNpc == luckyChestVendor) {
            GuiManager.instance.npcTradePanelNpcName.text = LocalizationManager.GetTranslation("UI/Kizmuri Greyflayer");
        }
        // Stock is prepared before the panel shows, and the talk panel is closed because the two
        // panels are not meant to overlap.
        SetupNpcInventory();
        CloseNpcTalkPanel();
        // The world camera is switched off while trading; CloseNpcPanel switches it back on.
        mainCamera.enabled = false;
        isNpcPanelOpen = true;
        npcPanel.SetActive(true);
        inventoryManager.UpdateInventory();

        // One inventory grid serves both screens: it is reparented into the NPC panel here and
        // moved back when the panel closes.
        GuiManager.instance.inventoryBgTransform.SetParent(GuiManager.instance.npcPanelInventoryContainer);
        GuiManager.instance.inventoryBgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        // Starts transparent at the on-screen position and fades in over 0.3 seconds.
        npcPanel.GetComponent<CanvasGroup>().alpha = 0;
        npcPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        npcPanel.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
    }

    public void CloseNpcPanel () {
        // The flag and camera change at once, while the panel itself fades.
        GuiManager.instance.HideItemInfo();
        mainCamera.enabled = true;
        isNpcPanelOpen = false;

        // The inventory grid goes back to the inventory panel only after the fade, so it does not
        // vanish from the NPC panel while that panel is still visible. The panel is then parked
        // off-screen at x -1280.
        npcPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.3f).OnComplete(() => {
            npcPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1280, 0);
            GuiManager.instance.inventoryBgTransform.SetParent(GuiManager.instance.inventoryPanelInventoryContainer);
            GuiManager.instance.inventoryBgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            npcPanel.SetActive(false);
        });

        // Any item being dragged is dropped from the drag state so it cannot carry over to the
        // next screen.
        inventoryManager.ClearDraggableItem();

        // If the blacksmith or the vendor model is in this scene, its animator leaves the talk
        // state and returns to work; in scenes without them nothing happens.
        if (GameObject.Find("BlacksmithWithHammer") != null) {
            Animator blacksmithAnimator = GameObject.Find("BlacksmithWithHammer").GetComponent<Animator>();
            blacksmithAnimator.SetBool("Talk", false);
            blacksmithAnimator.SetBool("Work", true);
        }

        if (GameObject.Find("LuckyChestVendorNPC") != null) {
            Animator vendorAnimator = GameObject.Find("LuckyChestVendorNPC").GetComponent<Animator>();
            vendorAnimator.SetBool("Talk", false);
            vendorAnimator.SetBool("Work", true);
        }
    }

    public void OpenBlacksmithPanel () {
        // Same show pattern as the other panels: transparent, moved on-screen, faded in; closing
        // fades out and parks it at x -1280.
        blacksmithPanel.GetComponent<CanvasGroup>().alpha = 0;
        blacksmithPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        blacksmithPanel.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
    }

    public void CloseBlacksmithPanel () {
        blacksmithPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.3f).OnComplete(() => {
            blacksmithPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1280, 0);
        });
    }

    public void ResetBlacksmithInventory () {
        resetBlacksmithInventory = true;
    }

    // The NPC whose goods the shared NPC inventory holds: the other NPC sets up its own goods.
    private BaseNpc npcInventoryOwner;

    /// <summary>
    /// Rebuilds stock only when a reset was requested or the other NPC last filled the shared
    /// npcInventoryManager; otherwise the previous stock is kept, so reopening the same NPC shows
    /// the same goods.
    /// </summary>
    public void SetupNpcInventory () {
        if (openedNpc == npcBlacksmith) {
            // The reset flag is shared by both NPCs, but after one NPC clears it, switching to the
            // other still rebuilds because npcInventoryOwner changes.
            if (resetBlacksmithInventory || npcInventoryOwner != npcBlacksmith) {
                resetBlacksmithInventory = false;
                npcInventoryOwner = npcBlacksmith;

                npcInventoryManager.RemoveAll();
                // Blacksmith stock is three fixed items, one common weapon, a random batch, then
                // two more fixed items.
                npcInventoryManager.AddItem(itemManager.GetItemById(50001), 1);
                npcInventoryManager.AddItem(itemManager.GetItemById(30002), 1);
                npcInventoryManager.AddItem(itemManager.GetItemById(30001), 1);
                npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(GetRandomItemLevelForBlacksmith(), Item.Rarity.COMMON, Item.ItemType.WEAPON, true), 1);

                // Random.Range with ints excludes the maximum, so loop is 5 to 9, and the <= bound
                // adds loop + 1 items, 6 to 10. Total stock is therefore 12 to 16 items.
                int loop = UnityEngine.Random.Range(5, 10);
                for (int i = 0; i <= loop; i++) {
                    npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(GetRandomItemLevelForBlacksmith(), GetRandomItemRarityForBlacksmith(), null, false), 1);
                }

                npcInventoryManager.AddItem(itemManager.GetItemById(30031), 1);
                npcInventoryManager.AddItem(itemManager.GetItemById(30032), 1);

                npcInventoryManager.UpdateInventory();
            }
        }
        else if (openedNpc == luckyChestVendor) {
            // Vendor stock gets the same reset rule as the blacksmith.
            if (resetBlacksmithInventory || npcInventoryOwner != luckyChestVendor) {
                resetBlacksmithInventory = false;
                npcInventoryOwner = luckyChestVendor;

                npcInventoryManager.RemoveAll();
                
                // Range(2, 4) gives 2 or 3, and the <= bound adds 3 or 4 random items before the
                // five fixed ones, 8 or 9 items in total.
                int loop = UnityEngine.Random.Range(2, 4);
                for (int i = 0; i <= loop; i++) {
                    npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(GetRandomItemLevelForBlacksmith(), GetRandomItemRarityForBlacksmith(), null, true), 1);
                }

                npcInventoryManager.AddItem(itemManager.GetItemById(50008), 1);
                npcInventoryManager.AddItem(itemManager.GetItemById(50004), 1);
                npcInventoryManager.AddItem(itemManager.GetItemById(50005), 1);
                npcInventoryManager.AddItem(itemManager.GetItemById(50006), 1);
                npcInventoryManager.AddItem(itemManager.GetItemById(50007), 1);

                npcInventoryManager.UpdateInventory();
            }
        }
    }

    /// <summary>
    /// Draws 1 to 100 inclusive, because Range(1, 101) excludes 101. Values 86 to 100 give RARE
    /// (15%), 71 to 85 UNCOMMON (15%), and 1 to 70 COMMON (70%).
    /// </summary>
    private Item.Rarity GetRandomItemRarityForBlacksmith () {
        int rarityRand = UnityEngine.Random.Range(1, 100 + 1);
        if (rarityRand > 85) {
            return Item.Rarity.RARE;
        }
        else if (rarityRand > 70) {
            return Item.Rarity.UNCOMMON;
        }
        else {
            return Item.Rarity.COMMON;
        }
    }

    /// <summary>
    /// Based on the left hero's level L only. The int Range excludes L + 1, so levels run from L -
    /// 8 to L. Example: L = 12 gives 4 to 12. L = 5 gives -3 to 5, and the clamp turns every value
    /// below 1 into 1, so level 1 comes up most often.
    /// </summary>
    private int GetRandomItemLevelForBlacksmith () {
        int maxLevel = leftPlayerManager.stat.level + 1;
        int minLevel = leftPlayerManager.stat.level - 8;
        int level = UnityEngine.Random.Range(minLevel, maxLevel);
        if (level < 1) {
            level = 1;
        }
        return level;
    }

    public void SetupNpcInventoryOLDDDDDDDDDD () {
        int lastInventoryStateNumber = leftPlayerManager.stat.level + rightPlayerManager.stat.level;

        if (this.blacksmithInventoryLastState == lastInventoryStateNumber) {
            return;
        }
        else {
            this.blacksmithInventoryLastState = lastInventoryStateNumber;

            int extraSeed = lastInventoryStateNumber;

            UnityEngine.Random.InitState(extraSeed);
            npcInventoryManager.RemoveAll();

            npcInventoryManager.AddItem(itemManager.GetItemById(50001), 1);

            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(leftPlayerManager.stat.level, Item.Rarity.RARE, null, true), 1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(rightPlayerManager.stat.level, Item.Rarity.RARE, null, true), 1);

            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(leftPlayerManager.stat.level, Item.Rarity.UNCOMMON, null, true), 1);

            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(leftPlayerManager.stat.level, null, null, true), 1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(rightPlayerManager.stat.level, null, null, true), 1);

            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(leftPlayerManager.stat.level, null, null, true), 1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(rightPlayerManager.stat.level, null, null, true), 1);

            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(leftPlayerManager.stat.level, null, null, true), 1);

            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(rightPlayerManager.stat.level, null, null, true), 1);

            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(leftPlayerManager.stat.level, null, null, true), 1);

            npcInventoryManager.AddItem(itemManager.GetItemById(30031), 1);
            npcInventoryManager.AddItem(itemManager.GetItemById(30032), 1);

            UnityEngine.Random.InitState(Time.frameCount);
        }
    }

    public void SetupNewGameInventory () {
        // A new game equips each hero with fixed starter items per slot and then refreshes the
        // character sheet once.
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.WEAPON, itemManager.GetItemById(8000), CharacterSheetManager.PlayerPosition.LEFT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.WEAPON, itemManager.GetItemById(8001), CharacterSheetManager.PlayerPosition.RIGHT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.BOOTS, itemManager.GetItemById(8002), CharacterSheetManager.PlayerPosition.LEFT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.BOOTS, itemManager.GetItemById(8002), CharacterSheetManager.PlayerPosition.RIGHT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.ARMOR, itemManager.GetItemById(8003), CharacterSheetManager.PlayerPosition.LEFT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.ARMOR, itemManager.GetItemById(8005), CharacterSheetManager.PlayerPosition.RIGHT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.HAT, itemManager.GetItemById(8004), CharacterSheetManager.PlayerPosition.LEFT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.HAT, itemManager.GetItemById(8006), CharacterSheetManager.PlayerPosition.RIGHT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE, itemManager.GetItemById(7000), CharacterSheetManager.PlayerPosition.LEFT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE, itemManager.GetItemById(7000), CharacterSheetManager.PlayerPosition.RIGHT);
        characterSheetManager.UpdateSheet();

        // Two of each of two consumables go into the shared inventory.
        inventoryManager.AddItem(itemManager.GetItemById(7000), false);
        inventoryManager.AddItem(itemManager.GetItemById(7000), false);
        inventoryManager.AddItem(itemManager.GetItemById(7001), false);
        inventoryManager.AddItem(itemManager.GetItemById(7001), false);

        // Each of the 8 attack buttons per hero rereads its slot from the skill dictionaries; the
        // buttons must exist and be active for GameObject.Find to reach them.
        for (int i = 1; i <= 8; i++) {
            GameObject.Find("AttackButtonSlot" + i + "Left").GetComponent<AttackButton>().SetSkill();
            GameObject.Find("AttackButtonSlot" + i + "Right").GetComponent<AttackButton>().SetSkill();
        }

        // God mode adds all recipes 1 to 17, a large set of items, and 50000 gold.
        if (IsGodModeActive()) {
            for (int i = 1; i <= 17; i++) {
                MagicForgeManager.instance.RecipeFound(i);
            }

            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60001), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60001), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60006), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60007), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60009), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60010), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60010), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60011), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60011), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60012), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60012), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60013), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60013), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60014), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60014), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60035), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60036), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(7004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(7004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(7004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(7004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.LEGENDARY, Item.ItemType.WEAPON, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.LEGENDARY, Item.ItemType.WEAPON, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.LEGENDARY, Item.ItemType.WEAPON, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.LEGENDARY, Item.ItemType.WEAPON, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.LEGENDARY, Item.ItemType.BRACERS, true), false, 1, -1, true);

            inventoryManager.AddItem(itemManager.GenerateItemForLevel(11, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(12, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(13, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(5, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(6, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(7, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(8, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(9, Item.Rarity.RARE, Item.ItemType.NECKLACE, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, Item.ItemType.NECKLACE, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, Item.ItemType.NECKLACE, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, Item.ItemType.NECKLACE, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, Item.ItemType.NECKLACE, true), false, 1, -1, true);

            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddGold(50000, 2f);

            inventoryManager.AddItem(itemManager.GetItemById(10002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10006), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10006), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10006), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10006), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10007), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10007), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10007), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10007), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10008), false, 1, -1, true);

            // 34 ids, 30001 to 30034, five copies each: 170 additions.
            for (int i = 30001; i <= 30034; i++) {
                inventoryManager.AddItem(itemManager.GetItemById(i), false, 1, -1, true);
                inventoryManager.AddItem(itemManager.GetItemById(i), false, 1, -1, true);
                inventoryManager.AddItem(itemManager.GetItemById(i), false, 1, -1, true);
                inventoryManager.AddItem(itemManager.GetItemById(i), false, 1, -1, true);
                inventoryManager.AddItem(itemManager.GetItemById(i), false, 1, -1, true);
            }
        }
    }

    public void ResetChallenge () {
        // Saves first, with the second argument set, so the reloaded scene reads the state as it
        // stands now.
        SaveManager.Save(this, true);

        isLevelChangingInProgress = true;
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
        // Any step in progress is finished at once, so the player is not mid-move when the scene
        // changes.
        GridMovement gridMovementTeleport = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();
        gridMovementTeleport.FinishMovingImmediately();
        
        // Reuses the teleport handler, which sees the challenge scene by name and restores its
        // enemies.
        SceneManager.sceneLoaded += SceneLoadedAfterTeleport;
        SceneManager.LoadScene("level_challenge");
    }

    /// <summary>
    /// Shared completion handler for TeleportToLevel, ResetChallenge and the daily-dungeon redirect
    /// in LoadLevelDatasAfterMainMenu; it expects a "LevelTeleportPoint" object in the loaded
    /// scene.
    /// </summary>
    public void SceneLoadedAfterTeleport (Scene newScene, LoadSceneMode mode) {
        // Each completed scene load rerolls NPC stock on the next visit.
        ResetBlacksmithInventory();

        // Unsubscribes at once so later loads do not run this handler again.
        SceneManager.sceneLoaded -= SceneLoadedAfterTeleport;

        // Restores time, which the teleport panel had paused when its fade finished.
        Time.timeScale = 1;
        AudioManager.instance.PlayAmbientMusic();
        enemyInfoPanel.SetActive(false);
        GuiManager.instance.CloseGameOverPanelAtChallengeLevel();

        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;

        SaveFile levelSaveFile = SaveManager.GetCurrentSaveFile();

        // LevelManager gets the current save file and adds level data before any restore step
        // reads it.
        levelManager.currentSaveFile = levelSaveFile;
        levelManager.AddLevelData();

        // With no save file nothing is restored and the scene keeps its authored state.
        if (levelSaveFile != null) {
            // Enemy kills and positions are restored only in the challenge scene; elsewhere
            // enemies respawn and only the boss drop rates change.
            if (SceneManager.GetActiveScene().name == "level_challenge") {
                LoadLevelDataForEnemies(levelSaveFile);
            }
            HideAlreadyKilledBosses(levelSaveFile);

            LoadLevelDataForChests(levelSaveFile);
            LoadLevelDataForItemsOnFloor(levelSaveFile);

            LoadLevelDataForDoors(levelSaveFile);
            LoadLevelDataForBreakables(levelSaveFile);
            LoadLevelDataForSkillStands(levelSaveFile);

            LoadLevelDataForWells(levelSaveFile);
            LoadLevelDataForSkullGemLock(levelSaveFile);

            LoadLevelDataForNotes(levelSaveFile);
            LoadLevelDataForMaps(levelSaveFile);

            LoadLevelDataForRecipes(levelSaveFile);
        }

        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;

        // The respawn notice is skipped for the first level.
        if (newScene.name != "level1") {
            AddChatLine("<color=#ffcc00ff>" + LocalizationManager.GetTranslation("Dynamic/Enemies respawned!") + "</color>");
        }

        // The teleport list is rebuilt because the current-location entry depends on the new
        // scene.
        RefreshTeleportPanel();

        ShowLevelTitle();

        // Movement is stopped and stale colliders cleared before the player is placed at the
        // teleport point.
        GridMovement gridMovement = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();
        gridMovement.FinishMovingImmediately();
        gridMovement.ClearColliders();

        ResetVariablesAfterLevelChange();
        SetCompass();

        AudioManager.instance.PlayLocalTeleport();

        // The position is set now and set again one frame later by the coroutine, together with
        // the facing.
        GameObject levelStartPointGameObject = GameObject.Find("LevelTeleportPoint");
        playerPrefab.transform.position = new Vector3(levelStartPointGameObject.transform.position.x, playerPrefab.transform.position.y, levelStartPointGameObject.transform.position.z);
        playerPrefab.transform.rotation = levelStartPointGameObject.transform.rotation;

        StartCoroutine("SetPlayerPositionAfterTeleport");
    }

    /// <summary>
    /// Waits one frame, then places the player again and snaps rotation to an exact quarter turn.
    /// Example: a point with yaw 89.6 rounds to 90, so rotation becomes exactly 90 and facing EAST.
    /// A yaw such as 45 matches no case, so the rotation copied from the point stays and facing is
    /// unchanged.
    /// </summary>
    IEnumerator SetPlayerPositionAfterTeleport () {
        yield return null;

        GameObject levelStartPointGameObject = GameObject.Find("LevelTeleportPoint");

        GridMovement gridMovement = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();
        gridMovement.FinishMovingImmediately();

        playerPrefab.transform.position = new Vector3(levelStartPointGameObject.transform.position.x, playerPrefab.transform.position.y, levelStartPointGameObject.transform.position.z);
        playerPrefab.transform.rotation = levelStartPointGameObject.transform.rotation;

        //fix for facing
        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 0) {
            playerPrefab.transform.rotation = Quaternion.Euler(0, 0f, 0);
            gridMovement.SetFacing((int) GridMovement.DirectionToFace.NORTH);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 90) {
            playerPrefab.transform.rotation = Quaternion.Euler(0, 90f, 0);
            gridMovement.SetFacing((int) GridMovement.DirectionToFace.EAST);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 180) {
            playerPrefab.transform.rotation = Quaternion.Euler(0, 180f, 0);
            gridMovement.SetFacing((int) GridMovement.DirectionToFace.SOUTH);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 270) {
            playerPrefab.transform.rotation = Quaternion.Euler(0, 270f, 0);
            gridMovement.SetFacing((int) GridMovement.DirectionToFace.WEST);
        }

        // The level change counts as finished only after this delayed placement.
        isLevelChangingInProgress = false;
    }

    public void TeleportToLevel (string levelId, bool fromTeleportPanel = true) {
        // Set before anything else so BuyForGemTeleportToBlacksmith cannot start a second scene
        // change.
        isLevelChangingInProgress = true;

        GridMovement gridMovementTeleport = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();
        gridMovementTeleport.FinishMovingImmediately();

        // Killing the fade stops its OnComplete from running, so the pause that OpenTeleportPanel
        // sets after fading in cannot land after the teleport starts.
        teleportPanel.GetComponent<CanvasGroup>().DOKill();
        SceneManager.sceneLoaded += SceneLoadedAfterTeleport;
        // Saved before the load so SceneLoadedAfterTeleport reads the state of the level being
        // left.
        SaveManager.Save(this);
        SceneManager.LoadScene(levelId);
    }

    public void TeleportToLevelButton (String levelId) {
        // An element with no level id does nothing when pressed.
        if (levelId != string.Empty) {
            GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
            teleportPanel.SetActive(false);

            TeleportToLevel(levelId);
        }
        else {

        }
    }

    void RefreshTeleportPanel () {
        // Destroy is deferred to the end of the frame, so the old elements still sit in the
        // container while InitTeleportPanel adds the new ones.
        foreach (Transform child in teleportPanelContent.transform) {
            Destroy(child.gameObject);
        }

        InitTeleportPanel();
    }

    void InitTeleportPanel () {
        // One element is built per teleportable level, in the order LevelManager returns.
        List<Level> levels = levelManager.GetAllTeleportableLevel();

        int numberOfLevels = levels.Count;
        for (int i = 0; i < numberOfLevels; i++) {
            UnityEngine.Object resource = Resources.Load("TeleportPanelElement");
            GameObject teleportPanelElement = Instantiate(resource, Vector3.zero, Quaternion.identity) as GameObject;
            teleportPanelElement.transform.SetParent(teleportPanelContent.transform);
            teleportPanelElement.transform.localScale = new Vector2(1, 1);

            // God mode opens every teleport. The current scene's entry is greyed out, marked as
            // the current location and not clickable. Locked levels show a greyed LOCKED label
            // with no level id.
            if (levels[i].isTeleportUnlocked() || IsGodModeActive()) {
                teleportPanelElement.transform.GetComponent<Button>().interactable = true;
                teleportPanelElement.GetComponent<TeleportElementUIButton>().levelId = levels[i].id;

                if (levels[i].id == SceneManager.GetActiveScene().name) {
                    teleportPanelElement.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetTranslation("Level/" + levels[i].id) + " (" + LocalizationManager.GetTranslation("Dynamic/current location") + ")";
                    teleportPanelElement.transform.GetComponent<Button>().interactable = false;
                    teleportPanelElement.transform.Find("Text").GetComponent<Text>().color = new Color32(150, 150, 150, 255);
                }
                else {
                    teleportPanelElement.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetTranslation("Level/" + levels[i].id);
                    teleportPanelElement.transform.Find("Text").GetComponent<Text>().color = new Color32(255, 255, 255, 255);
                }
            }
            else {
                teleportPanelElement.transform.GetComponent<Button>().interactable = false;
                teleportPanelElement.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetTranslation("Dynamic/LOCKED");
                teleportPanelElement.transform.Find("Text").GetComponent<Text>().color = new Color32(150, 150, 150, 255);
            }
        }
    }

    public void TeleportActivated () {
        // The current scene must be a level LevelManager knows, because the result is used without
        // a null check.
        Level currentLevel = levelManager.GetLevelById(SceneManager.GetActiveScene().name);

        // Unlocks the current level's teleport on first use, announcing it once in chat.
        if (currentLevel.levelData.isTeleportUnlocked == false) {
            AddChatLine(LocalizationManager.GetTranslation("Level/" + currentLevel.id) + " " + LocalizationManager.GetTranslation("Dynamic/teleport Unlocked!"));

            currentLevel.levelData.isTeleportUnlocked = true;
        }
    }

    public void OpenTeleportPanel () {
        // Opening the panel at a teleport first unlocks that teleport, so the rebuilt list already
        // includes it.
        TeleportActivated();

        RefreshTeleportPanel();

        teleportPanel.SetActive(true);

        teleportPanel.GetComponent<CanvasGroup>().alpha = 0;
        teleportPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        // The fade runs on scaled time, so time is paused only after it completes; pausing first
        // would freeze the fade.
        teleportPanel.GetComponent<CanvasGroup>().DOFade(1f, 0.5f).OnComplete(() => {
            Time.timeScale = 0;
        });
    }

    public void CloseTeleportPanel () {
        audioManager.UiCommonClick();

        // Time resumes before the fade-out, which runs on scaled time and would not progress at
        // timeScale 0.
        Time.timeScale = 1;
        teleportPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.3f).OnComplete(() => {
            teleportPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1280, 0);
            teleportPanel.SetActive(false);
        });
    }

    public void OpenGameOverPanel () {
        // Shown at full opacity with no fade.
        gameOverPanel.SetActive(true);
        gameOverPanel.GetComponent<CanvasGroup>().alpha = 1;
        gameOverPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void CloseGameOverPanel () {
        gameOverPanel.SetActive(false);
    }

    public void OpenMainMenuPanel () {
        audioManager.UiCommonClick();

        mainMenuPanel.SetActive(true);

        // Pauses both gameplay and audio; the fade uses SetUpdate(true) so it runs on unscaled
        // time while timeScale is 0.
        Time.timeScale = 0;
        AudioListener.pause = true;

        mainMenuPanel.GetComponent<CanvasGroup>().alpha = 0;
        mainMenuPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        mainMenuPanel.GetComponent<CanvasGroup>().DOFade(1f, 0.2f).SetUpdate(true);
    }

    public void CloseMainMenuPanel () {
        Time.timeScale = 1;
        // Audio resumes only if the audio setting is 0, meaning on, so a muted player stays muted.
        if (PlayerPrefs.GetInt("audio", 0) == 0 ) {
            AudioListener.pause = false;
        }

        audioManager.UiCommonClick();

        // The fade runs on scaled time, which works because time was restored above.
        mainMenuPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.2f).OnComplete(MainMenuPanelFadedOut);
    }

    public void MainMenuPanelFadedOut () {
        mainMenuPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(1280, 0);
        mainMenuPanel.SetActive(false);
    }

    public void LevelChangeFromPlayerMovement (string level, string startingPoint) {
        // Two analytics events: the level entered, and the gold held when entering it.
        string eventName = "LevelChanged";
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("name", level);
        Analytics.CustomEvent(eventName, eventData);

        eventName = "GoldAmountAt" + level;
        eventData = new Dictionary<string, object>();
        eventData.Add("goldAmount", inventoryManager.inventory.goldAmount);
        Analytics.CustomEvent(eventName, eventData);

        // Entering this level opens a popup and loads nothing.
        if (level == "level12") {
            Analytics.CustomEvent("BetaEndPopupShow");
            OpenBetaEndPopup();
        }
        else {
            isLevelChangingInProgress = true;
            enemyInfoPanel.SetActive(false);
            CloseNpcTalkPanel();

            // Remembered for SceneLoadedAfterLevelChangeFromPlayerMovement, which spawns the
            // player at this named object.
            startingPointForLoadedLevel = startingPoint;
            //load the new level without selecting from the list
            SceneManager.sceneLoaded += SceneLoadedAfterLevelChangeFromPlayerMovement;

            // The loading text is shown, then state is saved so the handler reads it, then the
            // scene loads.
            GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
            SaveManager.Save(this);
            SceneManager.LoadScene(level);
        }
    }

    public void StartDailyDungeon (string level) {
        // Guards the change like the other scene loads; SceneLoadedForDailyDungeon clears the flag
        // at its end.
        isLevelChangingInProgress = true;

        SaveManager.Save(this);

        GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
        //load the new level without selecting from the list
        SceneManager.sceneLoaded += SceneLoadedForDailyDungeon;
        SceneManager.LoadScene(level);
    }

    /// <summary>
    /// Sets up a daily dungeon after its scene loads. It places the player at "LevelStartPoint",
    /// spawns or prepares enemies on a random route, and configures that route's door and two
    /// reward chests.
    /// </summary>
    void SceneLoadedForDailyDungeon (Scene scene, LoadSceneMode mode) {
        SceneManager.sceneLoaded -= SceneLoadedForDailyDungeon;

        AudioManager.instance.PlayAmbientMusicForDailyDungeon1();

        // Unlike the teleport coroutine, this sets facing from the rounded yaw but leaves the
        // rotation as copied from the start point.
        GameObject levelStartPointGameObject = GameObject.Find("LevelStartPoint");
        playerPrefab.transform.position = new Vector3(levelStartPointGameObject.transform.position.x, playerPrefab.transform.position.y, levelStartPointGameObject.transform.position.z);
        playerPrefab.transform.rotation = levelStartPointGameObject.transform.rotation;

        GridMovement playerGridMovement = playerPrefab.transform.GetComponent<GridMovement>();

        //fix for facing
        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 0) {
            playerGridMovement.SetFacing((int) GridMovement.DirectionToFace.NORTH);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 90) {
            playerGridMovement.SetFacing((int) GridMovement.DirectionToFace.EAST);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 180) {
            playerGridMovement.SetFacing((int) GridMovement.DirectionToFace.SOUTH);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 270) {
            playerGridMovement.SetFacing((int) GridMovement.DirectionToFace.WEST);
        }

        // Clears the held state of the forward and back buttons so a press from the old scene does
        // not keep the player moving.
        GameObject.Find("Forward").GetComponent<UiButtons>()._pressed = false;
        GameObject.Find("Back").GetComponent<UiButtons>()._pressed = false;

        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;

        SetCompass();

        enemyInfoPanel.SetActive(false);
        playerGridMovement.ClearColliders();
        ResetVariablesAfterLevelChange();

        Transform enemiesFolderTransform = GameObject.Find("Enemies").transform;

        // A route is drawn for both spawn modes, because the door and chests below depend on it.
        int routeNumber = dailyDungeonManager.GetRandomRoute();

        // Random spawn uses "EnemySpawnPointsRoute" plus the route number. Each child is a spawn
        // point, and that child's own children become the enemy's patrol points.
        if (dailyDungeonManager.startedDungeon.isRandomSpawn) {
            List<BaseEnemy> enemiesInRoomClear = new List<BaseEnemy>();

            Transform spawnPointsContainer = GameObject.Find("EnemySpawnPointsRoute" + routeNumber).transform;

            foreach (Transform spawnPointTransform in spawnPointsContainer) {
                List<Transform> patrolPoints = new List<Transform>(0);

                foreach (Transform patrolPointTransform in spawnPointTransform) {
                    patrolPoints.Add(patrolPointTransform);
                }

                // The int Range(0, Count) picks an index from 0 to Count - 1, so each spawn point
                // gets one prefab chosen uniformly.
                GameObject newEnemy = Instantiate(enemiesForDailyDungeon[UnityEngine.Random.Range(0, enemiesForDailyDungeon.Count)], enemiesFolderTransform);
                // The NavMeshAgent is off while the enemy is moved to its spawn point and turned
                // on afterwards, so the agent starts from the new position.
                newEnemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                newEnemy.transform.position = spawnPointTransform.transform.position;
                newEnemy.GetComponent<BaseEnemy>().patrolPoints = patrolPoints.ToArray();
                newEnemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;

                newEnemy.GetComponent<BaseEnemy>().SetForDailyDungeon();

                enemiesInRoomClear.Add(newEnemy.GetComponent<BaseEnemy>());
            }

            // The spawned enemies are handed to the route's reward door, tying the door to
            // clearing them.
            GameObject.Find("RewardDoorRoute" + routeNumber).GetComponent<Door>().AddEnemies(enemiesInRoomClear);
        }
        else {
            // Without random spawn, the scene's single "EnemyRound1" enemy is prepared instead.
            GameObject.Find("EnemyRound1").GetComponent<BaseEnemy>().SetForDailyDungeon();
        }

        // Routes 1 to 3 are matched by number and any other value falls through to route 4. Each
        // route makes its door click-to-open and sets both reward chests to the dungeon's loot
        // level.
        if (routeNumber == 1) {
            GameObject.Find("Route1Door").GetComponent<Door>().openType = Door.OpenType.CLICK;
            GameObject.Find("RewardChestRoute1a").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
            GameObject.Find("RewardChestRoute1b").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
        }
        else if (routeNumber == 2) {
            GameObject.Find("Route2Door").GetComponent<Door>().openType = Door.OpenType.CLICK;
            GameObject.Find("RewardChestRoute2a").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
            GameObject.Find("RewardChestRoute2b").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
        }
        else if (routeNumber == 3) {
            GameObject.Find("Route3Door").GetComponent<Door>().openType = Door.OpenType.CLICK;
            GameObject.Find("RewardChestRoute3a").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
            GameObject.Find("RewardChestRoute3b").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
        }
        else {
            GameObject.Find("Route4Door").GetComponent<Door>().openType = Door.OpenType.CLICK;
            GameObject.Find("RewardChestRoute4a").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
            GameObject.Find("RewardChestRoute4b").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
        }

        // Cleared before the teleport sound plays, once all setup is done.
        isLevelChangingInProgress = false;

        AudioManager.instance.PlayLocalTeleport();
    }

    public void LoadLastSave () {
        SaveManager.Load();
    }

    /// <summary>
    /// Restores one scene's enemies from the save: enemies listed as killed, found by name under
    /// "Enemies", are marked dead and deactivated, and any saved positions are reapplied. A scene
    /// with no entry is left as authored.
    /// </summary>
    void LoadLevelDataForEnemies (SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        List<string> enemyNames = saveFile.levelData[SceneManager.GetActiveScene().name].killedEnemies;

        foreach (string enemyName in enemyNames) {
            Transform enemyTransform = GameObject.Find("Enemies").transform.Find(enemyName);

            if (enemyTransform) {
                enemyTransform.GetComponent<BaseEnemy>().isDead = true;
                enemyTransform.gameObject.SetActive(false);
            }
        }

        Dictionary<string, Dictionary<string, float>> enemyLocations = saveFile.levelData[SceneManager.GetActiveScene().name].enemyLocations;

        foreach (KeyValuePair<string, Dictionary<string, float>> enemyLocation in enemyLocations) {
            Transform enemyTransform = GameObject.Find("Enemies").transform.Find(enemyLocation.Key);

            if (enemyTransform) {
                // Each location entry must contain "x", "y" and "z" keys.
                enemyTransform.transform.position = new Vector3(enemyLocation.Value["x"], enemyLocation.Value["y"], enemyLocation.Value["z"]);
            }
        }
    }

    /// <summary>
    /// Only breakables saved as opened are changed, to the broken state; the rest keep the scene's
    /// state. Without a "Breakables" container nothing is done.
    /// </summary>
    public void LoadLevelDataForBreakables (SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        GameObject breakableContainer = GameObject.Find("Breakables");

        if (breakableContainer != null) {
            Dictionary<string, Breakable.BreakableData> breakables = saveFile.levelData[SceneManager.GetActiveScene().name].breakables;

            foreach (KeyValuePair<string, Breakable.BreakableData> breakable in breakables) {
                Transform breakableTransform = breakableContainer.transform.Find(breakable.Key);

                if (breakableTransform) {
                    Breakable breakableScript = breakableTransform.GetComponent<Breakable>();
                    if (breakableScript) {
                        if (breakable.Value.isOpened) {
                            breakableScript.SetToBreaked();
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Restores wells, collectible ingredients, praying altars, click altars and summoning statues
    /// for the current scene. Any of these dictionaries may be null in the save and is then
    /// skipped.
    /// </summary>
    public void LoadLevelDataForWells (SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        GameObject wellsContainer = GameObject.Find("Wells");

        // Wells are looked up under the "Wells" container, while the other kinds are found
        // anywhere in the scene with FindObjectsOfType.
        if (wellsContainer != null) {
            Dictionary<string, Well.WellData> wells = saveFile.levelData[SceneManager.GetActiveScene().name].wells;

            if (wells != null) {
                foreach (KeyValuePair<string, Well.WellData> well in wells) {
                    Transform wellTransform = wellsContainer.transform.Find(well.Key);

                    if (wellTransform) {
                        Well wellScript = wellTransform.GetComponent<Well>();
                        if (wellScript) {
                            wellScript.wellData = well.Value;
                            wellScript.UpdateStateInstantly();
                        }
                    }
                }
            }
        }

        Dictionary<string, CollectibleIngredient.CollectibleIngredientData> collectibleIngredients = saveFile.levelData[SceneManager.GetActiveScene().name].collectibleIngredients;

        if (collectibleIngredients != null) {
            // Matching uses the GameObject name as the key, so names of these objects must be
            // unique within a scene for each to get its own state.
            CollectibleIngredient[] collectibleIngredientArray = FindObjectsOfType(typeof(CollectibleIngredient)) as CollectibleIngredient[];

            foreach (CollectibleIngredient collectibleIngredient in collectibleIngredientArray) {
                if (collectibleIngredients.ContainsKey(collectibleIngredient.gameObject.name)) {
                    collectibleIngredient.UpdateStateAfterLoad(collectibleIngredients[collectibleIngredient.gameObject.name]);
                }
            }
        }

        Dictionary<string, PrayingAltar.PrayingAltarData> prayingAltars = saveFile.levelData[SceneManager.GetActiveScene().name].prayingAltars;

        if (prayingAltars != null) {
            PrayingAltar[] prayingAltarArray = FindObjectsOfType(typeof(PrayingAltar)) as PrayingAltar[];

            foreach (PrayingAltar prayingAltar in prayingAltarArray) {
                if (prayingAltars.ContainsKey(prayingAltar.gameObject.name)) {
                    prayingAltar.UpdateStateAfterLoad(prayingAltars[prayingAltar.gameObject.name]);
                }
            }
        }

        Dictionary<string, ClickAltar.ClickAltarData> clickAltars = saveFile.levelData[SceneManager.GetActiveScene().name].clickAltars;

        if (clickAltars != null) {
            ClickAltar[] clickAltarArray = FindObjectsOfType(typeof(ClickAltar)) as ClickAltar[];

            foreach (ClickAltar clickAltar in clickAltarArray) {
                if (clickAltars.ContainsKey(clickAltar.gameObject.name)) {
                    clickAltar.UpdateStateAfterLoad(clickAltars[clickAltar.gameObject.name]);
                }
            }
        }

        Dictionary<string, SummoningStatue.SummoningStatueData> summoningStatues = saveFile.levelData[SceneManager.GetActiveScene().name].summoningStatues;

        if (summoningStatues != null) {
            SummoningStatue[] summoningStatueArray = FindObjectsOfType(typeof(SummoningStatue)) as SummoningStatue[];

            foreach (SummoningStatue summoningStatue in summoningStatueArray) {
                if (summoningStatues.ContainsKey(summoningStatue.gameObject.name)) {
                    summoningStatue.UpdateStateAfterLoad(summoningStatues[summoningStatue.gameObject.name]);
                }
            }
        }
    }

    /// <summary>
    /// A null lock dictionary ends the method early, and locks missing from it keep their scene
    /// state.
    /// </summary>
    public void LoadLevelDataForSkullGemLock (SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        Dictionary<string, SkullGemLock.SkullGemLockData> skullGemLocks = saveFile.levelData[SceneManager.GetActiveScene().name].skullGemLocks;

        if (skullGemLocks == null) {
            return;
        }

        SkullGemLock[] skullGemLockArray = FindObjectsOfType(typeof(SkullGemLock)) as SkullGemLock[];

        foreach (SkullGemLock skullGemLock in skullGemLockArray) {
            if (skullGemLocks.ContainsKey(skullGemLock.gameObject.name)) {
                skullGemLock.UpdateStateAfterLoad(skullGemLocks[skullGemLock.gameObject.name]);
            }
        }
    }

    /// <summary>
    /// GameObject.Find searches the whole scene by the saved key. Only stands saved as picked up
    /// are changed. The dictionary is read without a null check, so the save must hold it, even if
    /// empty.
    /// </summary>
    public void LoadLevelDataForSkillStands (SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        Dictionary<string, SkillStand.SkillStandData> skillStands = saveFile.levelData[SceneManager.GetActiveScene().name].skillStands;

        foreach (KeyValuePair<string, SkillStand.SkillStandData> skillStand in skillStands) {
            GameObject skillStandGameObject = GameObject.Find(skillStand.Key);

            if (skillStandGameObject) {
                SkillStand skillStandScript = skillStandGameObject.GetComponent<SkillStand>();
                if (skillStandScript) {
                    if (skillStand.Value.isPickedUp) {
                        skillStandScript.SetPickedUpState();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores secret doors, doors, door levers, trap levers and breakable wood walls. Doors and
    /// door levers are restored only when the scene has a "Doors" container, and their dictionaries
    /// must be non-null; trap levers and wood walls may be null.
    /// </summary>
    public void LoadLevelDataForDoors (SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        Dictionary<string, SecretDoor.SecretDoorData> secretDoors = saveFile.levelData[SceneManager.GetActiveScene().name].secretDoors;

        foreach (KeyValuePair<string, SecretDoor.SecretDoorData> secretDoor in secretDoors) {
            GameObject secretDoorGameObject = GameObject.Find(secretDoor.Key);

            if (secretDoorGameObject) {
                SecretDoor secretDoorScript = secretDoorGameObject.GetComponent<SecretDoor>();
                if (secretDoorScript) {
                    if (secretDoor.Value.isOpened) {
                        secretDoorScript.SetToOpenedState();
                    }
                }
            }
        }

        GameObject doorContainer = GameObject.Find("Doors");

        if (doorContainer != null) {
            Dictionary<string, Door.DoorData> doors = saveFile.levelData[SceneManager.GetActiveScene().name].doors;

            foreach (KeyValuePair<string, Door.DoorData> door in doors) {
                GameObject doorGameObject = GameObject.Find(door.Key);

                if (doorGameObject) {
                    Door doorScript = doorGameObject.GetComponent<Door>();
                    if (doorScript) {
                        if (door.Value.isOpened) {
                            doorScript.SetToOpenedState();
                        }
                    }
                }
            }

            Dictionary<string, DoorLever.DoorLeverData> doorLevers = saveFile.levelData[SceneManager.GetActiveScene().name].doorLevers;

            foreach (KeyValuePair<string, DoorLever.DoorLeverData> doorLever in doorLevers) {
                GameObject doorLeverGameObject = GameObject.Find(doorLever.Key);

                if (doorLeverGameObject) {
                    DoorLever doorLeverScript = doorLeverGameObject.GetComponent<DoorLever>();
                    if (doorLeverScript) {
                        // A saved lever position of 0 means up, and any other value means down.
                        if (doorLever.Value.position == 0) {
                            doorLeverScript.SetToUp();
                        }
                        else {
                            doorLeverScript.SetToDown();
                        }
                    }
                }
            }
        }

        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        Dictionary<string, TrapLever.TrapLeverData> trapLevers = saveFile.levelData[SceneManager.GetActiveScene().name].trapLevers;
        if (trapLevers != null) {
            foreach (KeyValuePair<string, TrapLever.TrapLeverData> trapLever in trapLevers) {
                GameObject trapLeverGameObject = GameObject.Find(trapLever.Key);

                if (trapLeverGameObject) {
                    TrapLever trapLeverScript = trapLeverGameObject.GetComponent<TrapLever>();
                    if (trapLeverScript) {
                        // Unlike doors, trap levers are set in both directions, so the saved state
                        // replaces the scene's state.
                        if (trapLever.Value.isActive) {
                            trapLeverScript.SetToActive();
                        }
                        else {
                            trapLeverScript.SetToInactive();
                        }
                    }
                }
            }
        }

        Dictionary<string, BreakableWoodWall.BreakableWoodWallData> breakableWoodWalls = saveFile.levelData[SceneManager.GetActiveScene().name].breakableWoodWalls;
        if (breakableWoodWalls != null) {
            foreach (KeyValuePair<string, BreakableWoodWall.BreakableWoodWallData> breakableWoodWallForSave in breakableWoodWalls) {
                GameObject breakableWoodWallGameObject = GameObject.Find(breakableWoodWallForSave.Key);

                if (breakableWoodWallGameObject) {
                    BreakableWoodWall breakableWoodWall = breakableWoodWallGameObject.GetComponent<BreakableWoodWall>();
                    if (breakableWoodWall) {
                        breakableWoodWall.SetStateFromSave(breakableWoodWallForSave.Value);
                    }
                }
            }
        }


    }

    /// <summary>
    /// Removes map scrolls from the floor when their id is in either the found or the picked-up
    /// list, two independent passes over the same objects.
    /// </summary>
    public void LoadLevelDataForMaps (SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        if (saveFile.foundMaps != null) { 
            ScrollOnTheFloorMap[] scrolls = FindObjectsOfType(typeof(ScrollOnTheFloorMap)) as ScrollOnTheFloorMap[];

            foreach (ScrollOnTheFloorMap scroll in scrolls) {
                if (saveFile.foundMaps.Contains(scroll.mapId)) {
                    Destroy(scroll.gameObject);
                }
            }
        }

        if (saveFile.pickedUpMaps != null) {
            ScrollOnTheFloorMap[] scrolls = FindObjectsOfType(typeof(ScrollOnTheFloorMap)) as ScrollOnTheFloorMap[];

            foreach (ScrollOnTheFloorMap scroll in scrolls) {
                if (saveFile.pickedUpMaps.Contains(scroll.mapId)) {
                    Destroy(scroll.gameObject);
                }
            }
        }

    }

    /// <summary>
    /// Same rule as maps, keyed by note id.
    /// </summary>
    public void LoadLevelDataForNotes (SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        if (saveFile.foundNotes != null) {
            ScrollOnTheFloor[] scrolls = FindObjectsOfType(typeof(ScrollOnTheFloor)) as ScrollOnTheFloor[];

            foreach (ScrollOnTheFloor scroll in scrolls) {
                if (saveFile.foundNotes.Contains(scroll.noteId)) {
                    Destroy(scroll.gameObject);
                }
            }
        }

        if (saveFile.pickedUpNotes != null) {
            ScrollOnTheFloor[] scrolls = FindObjectsOfType(typeof(ScrollOnTheFloor)) as ScrollOnTheFloor[];

            foreach (ScrollOnTheFloor scroll in scrolls) {
                if (saveFile.pickedUpNotes.Contains(scroll.noteId)) {
                    Destroy(scroll.gameObject);
                }
            }
        }

    }

    /// <summary>
    /// Same rule as maps, keyed by recipe id.
    /// </summary>
    public void LoadLevelDataForRecipes (SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        if (saveFile.foundRecipes != null) {
            MagicForgeRecipeOnFloor[] recipeScrolls = FindObjectsOfType(typeof(MagicForgeRecipeOnFloor)) as MagicForgeRecipeOnFloor[];

            foreach (MagicForgeRecipeOnFloor recipeScroll in recipeScrolls) {
                if (saveFile.foundRecipes.Contains(recipeScroll.recipeId)) {
                    Destroy(recipeScroll.gameObject);
                }
            }
        }

        if (saveFile.pickedUpRecipes != null) {
            MagicForgeRecipeOnFloor[] recipeScrolls = FindObjectsOfType(typeof(MagicForgeRecipeOnFloor)) as MagicForgeRecipeOnFloor[];

            foreach (MagicForgeRecipeOnFloor recipeScroll in recipeScrolls) {
                if (saveFile.pickedUpRecipes.Contains(recipeScroll.recipeId)) {
                    Destroy(recipeScroll.gameObject);
                }
            }
        }

    }

    /// <summary>
    /// Cleared first so a scene without saved data starts with no picked-up items.
    /// </summary>
    public void LoadLevelDataForItemsOnFloor (SaveFile saveFile) {
        pickedUpItemsOnFloorAtCurrentLevel.Clear();

        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        pickedUpItemsOnFloorAtCurrentLevel = saveFile.levelData[SceneManager.GetActiveScene().name].pickedUpItemsOnFloor;

        // Every object named in the list is destroyed, so a floor item whose name repeats
        // elsewhere in the scene removes the first match found.
        foreach (string name in pickedUpItemsOnFloorAtCurrentLevel) {
            GameObject itemGo = GameObject.Find(name);
            if (itemGo) {
                Destroy(itemGo.gameObject);
            }
        }
    }

    /// <summary>
    /// Opened chests are flagged and jump straight to their opened animation state, without playing
    /// it.
    /// </summary>
    public void LoadLevelDataForChests (SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        List<string> chests = saveFile.levelData[SceneManager.GetActiveScene().name].openedChests;

        foreach (string chestName in chests) {
            GameObject chest = GameObject.Find(chestName);

            if (chest) {
                chest.GetComponent<Chest>().isOpened = true;
                chest.GetComponent<Chest>().SetOpenedAnimationState();
            }
        }
    }

    /// <summary>
    /// Found artifacts 1 to 3 get full white colour; unfound ones keep whatever colour the scene
    /// gives them.
    /// </summary>
    void InitArtifacts () {
        if (artifactManager.IsArtifactFound(1)) {
            artifactImage1.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }

        if (artifactManager.IsArtifactFound(2)) {
            artifactImage2.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }

        if (artifactManager.IsArtifactFound(3)) {
            artifactImage3.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// Applies a whole save file after starting from the main menu: level state, NPC data, player
    /// position and facing, inventories, equipment, stats, skill bars, quests and permanent
    /// purchases. The calling scene must already be a level; on the main menu it returns at once.
    /// </summary>
    public void LoadLevelDatasAfterMainMenu (SaveFile saveFile) {
        if (SceneManager.GetActiveScene().name == "mainMenu") {
            return;
        }

        // Saves that hold only an item list get a dictionary keyed by position. Example: items [A,
        // B, C] become {0: A, 1: B, 2: C}.
        if (saveFile.inventory.itemsDictionary == null) {
            saveFile.inventory.itemsDictionary = new Dictionary<int, Item>();

            int itemIndex = 0;
            foreach (Item item in saveFile.inventory.items) {
                saveFile.inventory.itemsDictionary.Add(itemIndex, item);
                itemIndex++;
            }
        }

        // The storage inventory may be absent, and is then left alone here and below.
        if (saveFile.storageInventory != null && saveFile.storageInventory.itemsDictionary == null) {
            saveFile.storageInventory.itemsDictionary = new Dictionary<int, Item>();

            int itemIndex = 0;
            foreach (Item item in saveFile.storageInventory.items) {
                saveFile.storageInventory.itemsDictionary.Add(itemIndex, item);
                itemIndex++;
            }
        }

        AudioManager.instance.PlayAmbientMusic();

        LoadLevelDataForEnemies(saveFile);
        LoadLevelDataForChests(saveFile);
        LoadLevelDataForItemsOnFloor(saveFile);

        LoadLevelDataForDoors(saveFile);
        LoadLevelDataForBreakables(saveFile);
        LoadLevelDataForWells(saveFile);
        LoadLevelDataForSkullGemLock(saveFile);
        LoadLevelDataForSkillStands(saveFile);

        // The artifact list is set before InitArtifacts reads it to colour the images.
        artifactManager.foundArtifacts = saveFile.foundArtifacts;
        InitArtifacts();

        npcBlacksmith.npcData = saveFile.npcDataBlacksmith;
        npcGuardAtLevel3.npcData = saveFile.npcGuardAtLevel3;
        npcGuardAtLevel1.npcData = saveFile.npcGuardAtLevel1;
        npcGuardAtLevel9.npcData = saveFile.npcGuardAtLevel9;
        luckyChestVendor.npcData = saveFile.luckyChestVendor;

        ShowLevelTitle();

        // The saved facing is set first, but the quarter-turn checks below replace it when the
        // saved yaw rounds to 0, 90, 180 or 270.
        playerPrefab.transform.position = new Vector3(saveFile.playerPositionX, saveFile.playerPositionY, saveFile.playerPositionZ);
        playerPrefab.GetComponent<GridMovement>().SetFacing(saveFile.playerFacing);
        playerPrefab.transform.rotation = Quaternion.Euler(saveFile.playerRotationX, saveFile.playerRotationY, saveFile.playerRotationZ);

        GridMovement playerGridMovement = playerPrefab.GetComponent<GridMovement>();
        playerGridMovement.FinishMovingImmediately();

        //fix for facing
        if (Math.Round(playerPrefab.transform.eulerAngles.y) == 0) {
            playerPrefab.transform.rotation = Quaternion.Euler(0, 0f, 0);
            playerGridMovement.SetFacing((int) GridMovement.DirectionToFace.NORTH);
        }

        if (Math.Round(playerPrefab.transform.eulerAngles.y) == 90) {
            playerPrefab.transform.rotation = Quaternion.Euler(0, 90f, 0);
            playerGridMovement.SetFacing((int) GridMovement.DirectionToFace.EAST);
        }

        if (Math.Round(playerPrefab.transform.eulerAngles.y) == 180) {
            playerPrefab.transform.rotation = Quaternion.Euler(0, 180f, 0);
            playerGridMovement.SetFacing((int) GridMovement.DirectionToFace.SOUTH);
        }

        if (Math.Round(playerPrefab.transform.eulerAngles.y) == 270) {
            playerPrefab.transform.rotation = Quaternion.Euler(0, 270f, 0);
            playerGridMovement.SetFacing((int) GridMovement.DirectionToFace.WEST);
        }

        SetCrashlyticsValues();
        foundDiaryEntries = saveFile.foundDiaryEntries;
        if (saveFile.foundNotes != null) {
            foundNotes = saveFile.foundNotes;
        }
        if (saveFile.pickedUpNotes != null) {
            pickedUpNotes = saveFile.pickedUpNotes;
        }
        // Each LoadLevelDataFor call comes after its lists are copied in, matching the order the
        // save holds them.
        LoadLevelDataForNotes(saveFile);
        if (saveFile.foundMaps != null) {
            foundMaps = saveFile.foundMaps;
        }
        if (saveFile.pickedUpMaps != null) {
            pickedUpMaps = saveFile.pickedUpMaps;
        }
        LoadLevelDataForMaps(saveFile);

        if (saveFile.foundRecipes != null) {
            MagicForgeManager.instance.foundRecipes = saveFile.foundRecipes;
        }

        if (saveFile.pickedUpRecipes != null) {
            MagicForgeManager.instance.pickedUpRecipes = saveFile.pickedUpRecipes;
        }
        LoadLevelDataForRecipes(saveFile);


        dailyDungeonManager.LoadDataFromSave(saveFile.dailyDungeons);

        // The inventory is replaced before UpdateInventory and the currency text refresh draw it.
        inventoryManager.SetInventoryAfterLoadGame(saveFile.inventory);

        if (saveFile.storageInventory != null) {
            StorageChestManager.instance.SetInventoryAfterLoadGame(saveFile.storageInventory);
        }

        inventoryManager.UpdateInventory();
        GuiManager.instance.UpdateInventoryCurrencyText();

        characterSheetManager.itemsLeftPlayer = saveFile.itemsLeftPlayer;
        characterSheetManager.itemsRightPlayer = saveFile.itemsRightPlayer;
        characterSheetManager.UpdateItemImagesToAtlas();
        // Equipment modifiers are applied before the saved stats are loaded.
        leftPlayerManager.stat.ApplyItemModifiers(characterSheetManager.itemsLeftPlayer);
        rightPlayerManager.stat.ApplyItemModifiers(characterSheetManager.itemsRightPlayer);

        leftPlayerManager.stat.UpdateFromSave(saveFile.leftPlayerStat);
        rightPlayerManager.stat.UpdateFromSave(saveFile.rightPlayerStat);

        leftPlayerManager.AfterLoad();
        rightPlayerManager.AfterLoad();

        UpdateAvatars();

        characterSheetManager.UpdatePlayerNames();
        characterSheetManager.UpdateSheet();

        leftPlayerManager.UpdateHealthBar();
        rightPlayerManager.UpdateHealthBar();
        leftPlayerManager.UpdateManaBar();
        rightPlayerManager.UpdateManaBar();

        // Skills must be marked found before the skill bars below are rebuilt.
        skillManager.foundSkills = saveFile.foundSkills;

        // For slots 1 to 8, a slot in the saved positions gets its skill and saved cooldown; any
        // other slot is set to null. A slot present in the positions must also be present in the
        // cooldowns, or the lookup throws.
        for (int i = 1; i <= 8; i++) {
            if (saveFile.leftPlayerSkillPositions.ContainsKey(i)) {
                leftPlayerSkillSlots[i] = skillManager.GetSkillById(saveFile.leftPlayerSkillPositions[i]);

                GameObject.Find("AttackButtonSlot" + i + "Left").GetComponent<AttackButton>().SetSkill();
                GameObject.Find("AttackButtonSlot" + i + "Left").GetComponent<AttackButton>().SetCooldown(saveFile.leftPlayerSkillCooldowns[i]);
            }
            else {

                leftPlayerSkillSlots[i] = null;
                GameObject.Find("AttackButtonSlot" + i + "Left").GetComponent<AttackButton>().SetSkill();
            }

            if (saveFile.rightPlayerSkillPositions.ContainsKey(i)) {
                rightPlayerSkillSlots[i] = skillManager.GetSkillById(saveFile.rightPlayerSkillPositions[i]);

                GameObject.Find("AttackButtonSlot" + i + "Right").GetComponent<AttackButton>().SetSkill();
                GameObject.Find("AttackButtonSlot" + i + "Right").GetComponent<AttackButton>().SetCooldown(saveFile.rightPlayerSkillCooldowns[i]);
            }
            else {

                rightPlayerSkillSlots[i] = null;
                GameObject.Find("AttackButtonSlot" + i + "Right").GetComponent<AttackButton>().SetSkill();
            }
        }

        sideQuestManager.LoadQuestDataFromSave(saveFile.sideQuests);

        blacksmithInventoryLastState = saveFile.blacksmithInventoryLastState;
        isStorageChestAdditionalSpaceQuest1Completed = saveFile.isStorageChestAdditionalSpaceQuest1Completed;

        leftPlayerManager.LoadStatusEffects(saveFile.activeStatusEffectsLeftPlayer);
        rightPlayerManager.LoadStatusEffects(saveFile.activeStatusEffectsRightPlayer);

        // The permanent save file holds values kept across games: gems, slot counts, redeem codes
        // and purchase elements.
        SaveFilePermanent saveFilePermanent = SaveManager.GetCurrentPermanentSaveFile();

        gemAmount = saveFilePermanent.gemAmount;

        inventoryManager.inventory.numberOfSlots = saveFilePermanent.numberOfSlots;

        // A storage slot count of 0 becomes 15, written back into the permanent save object before
        // it is applied below.
        if (saveFilePermanent.numberOfSlotsForStorage == 0) {
            saveFilePermanent.numberOfSlotsForStorage = 15;
        }
        inventoryManager.MigrateOldNotStackableItems();

        StorageChestManager.instance.storage.numberOfSlots = saveFilePermanent.numberOfSlotsForStorage;
        StorageChestManager.instance.BuildSlots();
        StorageChestManager.instance.MigrateOldNotStackableItems();

        IAPManager.instance.usedRedeemCodes = saveFilePermanent.usedRedeemCodes;
        iapElementManager.UpdateFromSave(saveFilePermanent.iapElements);

        SetCompass();

        //RespawnAtBlacksmith() handle dead players
        if (leftPlayerManager.IsDead() && rightPlayerManager.IsDead()) {
            // If both heroes were saved dead, the load ends in a respawn, which saves and loads
            // level1.
            RespawnAtBlacksmith();
        }

        // A save made inside a daily dungeon is not resumed in place; the game loads level1
        // through the teleport handler, which needs "LevelTeleportPoint" there.
        if (dailyDungeonManager.IsDailyDungeonScene(SceneManager.GetActiveScene().name)) {
            isLevelChangingInProgress = true;
            SceneManager.sceneLoaded += SceneLoadedAfterTeleport;
            SceneManager.LoadScene("level1");
            return;
        }
    }

    void Awake () {
        // Scenes that bring a second GameManager destroy it immediately and stop before it finds
        // or changes anything.
        if (instance != null) {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(transform.gameObject);
        instance = this;

        // GameObject.Find returns only active objects, so every UI object below must be active at
        // this point; Start and the SetActive(false) calls here hide them afterwards.
        playerPrefab = GameObject.Find("PlayerPrefab");
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        //settings panel init
        settingsPanel = GameObject.Find("SettingsPanel");
        
        // fpsDisplay must be assigned before ChangeFpsDisplay runs, and that call applies the
        // stored setting.
        fpsDisplay = playerPrefab.GetComponent<FPSDisplay>();
        ChangeFpsDisplay(PlayerPrefs.GetInt("fpsDisplay", 1));

        dropdownQuality = GameObject.Find("DropdownQuality").GetComponent<Dropdown>();
        // Each dropdown gets its stored value before its listener is added, so setting the value
        // here does not call the Change method.
        dropdownQuality.value = PlayerPrefs.GetInt("quality", 1);
        dropdownQuality.onValueChanged.AddListener(delegate {
            this.ChangeQuality(dropdownQuality.value);
        });

        // The frame-rate target is applied on startup with the default index 0, which is 60 fps.
        ChangeFpsTarget(PlayerPrefs.GetInt("fpsTarget", 0));
        dropdownFpsTarget = GameObject.Find("DropdownFpsTarget").GetComponent<Dropdown>();
        dropdownFpsTarget.value = PlayerPrefs.GetInt("fpsTarget", 0);
        dropdownFpsTarget.onValueChanged.AddListener(delegate {
            this.ChangeFpsTarget(dropdownFpsTarget.value);
        });

        dropdownFpsDisplay = GameObject.Find("DropdownFpsDisplay").GetComponent<Dropdown>();
        dropdownFpsDisplay.value = PlayerPrefs.GetInt("fpsDisplay", 1);
        dropdownFpsDisplay.onValueChanged.AddListener(delegate {
            this.ChangeFpsDisplay(dropdownFpsDisplay.value);
        });

        dropdownAudio = GameObject.Find("DropdownAudio").GetComponent<Dropdown>();
        dropdownAudio.value = PlayerPrefs.GetInt("audio", 0);
        dropdownAudio.onValueChanged.AddListener(delegate {
            this.ChangeAudio(dropdownAudio.value);
        });

        // Head movement and swipe inversion are read into fields, and other code reads those
        // fields.
        headMovement = PlayerPrefs.GetInt("headMovement", 0);
        dropdownHead = GameObject.Find("DropdownHead").GetComponent<Dropdown>();
        dropdownHead.value = PlayerPrefs.GetInt("headMovement", 0);
        dropdownHead.onValueChanged.AddListener(delegate {
            this.ChangeHeadMovement(dropdownHead.value);
        });

        isSwipeInverted = PlayerPrefs.GetInt("isSwipeInverted", 0);
        dropdownSwipeInverted = GameObject.Find("DropdownSwipeInverted").GetComponent<Dropdown>();
        dropdownSwipeInverted.value = PlayerPrefs.GetInt("isSwipeInverted", 0);
        dropdownSwipeInverted.onValueChanged.AddListener(delegate {
            this.ChangeSwipeInverted(dropdownSwipeInverted.value);
        });

        dropdownLanguage = GameObject.Find("DropdownLanguage").GetComponent<Dropdown>();
        dropdownLanguage.value = PlayerPrefs.GetInt("language", 0);
        dropdownLanguage.onValueChanged.AddListener(delegate {
            this.ChangeLanguage(dropdownLanguage.value);
        });

        // Hidden only after its dropdowns have been found and wired.
        settingsPanel.SetActive(false);

        buttonSkills = GameObject.Find("ButtonSkills");
        buttonQuest = GameObject.Find("ButtonQuest");
        buttonInventory = GameObject.Find("ButtonInventory");
        buttonMenu = GameObject.Find("ButtonMenu");

        scrollsTab = GameObject.Find("ScrollsTab");
        notesTab = GameObject.Find("NotesTab");
        mapsTab = GameObject.Find("MapsTab");
        iapTab = GameObject.Find("IAPTab");
        dailyDungeonsTab = GameObject.Find("DailyDungeonsTab");
        artifactsTab = GameObject.Find("ArtifactsTab");
        artifactImage1 = GameObject.Find("ArtifactId1");
        artifactImage2 = GameObject.Find("ArtifactId2");
        artifactImage3 = GameObject.Find("ArtifactId3");
        artifactDescriptionText = GameObject.Find("ArtifactDescriptionText").GetComponent<Text>();

        overlayInfoWithBg = GameObject.Find("OverlayInfoTextWithBg");
        overlayInfoTextWithBgText = GameObject.Find("OverlayInfoTextWithBgText").GetComponent<TextMeshProUGUI>();
        overlayInfoWithBg.SetActive(false);

        betaEndOverlay = GameObject.Find("BetaEndOverlay");
        betaEndOverlay.SetActive(false);

        // Managers are created in dependency order: skillManager exists before InitAbilityPanel
        // reads it, and levelManager receives the current save file.
        itemManager = new ItemManager();
        inventoryManager = new InventoryManager();
        npcInventoryManager = new NpcInventoryManager();

        characterSheetManager = new CharacterSheetManager();
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        skillManager = new SkillManager(this);
        levelManager = new LevelManager(this, SaveManager.GetCurrentSaveFile());
        questManager = new QuestManager(this);
        noteManager = new NoteManager();

        sideQuestManager = new SideQuestManager();
        iAPBuffManager = new IAPBuffManager(this);

        artifactManager = new ArtifactManager();
        iapElementManager = new IAPElementManager();
        dailyDungeonManager = new DailyDungeonManager();

        enemyInfoPanel = GameObject.Find("EnemyInfoPanel");
        enemyInfoPanelName = enemyInfoPanel.transform.Find("EnemyName").GetComponent<Text>();
        enemyInfoPanelHpBar = enemyInfoPanel.transform.Find("EnemyHpBarBg").Find("EnemyHpBar").GetComponent<Image>();
        enemyInfoPanelAdditionalInfo = enemyInfoPanel.transform.Find("AdditionalInfo").GetComponent<Text>();
        // Child parts are read before the panel is hidden, since Find on an inactive parent does
        // not reach them.
        enemyInfoPanel.SetActive(false);

        chatWindowText = GameObject.Find("ChatWindowText").GetComponent<Text>();
        chatWindowGo = GameObject.Find("ChatWindowBg");
        leftPlayer = playerPrefab.transform.Find("LeftPlayer").gameObject;
        rightPlayer = playerPrefab.transform.Find("RightPlayer").gameObject;
        leftPlayerManager = leftPlayer.GetComponent<LeftPlayer>();
        rightPlayerManager = rightPlayer.GetComponent<RightPlayer>();

        buffPanel = GameObject.Find("BuffPanel");
        levelTitle = GameObject.Find("LevelTitle");
        levelTitle.SetActive(false);

        overlayInfoText = GameObject.Find("OverlayInfoText");
        overlayInfoText.SetActive(false);


        abilityPanelAbilities = GameObject.Find("AbilityPanelAbilities");
        mainMenuPanel = GameObject.Find("MainMenuPanel");
        inventoryPanel = GameObject.Find("InventoryPanel");
        leftSheetGO = GameObject.Find("LeftSheet");
        rightSheetGO = GameObject.Find("RightSheet");
        gameOverPanel = GameObject.Find("GameOverPanel");

        teleportPanel = GameObject.Find("TeleportPanel");
        teleportPanelContent = GameObject.Find("TeleportPanelContent");
        // The teleport list is built while the panel is active and then hidden.
        InitTeleportPanel();
        teleportPanel.SetActive(false);

        blacksmithPanel = GameObject.Find("BlacksmithPanel");
        npcPanel = GameObject.Find("NpcPanel");
        npcPanelMessage = GameObject.Find("NpcPanelMessageText").GetComponent<Text>();

        npcTalkPanel = GameObject.Find("NPCTalkPanel");
        npcTalkPanelText = GameObject.Find("NPCTalkText").GetComponent<Text>();
        npcTalkTradeButton = GameObject.Find("NpcTalkPanelTradeButton");
        npcTalkPanelNextButton = GameObject.Find("NpcTalkPanelNextButton");
        npcTalkSideQuestsButton = GameObject.Find("NpcTalkPanelSideQuestsButton");

        questPanel = GameObject.Find("QuestPanel");
        questText = GameObject.Find("QuestText").GetComponent<Text>();
        notesText = GameObject.Find("NotesText").GetComponent<TextMeshProUGUI>();
        mapsTabContainerTransform = GameObject.Find("MapsTabContainer").transform;

        // Every slot key 1 to 8 is created here, because later code indexes these dictionaries
        // directly. The left hero starts with a basic melee attack in slot 2 and the right hero in
        // slot 1.
        leftPlayerSkillSlots.Add(1, null);
        leftPlayerSkillSlots.Add(2, new BasicMeleeAttack(this));
        leftPlayerSkillSlots.Add(3, null);
        leftPlayerSkillSlots.Add(4, null);
        leftPlayerSkillSlots.Add(5, null);
        leftPlayerSkillSlots.Add(6, null);
        leftPlayerSkillSlots.Add(7, null);
        leftPlayerSkillSlots.Add(8, null);

        rightPlayerSkillSlots.Add(1, new BasicMeleeAttack(this));
        rightPlayerSkillSlots.Add(2, null);
        rightPlayerSkillSlots.Add(3, null);
        rightPlayerSkillSlots.Add(4, null);
        rightPlayerSkillSlots.Add(5, null);
        rightPlayerSkillSlots.Add(6, null);
        rightPlayerSkillSlots.Add(7, null);
        rightPlayerSkillSlots.Add(8, null);

        //NPC stuff
        npcBlacksmith = new Blacksmith(this);
        // Every NPC receives this manager; LoadLevelDatasAfterMainMenu later replaces their saved
        // data.
        npcGuardAtLevel3 = new GuardAtLevel3(this);
        npcGuardAtLevel1 = new GuardAtLevel1(this);
        npcGuardAtLevel9 = new GuardAtLevel9(this);
        luckyChestVendor = new LuckyChestVendor(this);

        hero1AvatarImage = GameObject.Find("Hero1AvatarImage").GetComponent<Image>();
        hero2AvatarImage = GameObject.Find("Hero2AvatarImage").GetComponent<Image>();

        hero1AvatarImageAbility = GameObject.Find("AbilityPanelLeftAvatar").GetComponent<Image>();
        hero2AvatarImageAbility = GameObject.Find("AbilityPanelRightAvatar").GetComponent<Image>();

        abilityPanel = GameObject.Find("AbilityPanel");
        abilitySlotsLeft = GameObject.Find("AbilitySlotsLeft");
        abilitySlotsRight = GameObject.Find("AbilitySlotsRight");
        abilityPanelPointsText = GameObject.Find("AbilityPanelPointsText").GetComponent<Text>();

        // Built while the panel is still active, then hidden.
        InitAbilityPanel();
        abilityPanel.SetActive(false);

        //Load avatar atlas
        avatarAtlas = Resources.Load("avatarAtlas") as SpriteAtlas;
        // The array is sized to the atlas sprite count so GetSprites fills it completely.
        avatarSpriteArray = new Sprite[avatarAtlas.spriteCount];
        avatarAtlas.GetSprites(avatarSpriteArray);

        foreach (Sprite sprite in avatarSpriteArray) {
            // Names containing "m_" go to the male list and all others to the female list;
            // UpdateAvatars indexes these lists with each hero's avatarIndex.
            if (sprite.name.Contains("m_")) {
                avatarSpriteArrayMale.Add(sprite);
            }
            else {
                avatarSpriteArrayFemale.Add(sprite);
            }
        }

        compassGo = GameObject.Find("Compass");
        mapsTabOverlayGo = GameObject.Find("MapsTabOverlayPanel");
        mapsTabOverlayMapImage = GameObject.Find("MapsTabOverlayPanelImage").GetComponent<Image>();

        //https://github.com/firebase/quickstart-unity/tree/master/crash
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            // Task.ContinueWith can run off Unity's main thread, so the continuation only sets a
            // flag, which Unity-side code checks later.
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available) {
                var app = Firebase.FirebaseApp.DefaultInstance;
                isFirebaseReady = true;
            }
            else {
                Debug.LogError(String.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            }
        });
    }

    public void ShowEnemyInfoPanel (BaseEnemy enemy) {
        // The name and resistance text are set once here; later health changes reach the bar
        // through UpdateEnemyInfoPanel.
        enemyInfoPanel.SetActive(true);

        enemyForInfoPanel = enemy;
        enemyInfoPanelName.text = enemy.fancyName;
        enemyInfoPanelAdditionalInfo.text = enemy.GetResistancesText();

        UpdateEnemyInfoPanel(enemy);
        GuiManager.instance.UpdateEnemyStatusEffects(enemy);
    }

    public void UpdateEnemyInfoPanel (BaseEnemy enemy) {
        if (enemyForInfoPanel == enemy) {
            // The bar fill is the ratio of current to maximum health of the tracked enemy.
            enemyInfoPanelHpBar.fillAmount = enemyForInfoPanel.healthPoints / enemyForInfoPanel.maxHealthPoints;
        }
    }

    public void HideEnemyInfoPanel (BaseEnemy enemy) {
        // An enemy that is not the one on display cannot hide the panel.
        if (enemyForInfoPanel == enemy) {
            enemyForInfoPanel = null;
            enemyInfoPanel.SetActive(false);
        }
    }

    public void ShowNpcPanelMessage (string message) {
        npcPanelMessage.text = message;
    }

    public ItemManager GetItemManager () {
        return itemManager;
    }

    public void HideTooltip () {
        LootOverlayManager.instance.CloseAll();
    }

    public void ShowTooltip (Item item) {
        LootOverlayManager.instance.ShowLoot(item);
    }

    public void OpenInventoryPanel () {
        // The panel cannot open while an item is being dragged out into the world.
        if (inventoryManager.IsDraggedToWorldInProgress()) {
            return;
        }

        inventoryManager.UpdateInventory();
        GuiManager.instance.UpdateInventoryPageButtons();
        FloatingTextManager.instance.Hide();
        CloseNpcTalkPanel();
        LootOverlayManager.instance.CloseAll();
        // Gameplay is paused, and the fade uses unscaled time via SetUpdate(true) so it still
        // runs. The open flag and the camera change wait for the fade to finish, so the world
        // stays visible behind the fade.
        Time.timeScale = 0;
        characterSheetManager.UpdateStatsText();
        inventoryPanel.SetActive(true);
        audioManager.UiCommonClick();

        inventoryPanel.GetComponent<CanvasGroup>().alpha = 0;
        inventoryPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        inventoryPanel.GetComponent<CanvasGroup>().DOFade(1f, 0.3f).SetUpdate(true).OnComplete(() => {
            isInventoryPanelOpen = true;
            mainCamera.enabled = false;
        });
    }

    public void CloseInventoryPanel () {
        inventoryManager.ClearNewItems();
        // Time resumes first because the fade-out runs on scaled time. After the fade the panel is
        // parked at x 1350 and deactivated.
        Time.timeScale = 1;
        GuiManager.instance.HideItemInfo();
        audioManager.UiCommonClick();
        mainCamera.enabled = true;

        inventoryPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.3f).OnComplete(() => {
            inventoryPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(1350, 0);
            isInventoryPanelOpen = false;
            inventoryPanel.SetActive(false);
        });

        // Runs at once, before the fade ends, so no drag survives closing.
        inventoryManager.ClearDraggableItem();
    }

    /// <summary>
    /// For dragging an item into the world: time resumes and the panel slides up to y 1015 rather
    /// than being hidden, and MoveInventoryPanel can bring it back.
    /// </summary>
    public void CloseInventoryPanelForWorldDrag () {
        Time.timeScale = 1;
        mainCamera.enabled = true;

        inventoryPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 1015f), 0.4f).OnComplete(() => {
            isInventoryPanelOpen = false;
        }).SetUpdate(true);
    }

    public void MoveInventoryPanel (Vector2 position) {
        inventoryPanel.GetComponent<RectTransform>().anchoredPosition = position;
    }

    public void ToggleInventoryPanel () {
        // Reads isInventoryPanelOpen, which changes only after fades complete.
        audioManager.UiCommonClick();

        if (isInventoryPanelOpen) {
            CloseInventoryPanel();
        }
        else {
            OpenInventoryPanel();
        }
    }

    /// <summary>
    /// Returns the key of the first slot holding skillId, or -1 if none; any position other than
    /// "left" searches the right bar.
    /// </summary>
    private int GetSkillSlotAtPlayerBar (int skillId, string playerPosition) {
        int slotPosition = -1;

        if (playerPosition == "left") {
            foreach (KeyValuePair<int, Skill> skillForSlot in leftPlayerSkillSlots) {
                if (skillForSlot.Value != null && skillForSlot.Value.id == skillId) {
                    slotPosition = skillForSlot.Key;
                    break;
                }
            }
        }
        else {
            foreach (KeyValuePair<int, Skill> skillForSlot in rightPlayerSkillSlots) {
                if (skillForSlot.Value != null && skillForSlot.Value.id == skillId) {
                    slotPosition = skillForSlot.Key;
                    break;
                }
            }
        }

        return slotPosition;
    }

    /// <summary>
    /// Moves or places a skill in a bar slot. It refuses while either the skill's current slot or
    /// the target slot is on cooldown, clears the old slot so the skill sits in one place, resets
    /// the skill to level 1 and binds it to that hero's stats. The attack button and ability
    /// dropzone are refreshed for each changed slot. Example: skill 5 in left slot 3 dropped on
    /// slot 6 empties slot 3 and fills slot 6.
    /// </summary>
    public void ReplaceSkillAtSlot (int skillId, int slotPosition, string playerPosition) {
        Skill skill = skillManager.GetSkillById(skillId);
        string slotSuffix = string.Empty;

        if (playerPosition == "left") {
            slotSuffix = "Left";
            int oldSlotPosition = GetSkillSlotAtPlayerBar(skillId, playerPosition);

            if (oldSlotPosition != -1 && GameObject.Find("AttackButtonSlot" + oldSlotPosition + slotSuffix).GetComponent<AttackButton>().isOnCooldown()) {
                ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You can't change ability while it's on cooldown."));
                return;
            }

            if (GameObject.Find("AttackButtonSlot" + slotPosition + slotSuffix).GetComponent<AttackButton>().isOnCooldown()) {
                ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You can't change ability while it's on cooldown."));
                return;
            }

            if (oldSlotPosition != -1) {
                leftPlayerSkillSlots[oldSlotPosition] = null;
                GameObject.Find("AttackButtonSlot" + oldSlotPosition + slotSuffix).GetComponent<AttackButton>().SetSkill();
                GameObject.Find("AbilitySlot" + oldSlotPosition + slotSuffix).GetComponent<AbilityDropzone>().SetAbility(null);
            }

            skill.currentLevel = 1;
            skill.playerStat = leftPlayerManager.stat;
            // Whatever the target slot held is overwritten; if it was a passive skill, HandleBuffs
            // removes its buff on the next Update once the skill is on neither bar.
            leftPlayerSkillSlots[slotPosition] = skill;
            GameObject.Find("AttackButtonSlot" + slotPosition + slotSuffix).GetComponent<AttackButton>().SetSkill();
            GameObject.Find("AbilitySlot" + slotPosition + slotSuffix).GetComponent<AbilityDropzone>().SetAbility(leftPlayerSkillSlots[slotPosition]);
        }
        else {
            slotSuffix = "Right";
            int oldSlotPosition = GetSkillSlotAtPlayerBar(skillId, playerPosition);

            if (oldSlotPosition != -1 && GameObject.Find("AttackButtonSlot" + oldSlotPosition + slotSuffix).GetComponent<AttackButton>().isOnCooldown()) {
                ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You can't change ability while it's on cooldown."));
                return;
            }

            if (GameObject.Find("AttackButtonSlot" + slotPosition + slotSuffix).GetComponent<AttackButton>().isOnCooldown()) {
                ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You can't change ability while it's on cooldown."));
                return;
            }

            if (oldSlotPosition != -1) {
                rightPlayerSkillSlots[oldSlotPosition] = null;
                GameObject.Find("AttackButtonSlot" + oldSlotPosition + slotSuffix).GetComponent<AttackButton>().SetSkill();
                GameObject.Find("AbilitySlot" + oldSlotPosition + slotSuffix).GetComponent<AbilityDropzone>().SetAbility(null);
            }

            skill.currentLevel = 1;
            skill.playerStat = rightPlayerManager.stat;
            rightPlayerSkillSlots[slotPosition] = skill;
            GameObject.Find("AttackButtonSlot" + slotPosition + slotSuffix).GetComponent<AttackButton>().SetSkill();
            GameObject.Find("AbilitySlot" + slotPosition + slotSuffix).GetComponent<AbilityDropzone>().SetAbility(rightPlayerSkillSlots[slotPosition]);
        }

        // A newly slotted passive skill gets its buff and stat modifiers right away.
        AddPassiveSkillsToActiveBuffs();
    }

    public void SetCrashlyticsValues () {
        // Skipped until the Firebase dependency check in Awake has succeeded.
        if (!isFirebaseReady) {
            return;
        }

        Firebase.Crashlytics.Crashlytics.SetCustomKey("CurrentLevel", SceneManager.GetActiveScene().name);
        Firebase.Crashlytics.Crashlytics.SetCustomKey("PlayerPos", "x:" + playerPrefab.transform.position.x + " y:" + playerPrefab.transform.position.y + " z:" + playerPrefab.transform.position.z);
    }

    /// <summary>
    /// Completes a walk-in level change: the player is placed at the remembered start point, or
    /// "LevelStartPoint" when none was given, and saved level state is reapplied.
    /// </summary>
    private void SceneLoadedAfterLevelChangeFromPlayerMovement (Scene scene, LoadSceneMode mode) {
        ResetBlacksmithInventory();

        SceneManager.sceneLoaded -= SceneLoadedAfterLevelChangeFromPlayerMovement;

        GameObject levelStartPointGameObject;

        // The start point must exist in the new scene, because its transform is used without a
        // null check.
        if (startingPointForLoadedLevel != string.Empty) {
            levelStartPointGameObject = GameObject.Find(startingPointForLoadedLevel);
        }
        else {
            levelStartPointGameObject = GameObject.Find("LevelStartPoint");
        }
        playerPrefab.transform.position = new Vector3(levelStartPointGameObject.transform.position.x, playerPrefab.transform.position.y, levelStartPointGameObject.transform.position.z);
        playerPrefab.transform.rotation = levelStartPointGameObject.transform.rotation;

        GridMovement playerGridMovement = playerPrefab.transform.GetComponent<GridMovement>();

        //fix for facing
        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 0) {
            playerGridMovement.SetFacing((int) GridMovement.DirectionToFace.NORTH);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 90) {
            playerGridMovement.SetFacing((int) GridMovement.DirectionToFace.EAST);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 180) {
            playerGridMovement.SetFacing((int) GridMovement.DirectionToFace.SOUTH);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 270) {
            playerGridMovement.SetFacing((int) GridMovement.DirectionToFace.WEST);
        }

        SetCrashlyticsValues();

        // Clears held movement buttons so a press from the previous scene does not carry on.
        GameObject.Find("Forward").GetComponent<UiButtons>()._pressed = false;
        GameObject.Find("Back").GetComponent<UiButtons>()._pressed = false;
        ResetVariablesAfterLevelChange();

        SaveFile saveFile = SaveManager.GetCurrentSaveFile();
        if (saveFile != null) {
            // As in the teleport handler, enemy kills and positions are restored only in the
            // challenge scene.
            if (SceneManager.GetActiveScene().name == "level_challenge") {
                LoadLevelDataForEnemies(saveFile);
            }
            HideAlreadyKilledBosses(saveFile);

            LoadLevelDataForChests(saveFile);
            LoadLevelDataForItemsOnFloor(saveFile);

            LoadLevelDataForDoors(saveFile);
            LoadLevelDataForBreakables(saveFile);
            LoadLevelDataForSkillStands(saveFile);

            LoadLevelDataForNotes(saveFile);
            LoadLevelDataForMaps(saveFile);
            LoadLevelDataForWells(saveFile);
            LoadLevelDataForSkullGemLock(saveFile);

            LoadLevelDataForRecipes(saveFile);
        }
        else {
            Debug.Log("SaveFile is missing!!");
        }

        ShowLevelTitle();

        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;
        if (scene.name != "level1") {
            AddChatLine("<color=#ffcc00ff>" + LocalizationManager.GetTranslation("Dynamic/Enemies respawned!") + "</color>");
        }

        // The flag clears before the compass update, once the scene is ready.
        isLevelChangingInProgress = false;

        SetCompass();
    }

    /// <summary>
    /// For each killed enemy whose name contains "Boss" (case-sensitive), found under "Enemies",
    /// both drop chances are set to 5. The boss stays active, since this method changes only those
    /// two values.
    /// </summary>
    void HideAlreadyKilledBosses (SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            return;
        }

        List<string> enemyNames = saveFile.levelData[SceneManager.GetActiveScene().name].killedEnemies;

        foreach (string enemyName in enemyNames) {
            if (enemyName.Contains("Boss")) {
                Transform enemyTransform = GameObject.Find("Enemies").transform.Find(enemyName);

                if (enemyTransform) {
                    enemyTransform.GetComponent<BaseEnemy>().dropPercentage = 5;
                    enemyTransform.GetComponent<BaseEnemy>().additionalDropsPercentage = 5;
                }
            }
        }
    }

    public void SkillPickedUp (int skillId) {
        // Marked found first, so the Abilities panel can show it, and then announced in chat and
        // in the overlay for 4 seconds.
        skillManager.AddSkillToFound(skillId);
        Skill skill = skillManager.GetSkillById(skillId);
        AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/You found x ability"), skill.name));
        ShowOverlayInfoText(string.Format(LocalizationManager.GetTranslation("Dynamic/You found x ability"), skill.name), 4f);
    }
		
    // Use this for initialization
    void Start () {
        // Start runs after every Awake, so panels that had to stay active for Find in Awake are
        // hidden here.
        SetDragThreshold();

        AddChatLine(LocalizationManager.GetTranslation("Dynamic/Welcome to Moonshades") + " " + Application.version);
        inventoryPanel.SetActive(false);
        npcPanel.SetActive(false);
        npcTalkPanel.SetActive(false);
        teleportPanel.SetActive(false);
        mainMenuPanel.SetActive(false);
        gameOverPanel.SetActive(false);
        questPanel.SetActive(false);
        mapsTabOverlayGo.SetActive(false);

        audioManager.PlayAmbientMusic();
        audioManager.PlayAmbientTorch();

        // Passive skills already on the bars get their buffs before the first HandleBuffs call
        // below.
        AddPassiveSkillsToActiveBuffs();

        inventoryManager.BuildInventorySlots();
        npcInventoryManager.BuildSlots();
        HandleBuffs();
    }

    private void SetDragThreshold () {
        //https://gamedev.stackexchange.com/questions/161871/difference-between-1-inch-on-iphone-and-ipad
        int dragThreshold = 6;

        // Scales a 6-pixel drag threshold by screen density against a 160 dpi baseline. Example:
        // 480 dpi gives 18 pixels. When Screen.dpi is 0, the result falls back to 6.
        EventSystem.current.pixelDragThreshold = Mathf.Max(dragThreshold, (int) (dragThreshold * Screen.dpi / 160f));
    }


    /// <summary>
    /// For each passive skill on either bar without a buff for that bar side, adds a buff and
    /// applies the skill's stat modifiers to both heroes. The check uses skill id and side
    /// together, so the same passive on both bars gets two buffs and its modifiers twice.
    /// </summary>
    private void AddPassiveSkillsToActiveBuffs () {
        foreach (KeyValuePair<int, Skill> skillForSlot in leftPlayerSkillSlots) {
            if (skillForSlot.Value == null) {
                continue;
            }
            if (skillForSlot.Value.skillType == Skill.SkillType.Passive) {
                bool isBuffAlreadyPresent = false;
                // Iterates a copy; AddBuff appends to activeBuffs only after this inner loop, but
                // the copy keeps the loop independent of the list.
                foreach (GameObject buffGameObject in activeBuffs.ToList()) {
                    if (buffGameObject.GetComponent<ActiveBuff>().skill.id == skillForSlot.Value.id && buffGameObject.GetComponent<ActiveBuff>().playerPosition == "left") {
                        isBuffAlreadyPresent = true;
                    }
                }

                if (!isBuffAlreadyPresent) {
                    AddBuff(skillForSlot.Value, "left");
                    leftPlayerManager.stat.ApplyModifiers(skillForSlot.Value.statModifiers);
                    rightPlayerManager.stat.ApplyModifiers(skillForSlot.Value.statModifiers);
                }
            }
        }

        foreach (KeyValuePair<int, Skill> skillForSlot in rightPlayerSkillSlots) {
            if (skillForSlot.Value == null) {
                continue;
            }
            if (skillForSlot.Value.skillType == Skill.SkillType.Passive) {
                bool isBuffAlreadyPresent = false;
                foreach (GameObject buffGameObject in activeBuffs.ToList()) {
                    if (buffGameObject.GetComponent<ActiveBuff>().skill.id == skillForSlot.Value.id && buffGameObject.GetComponent<ActiveBuff>().playerPosition == "right") {
                        isBuffAlreadyPresent = true;
                    }
                }

                if (!isBuffAlreadyPresent) {
                    AddBuff(skillForSlot.Value, "right");
                    leftPlayerManager.stat.ApplyModifiers(skillForSlot.Value.statModifiers);
                    rightPlayerManager.stat.ApplyModifiers(skillForSlot.Value.statModifiers);
                }
            }
        }
    }

    void FixedUpdate () {

    }

    // Update is called once per frame
    void Update () {
        // Runs every frame, so buff timers and buff removal follow skill-bar changes within one
        // frame.
        HandleBuffs();
    }

    void checkBuffs () {
    }

    private void HandleBuffs () {
        // Iterates a copy, because buffs are removed from activeBuffs inside the loop.
        foreach (GameObject buffGameObject in activeBuffs.ToList()) {
            bool isBuffStillPresentInSkillSlots = false;

            // A buff survives while its skill id sits on either bar, whichever side the buff was
            // created for.
            int skillSlotPosition = GetSkillSlotAtPlayerBar(buffGameObject.GetComponent<ActiveBuff>().skill.id, "left");

            if (skillSlotPosition != -1) {
                isBuffStillPresentInSkillSlots = true;
            }

            skillSlotPosition = GetSkillSlotAtPlayerBar(buffGameObject.GetComponent<ActiveBuff>().skill.id, "right");

            if (skillSlotPosition != -1) {
                isBuffStillPresentInSkillSlots = true;
            }

            if (!isBuffStillPresentInSkillSlots) {
                activeBuffs.Remove(buffGameObject);
                Destroy(buffGameObject);
                continue;
            }

            // Passive buffs never expire by time.
            if (buffGameObject.GetComponent<ActiveBuff>().skill.skillType == Skill.SkillType.Passive) {
                continue;
            }

            // A timed buff expires once its creation time plus its length is below Time.time.
            // Otherwise its label shows the seconds left to one decimal. Example: created at 10 s,
            // 8 s long, now 15.37 s, so it shows 2.6. Time.time is scaled, so a pause stops the
            // countdown.
            if (buffGameObject.GetComponent<ActiveBuff>().createdAt + buffGameObject.GetComponent<ActiveBuff>().skill.GetBuffLengthInSeconds() < Time.time) {
                Destroy(buffGameObject);
                activeBuffs.Remove(buffGameObject);
            }
            else {
                buffGameObject.transform.Find("Time").GetComponent<Text>().text = (buffGameObject.GetComponent<ActiveBuff>().skill.GetBuffLengthInSeconds() - (Time.time - buffGameObject.GetComponent<ActiveBuff>().createdAt)).ToString("0.0");
            }
        }
    }

    public void AddBuff (Skill skill, string playerPosition) {
        // Loaded from Resources on each call; the element is named after the skill and side, shows
        // the skill's icon from skillsAtlas, and records side, start time and skill.
        UnityEngine.Object resource = Resources.Load("BuffElement");
        GameObject buffGameObject = Instantiate(resource, Vector3.zero, Quaternion.identity) as GameObject;
        buffGameObject.name = "Buff_" + skill.name + "_" + playerPosition;
        buffGameObject.transform.Find("BuffImage").GetComponent<Image>().sprite = skillsAtlas.GetSprite(skill.image);
        buffGameObject.GetComponent<ActiveBuff>().playerPosition = playerPosition;
        buffGameObject.GetComponent<ActiveBuff>().createdAt = Time.time;
        buffGameObject.GetComponent<ActiveBuff>().skill = skill;
        buffGameObject.transform.SetParent(buffPanel.transform);
        // Scale is reset after parenting, because SetParent keeps the world scale and could leave
        // the element resized inside the panel.
        buffGameObject.transform.localScale = new Vector3(1f, 1f, 1f);

        // Passive buffs hide their timer label since they do not count down.
        if (skill.skillType == Skill.SkillType.Passive) {
            buffGameObject.transform.Find("Time").GetComponent<Text>().enabled = false;
        }

        activeBuffs.Add(buffGameObject);
    }

    /// <summary>
    /// Adds up the damage bonus of every active buff, whichever hero it was created for; the caller
    /// supplies the base damage each buff scales from.
    /// </summary>
    public float GetActiveBuffsAdditionalDamage (float baseDamage) {
        float addedDamage = 0;
        foreach (GameObject buffGameObject in activeBuffs.ToList()) {
            addedDamage += buffGameObject.GetComponent<ActiveBuff>().skill.GetDamageModifier(baseDamage);
        }
        return addedDamage;
    }

    /// <summary>
    /// Returns a new Stat holding only summed defense and power from all buffs; other fields keep
    /// their default values.
    /// </summary>
    public Stat GetActiveBuffsStatModifiers (Stat baseStat) {
        Stat stat = new Stat();

        foreach (GameObject buffGameObject in activeBuffs.ToList()) {
            Stat addedStat = buffGameObject.GetComponent<ActiveBuff>().skill.GetStatModifier(baseStat);
            stat.defense += addedStat.defense;
            stat.power += addedStat.power;
        }
        return stat;
    }

    public bool IsDetectHiddenDoorsBuffActive () {
        foreach (GameObject buffGameObject in activeBuffs.ToList()) {
            if (buffGameObject.GetComponent<ActiveBuff>().skill.id == 16) { //detect doors id
                return true;
            }
        }

        return false;
    }

    public int getLevelForSkill (int skillId, string playerPosition) {
        int skillLevel = 1;
        if (playerPosition == "left") {
            skillLevel = leftPlayerSkillLevels[skillId];
        }
        else {
            skillLevel = rightPlayerSkillLevels[skillId];
        }
        return skillLevel;
    }

    /// <summary>
    /// slotId must be 1 to 8, the keys created in Awake, or the lookup throws; an empty slot
    /// returns null.
    /// </summary>
    public Skill getSkillForSlot (int slotId, string playerPosition) {
        Skill skill;
        if (playerPosition == "left") {
            skill = leftPlayerSkillSlots[slotId];
        }
        else {
            skill = rightPlayerSkillSlots[slotId];
        }

        return skill;
    }

    /// <summary>
    /// Both heroes take the same amount.
    /// </summary>
    public void HealAllPlayer (float healAmount) {
        leftPlayerManager.AddHp(healAmount);
        rightPlayerManager.AddHp(healAmount);
    }

    public void DamageAllPlayer (float damage) {
        leftPlayerManager.Hurt(damage, true);
        rightPlayerManager.Hurt(damage, true);
    }

    public void DamageAllPlayerForPercentage (float percentage) {
        leftPlayerManager.HurtPercentage(percentage, true);
        rightPlayerManager.HurtPercentage(percentage, true);
    }

    /// <summary>
    /// With both heroes alive, the nearer one is hurt, but if their distances to the enemy differ
    /// by less than 2 units the target is a coin flip, since Range(0, 2) gives 0 or 1. Example: 3.0
    /// and 4.5 units is a coin flip; 2 and 5 hits the left hero. With one hero dead, the living one
    /// is hurt; with both dead, the right hero is. Returns Hurt's result.
    /// </summary>
    public bool DamageClosestPlayer (float damage, Transform enemyTransform) {
        float leftplayerDist = Vector3.Distance(enemyTransform.position, leftPlayer.transform.position);
        float rightplayerDist = Vector3.Distance(enemyTransform.position, rightPlayer.transform.position);

        bool isAlive = false;

        if (!leftPlayerManager.IsDead() && !rightPlayerManager.IsDead()) {
            if (Mathf.Abs(leftplayerDist - rightplayerDist) < 2) {
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    isAlive = leftPlayerManager.Hurt(damage, true);
                }
                else {
                    isAlive = rightPlayerManager.Hurt(damage, true);
                }
            }
            else if (leftplayerDist <= rightplayerDist) {
                isAlive = leftPlayerManager.Hurt(damage, true);
            }
            else {
                isAlive = rightPlayerManager.Hurt(damage, true);

            }
        }
        else {
            if (!leftPlayerManager.IsDead()) {
                isAlive = leftPlayerManager.Hurt(damage, true);
            }
            else {
                isAlive = rightPlayerManager.Hurt(damage, true);
            }
        }

        return isAlive;
    }

    /// <summary>
    /// Duplicates are ignored so each enemy appears once.
    /// </summary>
    public void AddEnemyToInSight (BaseEnemy enemy) {
        if (!enemiesInSight.Contains(enemy)) {
            enemiesInSight.Add(enemy);
        }
    }

    public void RemoveEnemyFromInSight (BaseEnemy enemy) {
        if (enemiesInSight.Contains(enemy)) {
            enemiesInSight.Remove(enemy);
        }
    }

    /// <summary>
    /// The angle is measured from a point 1 unit above the player to the enemy, against the
    /// player's forward. A new enemy is added below 90 degrees, and one already listed is removed
    /// above 90. At exactly 90 the list is left as it is.
    /// </summary>
    public void AddEnemyToAttackRange (BaseEnemy enemy) {
        if (!enemiesInAttackRange.Contains(enemy)) {
            Vector3 playerToWaypoint = (enemy.transform.position) - (playerPrefab.transform.position + new Vector3(0, 1f, 0));
            float angle = Vector3.Angle(playerToWaypoint, playerPrefab.transform.forward);

            if (angle < maxAngleToAttack) {
                enemiesInAttackRange.Add(enemy);
            }
        }
        else {
            Vector3 playerToWaypoint = (enemy.transform.position) - (playerPrefab.transform.position + new Vector3(0, 1f, 0));
            float angle = Vector3.Angle(playerToWaypoint, playerPrefab.transform.forward);

            if (angle > maxAngleToAttack) {
                RemoveEnemyFromAttackRange(enemy);
            }
        }
    }

    public void RemoveEnemyFromAttackRange (BaseEnemy enemy) {
        if (enemiesInAttackRange.Contains(enemy)) {
            enemiesInAttackRange.Remove(enemy);
        }
    }
		
    public void DealDamageToAllEnemiesInRangeFromPosition (Vector3 spellPosition, float damage, Skill skill, int maxEnemyCountToDamage = 3) {
        // Area damage around a point: each object tagged "enemy" within 4.5 units and not dead is
        // hurt, stopping after maxEnemyCountToDamage hits (3 by default). Order follows
        // FindGameObjectsWithTag, not distance. Every tagged object must carry a BaseEnemy.
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("enemy");

        if (gameObjects.Length == 0) {
            return;
        }

        int damagedEnemyCount = 0;

        foreach (GameObject enemyGo in gameObjects) {
            if (Vector3.Distance(spellPosition, enemyGo.transform.position) < 4.5f && !enemyGo.GetComponent<BaseEnemy>().isDead) {
                enemyGo.GetComponent<BaseEnemy>().Hurt(damage, skill, true, false, true);
                damagedEnemyCount++;
            }

            if (damagedEnemyCount >= maxEnemyCountToDamage) {
                break;
            }
        }
    }

    public void DealDamageToAllEnemiesInRange (float damage, Skill skill, int maxEnemyCountToDamage = 3) {
        // Hurts the first maxEnemyCountToDamage enemies in attack-range order; it iterates a copy
        // so the list can change during the Hurt calls without breaking the loop.
        int damagedEnemyCount = 0;

        foreach (BaseEnemy enemy in enemiesInAttackRange.ToList()) {
            enemy.Hurt(damage, skill, true, false, true);
            damagedEnemyCount++;

            if (damagedEnemyCount >= maxEnemyCountToDamage) {
                break;
            }
        }
    }

    /// <summary>
    /// Returns whether a target existed; the target is the nearest enemy in attack range to the
    /// attacking hero.
    /// </summary>
    public bool DealDamageToClosestEnemyInRange (float damage, Transform attackingPlayerTransform, Skill skill, bool isCritical = false) {
        bool isEnemyInRange = false;
        BaseEnemy closestEnemy = GetClosestEnemy(attackingPlayerTransform);

        if (closestEnemy != null) {
            isEnemyInRange = true;
            closestEnemy.Hurt(damage, skill, true, isCritical, true);
        }

        return isEnemyInRange;
    }

    private Transform GetClosestEnemyInSightOrCollider () {
        Transform tMin = null;
        float minDist = Mathf.Infinity;
        Vector3 currentPos = playerPrefab.transform.position;
        foreach (BaseEnemy enemy in enemiesInSight) {
            float dist = Vector3.Distance(enemy.gameObject.transform.position, currentPos);
            if (dist < minDist) {
                tMin = enemy.transform;
                minDist = dist;
            }
        }

        //looking for objects with wall tag
        if (tMin == null) {
            float maxDistance = 100f;
            RaycastHit hit;

            if (Physics.Raycast(playerPrefab.transform.position + new Vector3(0, 1f, 0), transform.forward, out hit, maxDistance)) {
                if (hit.collider.tag == "wall") {
                    tMin = hit.transform;
                }

                Debug.DrawRay(playerPrefab.transform.position + new Vector3(0, 1f, 0), transform.forward * maxDistance, Color.green);
            }
        }

        return tMin;
    }

    public GameObject GetClosestEnemyGameObjectInSight () {
        // The numeric layers are combined into one mask so the ray below stops only on player or
        // monster colliders.
        int playerMask = 1 << 9; // player layer is 9
        int monsterMask = 1 << 10; // monster layer is 10

        int mask = playerMask | monsterMask;

        float minDist = Mathf.Infinity;
        GameObject closestEnemy = null;

        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("enemy");

        // An enemy becomes the best candidate only if it is nearer than the current best, lies
        // within 65 degrees of the player's forward, and a ray toward a point 1 unit above it, at
        // most 30 units long, first hits something tagged "enemy".
        foreach (GameObject enemyGo in gameObjects) {

            float dist = Vector3.Distance(playerPrefab.transform.position, enemyGo.transform.position);

            if (dist < minDist) {
                Vector3 playerToWaypoint = (enemyGo.transform.position + new Vector3(0, 1f, 0) - playerPrefab.transform.position);
                float angle = Vector3.Angle(playerToWaypoint, playerPrefab.transform.forward);

                if (angle > 65f) {
                    continue;
                }

                RaycastHit hit;
                if (Physics.Raycast(playerPrefab.transform.position, playerToWaypoint, out hit, 30f, mask)) {
                    if (hit.collider.tag == "enemy") {
                        minDist = dist;
                        closestEnemy = enemyGo;
                    }
                }
            }
        }

        return closestEnemy;
    }

    /// <summary>
    /// Nearest enemy to the given transform among those in attack range, or null when none are
    /// listed.
    /// </summary>
    public BaseEnemy GetClosestEnemy (Transform playerTransform) {
        BaseEnemy tMin = null;
        float minDist = Mathf.Infinity;
        Vector3 currentPos = playerTransform.position;

        foreach (BaseEnemy enemy in enemiesInAttackRange) {
            if (enemy.gameObject != null) {
                float dist = Vector3.Distance(enemy.gameObject.transform.position, currentPos);
                if (dist < minDist) {
                    tMin = enemy;
                    minDist = dist;
                }
            }
        }
        return tMin;
    }

    public void AddChatLine (string line) {
        // Keeps the newest 10 lines: the 11th line drops the oldest. The text is rebuilt from all
        // rows with each line prefixed by a newline, so the shown text starts with a blank line.
        if (chatRows.Count >= 10) {
            chatRows.RemoveAt(0);
        }

        chatRows.Add(line);
        string chatText = string.Empty;

        foreach (string chatLine in chatRows) {
            chatText += "\n" + chatLine;
        }

        chatWindowText.text = chatText;
    }

    /// <summary>
    /// True when any UI element lies under the current mouse or touch position reported by
    /// Input.mousePosition.
    /// </summary>
    public bool IsPointerOverUIObject () {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    public void OnApplicationQuit () {
    }

    /// <summary>
    /// These four methods skip ids already present and put new ids first, so lists read newest
    /// first.
    /// </summary>
    public void NoteFound (int id) {
        if (!foundNotes.Contains(id)) {
            foundNotes.Insert(0, id);
        }
    }

    public void NotePickedUp (int id) {
        if (!pickedUpNotes.Contains(id)) {
            pickedUpNotes.Insert(0, id);
        }
    }

    public void MapFound (string id) {
        if (!foundMaps.Contains(id)) {
            foundMaps.Insert(0, id);
        }
    }

    public void MapPickedUp (string id) {
        if (!pickedUpMaps.Contains(id)) {
            pickedUpMaps.Insert(0, id);
        }
    }

    /// <summary>
    /// Appended at the end and not duplicated; the list is the one saved for the current level.
    /// </summary>
    public void ItemOnFloorPickedUp (string name) {
        if (!pickedUpItemsOnFloorAtCurrentLevel.Contains(name)) {
            pickedUpItemsOnFloorAtCurrentLevel.Add(name);
        }
    }

    public List<string> GetPickedUpItemsAtCurrentLevel () {
        return pickedUpItemsOnFloorAtCurrentLevel;
    }

    public void ShowOverlayInfoText (string text, float showTime = 2.5f) {
        // Completing the previous fade with its callbacks hides the old text at once, so a new
        // message replaces it and never overlaps it.
        overlayInfoTextTween2.Complete(true);
        overlayInfoText.GetComponent<Text>().text = text;
        overlayInfoText.GetComponent<CanvasGroup>().alpha = 1;
        overlayInfoText.SetActive(true);
        // After showTime seconds the text fades out over 0.5 seconds on unscaled time, so messages
        // still disappear while the game is paused.
        overlayInfoTextTween2 = overlayInfoText.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).SetUpdate(true).SetDelay(showTime).OnComplete(() => {
            overlayInfoText.SetActive(false);
        });

    }

    public void HideOverlayInfoText () {
        overlayInfoTextTween2.Complete(true);
        overlayInfoText.SetActive(false);
    }

    public void ShowLevelTitle () {
        // Both title tweens are completed first, so a quick second level change restarts the
        // sequence cleanly.
        levelTitleTween.Complete(true);
        levelTitleTween2.Complete(true);

        Level currentLevel = levelManager.GetLevelById(SceneManager.GetActiveScene().name);
        levelTitle.GetComponent<Text>().text = LocalizationManager.GetTranslation("Level/" + currentLevel.id);

        levelTitle.GetComponent<CanvasGroup>().alpha = 0;
        levelTitle.SetActive(true);
        // Fades in over 1 s after a 1 s delay, holds 1.5 s, then fades out over 0.5 s and hides:
        // about 4 seconds in all, on scaled time.
        levelTitleTween = levelTitle.GetComponent<CanvasGroup>().DOFade(1f, 1f).SetDelay(1f).OnComplete(() => {
            levelTitleTween2 = levelTitle.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).SetDelay(1.5f).OnComplete(() => {
                levelTitle.SetActive(false);
            });
        });
    }

    public void giveXpToPlayers (int xpAmount) {
        // Doubling applies before the random roll.
        if (ConsumableBuffManager.instance.IsDoubleXpActive()) {
            xpAmount *= 2;
        }

        if (!leftPlayerManager.IsDead()) {
            // The int Range excludes the top, so gain runs from xpAmount to one below
            // (int)(xpAmount * 1.2), and the gemstone bonus is then added as a percentage.
            // Example: 200 XP rolls 200 to 239; 220 with a 10% bonus gives 242. For 4 XP the top
            // is (int)4.8 = 4, and Range(4, 4) returns 4.
            int gainedXp = UnityEngine.Random.Range(xpAmount, (int) (xpAmount * 1.2f));
            gainedXp += (int) (gainedXp * (leftPlayerManager.GetExperienceFromGemstones() / 100f));

            AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/X got y experience points."), leftPlayerManager.stat.name, gainedXp));
            leftPlayerManager.AddXp(gainedXp);
        }

        // Each living hero rolls separately, so the two can gain different amounts; dead heroes
        // gain nothing.
        if (!rightPlayerManager.IsDead()) {
            int gainedXp = UnityEngine.Random.Range(xpAmount, (int) (xpAmount * 1.2f));
            gainedXp += (int) (gainedXp * (rightPlayerManager.GetExperienceFromGemstones() / 100f));
            AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/X got y experience points."), rightPlayerManager.stat.name, gainedXp));
            rightPlayerManager.AddXp(gainedXp);
        }
    }

    public void OpenSettingsPanel () {
        settingsPanel.SetActive(true);
        // Closing the main menu resumes time before the settings panel slides in.
        CloseMainMenuPanel();
        settingsPanel.GetComponent<RectTransform>().DOAnchorPosX(0, 0.3f);
    }

    public void CloseSettingsPanel () {
        audioManager.UiCommonClick();
        // Slides off to x -1360 on unscaled time, then deactivates.
        settingsPanel.GetComponent<RectTransform>().DOAnchorPosX(-1360f, 0.3f).SetUpdate(true).OnComplete(() => {
            settingsPanel.SetActive(false);
        });
    }

    void ChangeQuality (int value) {
        PlayerPrefs.SetInt("quality", value);

        // Maps the three dropdown entries to quality levels 0, 2 and 5, applying expensive changes
        // at once; other values are stored but change nothing.
        if (value == 0) {
            QualitySettings.SetQualityLevel(0, true);
        }
        else if (value == 1) {
            QualitySettings.SetQualityLevel(2, true);
        }
        else if (value == 2) {
            QualitySettings.SetQualityLevel(5, true);
        }
    }

    void ChangeFpsTarget (int value) {
        PlayerPrefs.SetInt("fpsTarget", value);

        // Dropdown indices 0 to 3 mean 60, 50, 40 and 30 fps.
        if (value == 0) {
            Application.targetFrameRate = 60;
        }
        else if (value == 1) {
            Application.targetFrameRate = 50;
        }
        else if (value == 2) {
            Application.targetFrameRate = 40;
        }
        else if (value == 3) {
            Application.targetFrameRate = 30;
        }
    }

    void ChangeFpsDisplay (int value) {
        PlayerPrefs.SetInt("fpsDisplay", value);

        // Index 0 shows the FPS counter and 1 hides it; the default read in Awake is 1.
        if (value == 0) {
            fpsDisplay.enabled = true;
        }
        else if (value == 1) {
            fpsDisplay.enabled = false;
        }
    }

    void ChangeAudio (int value) {
        PlayerPrefs.SetInt("audio", value);

        // Index 0 means sound on, 1 paused; CloseMainMenuPanel reads the same stored key.
        if (value == 0) {
            AudioListener.pause = false;
        }
        else if (value == 1) {
            AudioListener.pause = true;
        }
    }

    void ChangeHeadMovement (int value) {
        PlayerPrefs.SetInt("headMovement", value);

        headMovement = value;
    }

    void ChangeSwipeInverted (int value) {
        PlayerPrefs.SetInt("isSwipeInverted", value);

        isSwipeInverted = value;
    }

    void ChangeLanguage (int value) {
        PlayerPrefs.SetInt("language", value);

        // Dropdown indices 0 to 6 select a language by name; other values are stored but leave the
        // language unchanged.
        if (value == 0) {
            LocalizationManager.CurrentLanguage = "English";
        }

        if (value == 1) {
            LocalizationManager.CurrentLanguage = "Italian";
        }

        if (value == 2) {
            LocalizationManager.CurrentLanguage = "Russian";
        }

        if (value == 3) {
            LocalizationManager.CurrentLanguage = "French";
        }

        if (value == 4) {
            LocalizationManager.CurrentLanguage = "Spanish";
        }

        if (value == 5) {
            LocalizationManager.CurrentLanguage = "Portuguese";
        }

        if (value == 6) {
            LocalizationManager.CurrentLanguage = "German";
        }
    }

    public void OpenQuestPanel (string tab = "") {
        // Opening the tabs panel closes the talk and inventory panels; closing inventory resumes
        // time, so the pause is set after it.
        Analytics.CustomEvent("OpenTabsPanel");
        FloatingTextManager.instance.Hide();
        audioManager.UiCommonClick();
        CloseNpcTalkPanel();
        CloseInventoryPanel();
        Time.timeScale = 0;
        questPanel.SetActive(true);
        questText.text = questManager.GetFullDiaryUntilId(foundDiaryEntries);

        notesText.text = noteManager.GetAllFound(foundNotes);

        // The maps tab is rebuilt from foundMaps on each open: one button per map with the level
        // id and its localized name.
        foreach (Transform child in mapsTabContainerTransform) {
            Destroy(child.gameObject);
        }

        foreach (string mapName in foundMaps) {
            GameObject mapElement = Instantiate(mapsTabElementPrefabGo, mapsTabContainerTransform);
            mapElement.GetComponent<MapsTabButtonUi>().level = mapName;
            mapElement.GetComponent<MapsTabButtonUi>().SetText(LocalizationManager.GetTranslation("Level/" + levelManager.GetLevelById(mapName).id));
        }

        // Daily dungeon entries refresh each time the panel opens.
        DailyDungeonManagerUi.instance.UpdateElements();

        // The tab argument chooses a tab: "scrolls", "gems", "dailyDungeons" or "notes". Any other
        // value, including the default empty string, leaves the tab state as it was.
        if (tab == "scrolls") {
            OpenScrollsTab();
        }

        if (tab == "gems") {
            OpenIapTab();
        }

        if (tab == "dailyDungeons") {
            OpenDailyDungeonsTab();
        }

        if (tab == "notes") {
            OpenNotesTab();
        }

        // Fades in on unscaled time because the game is paused.
        questPanel.GetComponent<CanvasGroup>().alpha = 0;
        questPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        questPanel.GetComponent<CanvasGroup>().DOFade(1f, 0.3f).SetUpdate(true);
    }

    public void CloseQuestPanel () {
        audioManager.UiCommonClick();
        // Time resumes before the scaled-time fade-out, which then parks the panel at x -1280 and
        // hides it.
        Time.timeScale = 1;
        questPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.3f).OnComplete(() => {
            questPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1280, 0);
            questPanel.SetActive(false);
        });

        // The artifact description goes back to its prompt for the next open.
        artifactDescriptionText.text = LocalizationManager.GetTranslation("Dynamic/Click on the artifact for more info");
    }

    public void DiaryEntryFound (int id) {
        // New entries go to the front of the list, and the chat line and floating text appear only
        // the first time.
        if (!foundDiaryEntries.Contains(id)) {
            foundDiaryEntries.Insert(0, id);
            AddChatLine("<color=#FFBF10ff>" + LocalizationManager.GetTranslation("Dynamic/New entry in the diary!") + "</color>");
            FloatingTextManager.instance.ShowText("<color=#FFBF10ff>" + LocalizationManager.GetTranslation("Dynamic/New entry in the diary!") + "</color>", 2.5f);
        }
    }

    /// <summary>
    /// Each Open*Tab method hides the other tabs and slides its own tab button to x 565 and the
    /// rest to 540, marking the selected one. This one moves all four listed buttons to 540 and
    /// leaves DailyDungeonsTabButton where it is.
    /// </summary>
    public void OpenScrollsTab () {
        audioManager.UiCommonClick();
        artifactsTab.SetActive(false);
        notesTab.SetActive(false);
        mapsTab.SetActive(false);
        iapTab.SetActive(false);
        dailyDungeonsTab.SetActive(false);

        scrollsTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        scrollsTab.SetActive(true);

        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
    }

    public void OpenIapTab () {
        Analytics.CustomEvent("OpenIapTab");
        audioManager.UiCommonClick();
        artifactsTab.SetActive(false);
        notesTab.SetActive(false);
        mapsTab.SetActive(false);
        scrollsTab.SetActive(false);
        dailyDungeonsTab.SetActive(false);

        // Gem count and localized texts are refreshed before the tab shows.
        IAPManager.instance.UpdateGemsText();
        IAPManager.instance.UpdateLocalizedTexts();

        iapTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        iapTab.SetActive(true);

        GameObject.Find("DailyDungeonsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);

        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOLocalMoveX(565, 0.3f).SetUpdate(true);
    }

    public void OpenDailyDungeonsTab () {
        // Opening the tab clears the daily dungeon notification icon.
        DailyDungeonManagerUi.instance.HideIcon();

        audioManager.UiCommonClick();
        artifactsTab.SetActive(false);
        notesTab.SetActive(false);
        mapsTab.SetActive(false);
        scrollsTab.SetActive(false);
        iapTab.SetActive(false);

        dailyDungeonsTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        dailyDungeonsTab.SetActive(true);

        GameObject.Find("DailyDungeonsTabButton").GetComponent<RectTransform>().DOLocalMoveX(565, 0.3f).SetUpdate(true);

        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
    }

    public void OpenNotesTab () {
        audioManager.UiCommonClick();
        artifactsTab.SetActive(false);
        scrollsTab.SetActive(false);
        mapsTab.SetActive(false);
        iapTab.SetActive(false);
        dailyDungeonsTab.SetActive(false);

        // Notes are regenerated so notes found since the panel opened appear.
        notesText.text = noteManager.GetAllFound(foundNotes);

        notesTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -24f);
        notesTab.SetActive(true);

        GameObject.Find("DailyDungeonsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);

        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOLocalMoveX(565, 0.3f).SetUpdate(true);
    }

    public void OpenMapsTab () {
        audioManager.UiCommonClick();
        artifactsTab.SetActive(false);
        scrollsTab.SetActive(false);
        notesTab.SetActive(false);
        iapTab.SetActive(false);
        dailyDungeonsTab.SetActive(false);

        mapsTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -24f);
        mapsTab.SetActive(true);

        GameObject.Find("DailyDungeonsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);

        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOLocalMoveX(565, 0.3f).SetUpdate(true);
    }

    /// <summary>
    /// Linear search by sprite name; returns null when no sprite matches.
    /// </summary>
    Sprite GetMapTabSprite (string map) {
        foreach (Sprite sprite in levelMapSprites) {
            if (sprite.name == map) {
                return sprite;
            }
        }

        return null;
    }

    public void CloseGameMapOverlay () {
        mapsTabOverlayGo.SetActive(false);
    }

    /// <summary>
    /// The map image is set before the overlay fades in on unscaled time; it blocks raycasts so
    /// taps do not reach the tabs below.
    /// </summary>
    public void ShowGameMap (string level) {
        mapsTabOverlayMapImage.sprite = GetMapTabSprite(level);
        mapsTabOverlayGo.GetComponent<CanvasGroup>().alpha = 0;
        mapsTabOverlayGo.GetComponent<CanvasGroup>().blocksRaycasts = true;
        mapsTabOverlayGo.SetActive(true);

        mapsTabOverlayGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        mapsTabOverlayGo.GetComponent<CanvasGroup>().DOFade(1f, 0.3f).SetUpdate(true); 
    }

    public void OpenArtifactsTab () {
        audioManager.UiCommonClick();
        artifactsTab.SetActive(true);
        artifactsTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        scrollsTab.SetActive(false);
        notesTab.SetActive(false);
        mapsTab.SetActive(false);
        iapTab.SetActive(false);
        dailyDungeonsTab.SetActive(false);

        GameObject.Find("DailyDungeonsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOLocalMoveX(565, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOLocalMoveX(540, 0.3f).SetUpdate(true);
    }

    public void AddGems (int gems) {
        // Every gem change refreshes the gem text at once.
        gemAmount += gems;
        IAPManager.instance.UpdateGemsText();
    }

    public void RemoveGems (int gems) {
        gemAmount -= gems;
        IAPManager.instance.UpdateGemsText();
    }

    public int GetCurrentGemAmount () {
        return gemAmount;
    }

    public void ShowOverlayInfoWithBg (string text) {
        // Shown at once with no fade; CloseOverlayInfoWithBg hides it.
        overlayInfoWithBg.SetActive(true);
        overlayInfoTextWithBgText.text = text;
        overlayInfoWithBg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void CloseOverlayInfoWithBg () {
        audioManager.UiCommonClick();
        overlayInfoWithBg.SetActive(false);
    }

    public void OpenBetaEndPopup () {
        betaEndOverlay.SetActive(true);
        betaEndOverlay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void CloseBetaEndPopup () {
        audioManager.UiCommonClick();
        betaEndOverlay.SetActive(false);
    }

    /// <summary>
    /// Death penalty and return to the blacksmith: XP and gold are removed and saved first, so the
    /// reloaded level1 starts from the reduced state.
    /// </summary>
    public void RespawnAtBlacksmith () {
        SetCrashlyticsValues();
        // The daily dungeon manager is told before the penalties apply.
        dailyDungeonManager.RespawnAtBlacksmithCalled();
        //REMOVE XP AFTER DEATH
        leftPlayerManager.RemoveXpAfterDeath();
        rightPlayerManager.RemoveXpAfterDeath();
        inventoryManager.RemoveGoldAfterDeath();
        SaveManager.Save(this);

        GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
        SceneManager.sceneLoaded += SceneLoadedAfterRespawnAtBlacksmith;

        SceneManager.LoadScene("level1");
    }

    public void ResetPlayerPrefab () {
        // Restores local height to 2 after the game-over tween lowered it to 0.2.
        playerPrefab.transform.localPosition = new Vector3(playerPrefab.transform.localPosition.x, 2, playerPrefab.transform.localPosition.z);

        SetCompass();
    }

    /// <summary>
    /// Completes the respawn: restores level1 state, closes the game-over panel, revives both
    /// heroes and places them at "LevelStartPointForRespawn".
    /// </summary>
    private void SceneLoadedAfterRespawnAtBlacksmith (Scene newScene, LoadSceneMode mode) {
        SceneManager.sceneLoaded -= SceneLoadedAfterRespawnAtBlacksmith;

        ResetPlayerPrefab();

        SaveFile saveFile = SaveManager.GetCurrentSaveFile();

        levelManager.currentSaveFile = saveFile;
        levelManager.AddLevelData();

        // A smaller restore than the teleport handler: no enemies, wells, skull gem locks, skill
        // stands or notes.
        LoadLevelDataForChests(saveFile);
        LoadLevelDataForItemsOnFloor(saveFile);

        LoadLevelDataForDoors(saveFile);
        LoadLevelDataForBreakables(saveFile);
        LoadLevelDataForMaps(saveFile);

        LoadLevelDataForRecipes(saveFile);

        CloseGameOverPanel();
        ResetVariablesAfterLevelChange();
        enemyInfoPanel.SetActive(false);

        audioManager.Resurrect();

        isGameOver = false;
        leftPlayerManager.Respawn();
        rightPlayerManager.Respawn();

        AddChatLine("<color=#FF0000FF>" + LocalizationManager.GetTranslation("Dynamic/50 experience and 20 gold is lost.") + "</color>");

        GameObject levelStartPointGameObject = GameObject.Find("LevelStartPointForRespawn");
        playerPrefab.transform.position = new Vector3(levelStartPointGameObject.transform.position.x, playerPrefab.transform.position.y, levelStartPointGameObject.transform.position.z);
        playerPrefab.transform.rotation = levelStartPointGameObject.transform.rotation;
        GridMovement gm = playerPrefab.transform.GetComponent<GridMovement>();
        gm.ClearColliders();

        // Rounded yaw 360 also counts as north through the modulo. Example: yaw 359.7 rounds to
        // 360, and 360 % 360 is 0, so facing is NORTH.
        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) % 360 == 0) {
            gm.SetFacing((int) GridMovement.DirectionToFace.NORTH);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 90) {
            gm.SetFacing((int) GridMovement.DirectionToFace.EAST);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 180) {
            gm.SetFacing((int) GridMovement.DirectionToFace.SOUTH);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 270) {
            gm.SetFacing((int) GridMovement.DirectionToFace.WEST);
        }

        GuiManager.instance.UpdateInventoryCurrencyText();

        SetCompass();

        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;
    }

    public void ArtifactFound (int artifactId) {
        ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You got a new artifact!"));

        // Recorded before InitArtifacts recolours the images.
        artifactManager.AddArtifactToFound(artifactId);
        InitArtifacts();
    }

    public void ShowArtifactDescription (int artifactId) {
        artifactDescriptionText.text = artifactManager.GetArtifactDescription(artifactId);
    }

    public void UpdateAvatars () {
        // avatarIndex indexes the list for the hero's sex, so it must be below that list's count;
        // the hero and ability-panel portraits use the same sprite.
        if (leftPlayerManager.stat.sex == Stat.Sex.Male) {
            hero1AvatarImage.sprite = avatarSpriteArrayMale[leftPlayerManager.stat.avatarIndex];
            hero1AvatarImageAbility.sprite = avatarSpriteArrayMale[leftPlayerManager.stat.avatarIndex];
        }
        else {
            hero1AvatarImage.sprite = avatarSpriteArrayFemale[leftPlayerManager.stat.avatarIndex];
            hero1AvatarImageAbility.sprite = avatarSpriteArrayFemale[leftPlayerManager.stat.avatarIndex];
        }

        if (rightPlayerManager.stat.sex == Stat.Sex.Male) {
            hero2AvatarImage.sprite = avatarSpriteArrayMale[rightPlayerManager.stat.avatarIndex];
            hero2AvatarImageAbility.sprite = avatarSpriteArrayMale[rightPlayerManager.stat.avatarIndex];
        }
        else {
            hero2AvatarImage.sprite = avatarSpriteArrayFemale[rightPlayerManager.stat.avatarIndex];
            hero2AvatarImageAbility.sprite = avatarSpriteArrayFemale[rightPlayerManager.stat.avatarIndex];
        }
    }

    public void OpenAbilitiesPanel () {
        FloatingTextManager.instance.Hide();
        HideOverlayInfoText();
        audioManager.UiCommonClick();
        abilityPanel.SetActive(true);
        // The panel always opens on the left hero.
        RefreshAbilityPanel("left");
        // Set after RefreshAbilityPanel; the fade uses unscaled time.
        Time.timeScale = 0;

        abilityPanel.GetComponent<CanvasGroup>().alpha = 0;
        abilityPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        abilityPanel.GetComponent<CanvasGroup>().DOFade(1f, 0.3f).SetUpdate(true);
    }

    public void CloseAbilitiesPanel () {
        audioManager.UiCommonClick();
        Time.timeScale = 1;

        // The fade runs on scaled time after time resumes, and the panel is parked at x 1350 but
        // stays active.
        abilityPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.3f).OnComplete(() => {
            abilityPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(1350, 0);
        });

        skillManager.ClearDraggedSkill();
    }

    /// <summary>
    /// Builds one element per skill, with the index added to each name, then fills both bars'
    /// dropzones and shows the left hero. It runs once from Awake.
    /// </summary>
    private void InitAbilityPanel () {
        int numberOfSkills = skillManager.GetNumberOfSkills();
        List<Skill> skills = skillManager.GetAllSkill();
        for (int i = 0; i < numberOfSkills; i++) {
            // Resources.Load runs on each pass; every element gets the skill's icon and id.
            UnityEngine.Object resource = Resources.Load("AbilityElement");
            GameObject skillPanelElement = Instantiate(resource, Vector3.zero, Quaternion.identity) as GameObject;
            skillPanelElement.transform.SetParent(abilityPanelAbilities.transform);
            skillPanelElement.transform.localScale = new Vector2(1, 1);
            skillPanelElement.name += "_" + i;

            skillPanelElement.transform.Find("Icon").GetComponent<Image>().sprite = instance.skillsAtlas.GetSprite(skills[i].image);
            skillPanelElement.transform.Find("Icon").GetComponent<SkillDraggable>().SetSkillId(skills[i].id);
        }

        for (int i = 1; i <= 8; i++) {
            GameObject.Find("AbilitySlot" + i + "Left").GetComponent<AbilityDropzone>().SetAbility(leftPlayerSkillSlots[i]);
            GameObject.Find("AbilitySlot" + i + "Right").GetComponent<AbilityDropzone>().SetAbility(rightPlayerSkillSlots[i]);
        }

        RefreshAbilityPanel("left");
    }

    /// <summary>
    /// Any value other than "left" returns the right hero.
    /// </summary>
    private BasePlayerManager GetPlayerManagerByPosition (string playerPosition) {
        if (playerPosition == "left") {
            return leftPlayerManager;
        }

        return rightPlayerManager;
    }

    private void RefreshAbilityPointsText (string playerPosition) {
        if (playerPosition == "left") {
            abilityPanelPointsText.text = LocalizationManager.GetTranslation("Dynamic/Ability points") + ": " + leftPlayerManager.stat.unusedAbilityPoints;
        }
        else {
            abilityPanelPointsText.text = LocalizationManager.GetTranslation("Dynamic/Ability points") + ": " + rightPlayerManager.stat.unusedAbilityPoints;
        }
    }

    public void AddUpgradeListenerToAbilityButton (Button button, BasePlayerManager playerManager, Skill skill) {
        // Old listeners are removed first so repeated refreshes do not stack handlers on one
        // button.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            audioManager.UiCommonClick();

            if (playerManager.UpgradeAbility(skill)) {
                RefreshAbilityPointsText(playerManager.playerPosition);
                RefreshAbilityPanel(playerManager.playerPosition);
            }
            else {
                ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough ability points"));
            }
        });
    }

    public void AddLearnListenerToAbilityButton (Button button, BasePlayerManager playerManager, Skill skill) {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            audioManager.UiCommonClick();

            // On success the element is lit, made draggable and rewired to upgrade. The literal
            // button text set here is replaced by the localized text when RefreshAbilityPanel runs
            // right after.
            if (playerManager.LearnAbility(skill.id)) {
                Transform abilityElement = button.gameObject.transform.parent;
                abilityElement.Find("Icon").GetComponent<Image>().color = new Vector4(1f, 1f, 1f, 1f);
                abilityElement.Find("Icon").GetComponent<SkillDraggable>().SetDraggable(true);
                abilityElement.Find("UpgradeButton").Find("UpgradeButtonText").GetComponent<Text>().text = "Upgrade";
                RefreshAbilityPointsText(playerManager.playerPosition);
                AddUpgradeListenerToAbilityButton(button, playerManager, skill);
                RefreshAbilityPanel(playerManager.playerPosition);
            }
            else {
                ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough ability points"));
            }
        });
    }

    /// <summary>
    /// Redraws the ability panel for one hero. Only that hero's slots are shown, and that hero's
    /// avatar is opaque while the other is set to alpha 70. Each skill element is then rebuilt from
    /// found, learned and level state.
    /// </summary>
    public void RefreshAbilityPanel (string playerPosition) {
        skillManager.ClearDraggedSkill();

        if (playerPosition == "left") {
            abilitySlotsLeft.SetActive(true);
            abilitySlotsRight.SetActive(false);

            for (int i = 1; i <= 8; i++) {
                GameObject.Find("AbilitySlot" + i + "Left").GetComponent<AbilityDropzone>().SetAbility(leftPlayerSkillSlots[i]);
            }

            GameObject.Find("AbilityPanelLeftAvatarButton").transform.Find("Mask").Find("AbilityPanelLeftAvatar").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            GameObject.Find("AbilityPanelRightAvatarButton").transform.Find("Mask").Find("AbilityPanelRightAvatar").GetComponent<Image>().color = new Color32(255, 255, 255, 70);
        }
        else {
            abilitySlotsLeft.SetActive(false);
            abilitySlotsRight.SetActive(true);

            for (int i = 1; i <= 8; i++) {
                GameObject.Find("AbilitySlot" + i + "Right").GetComponent<AbilityDropzone>().SetAbility(rightPlayerSkillSlots[i]);
            }

            GameObject.Find("AbilityPanelLeftAvatarButton").transform.Find("Mask").Find("AbilityPanelLeftAvatar").GetComponent<Image>().color = new Color32(255, 255, 255, 70);
            GameObject.Find("AbilityPanelRightAvatarButton").transform.Find("Mask").Find("AbilityPanelRightAvatar").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }

        RefreshAbilityPointsText(playerPosition);

        BasePlayerManager playerManager = GetPlayerManagerByPosition(playerPosition);

        foreach (Transform abilityElement in abilityPanelAbilities.transform) {
            // Each refresh clears every button's listeners, so only the cases below that add a
            // listener leave a working button.
            abilityElement.Find("UpgradeButton").GetComponent<Button>().onClick.RemoveAllListeners();

            int skillId = abilityElement.Find("Icon").GetComponent<SkillDraggable>().GetSkillId();
            Skill skill = skillManager.GetSkillById(skillId);

            if (skillManager.IsSkillFoundYet(skillId)) {
                abilityElement.Find("Icon").GetComponent<Image>().color = new Vector4(1f, 1f, 1f, 1f);
                abilityElement.Find("Name").GetComponent<Text>().text = skill.name;
                abilityElement.Find("Cooldown").GetComponent<Text>().text = string.Format(LocalizationManager.GetTranslation("Dynamic/Cooldown x seconds"), skill.cooldownInSeconds) + "      " + string.Format(LocalizationManager.GetTranslation("Dynamic/Cast time x seconds"), skill.castTime) + "\n" + LocalizationManager.GetTranslation("Dynamic/Mana cost:") + " " + skill.manaCost;
                abilityElement.Find("Level").GetComponent<Text>().text = LocalizationManager.GetTranslation("Dynamic/Required level:") + " " + skill.requiredLevel + "\n" + LocalizationManager.GetTranslation("Dynamic/Skill Level:") + " " + playerManager.GetAbilityLevel(skill.id);
                abilityElement.Find("UpgradeButton").gameObject.SetActive(true);

                if (playerManager.IsAbilityLearned(skillId)) {
                    abilityElement.Find("Icon").GetComponent<SkillDraggable>().SetDraggable(true);
                    abilityElement.Find("UpgradeButton").Find("UpgradeButtonText").GetComponent<Text>().text = LocalizationManager.GetTranslation("Dynamic/Upgrade");

                    // Found and learned: below max level the button upgrades and the description
                    // adds the next level's modifier; at max level the button is hidden.
                    if (playerManager.GetAbilityLevel(skill.id) < skill.maxLevel) {
                        AddUpgradeListenerToAbilityButton(abilityElement.Find("UpgradeButton").GetComponent<Button>(), playerManager, skill);
                        abilityElement.Find("Description").GetComponent<Text>().text = skill.GetDescriptionForLevel(playerManager.GetAbilityLevel(skill.id)) + " " + LocalizationManager.GetTranslation("Dynamic/Next Level:") + "  " + skill.GetModifierDescriptionForLevel(playerManager.GetAbilityNextLevel(skill.id));
                    }
                    else {
                        abilityElement.Find("UpgradeButton").gameObject.SetActive(false);
                        abilityElement.Find("Description").GetComponent<Text>().text = skill.GetDescriptionForLevel(playerManager.GetAbilityLevel(skill.id));
                    }
                }
                else {
                    abilityElement.Find("Description").GetComponent<Text>().text = skill.GetDescriptionForLevel(playerManager.GetAbilityLevel(skill.id));
                    abilityElement.Find("Icon").GetComponent<SkillDraggable>().SetDraggable(false);
                    abilityElement.Find("Icon").GetComponent<Image>().color = new Vector4(1f, 1f, 1f, 0.2f);

                    // Found but not learned: the icon is dimmed to alpha 0.2 and not draggable.
                    // The button offers Learn once the hero reaches the required level, and
                    // otherwise shows that level with no listener.
                    if (playerManager.stat.level >= skill.requiredLevel) {
                        abilityElement.Find("UpgradeButton").Find("UpgradeButtonText").GetComponent<Text>().text = LocalizationManager.GetTranslation("Dynamic/Learn");
                        AddLearnListenerToAbilityButton(abilityElement.Find("UpgradeButton").GetComponent<Button>(), playerManager, skill);
                    }
                    else {
                        abilityElement.Find("UpgradeButton").Find("UpgradeButtonText").GetComponent<Text>().text = string.Format(LocalizationManager.GetTranslation("Dynamic/Require Level x"), skill.requiredLevel);
                    }
                }
            }
            else {
                // Not yet found: only the name shows, dimmed, with no button.
                abilityElement.Find("Icon").GetComponent<Image>().color = new Vector4(1f, 1f, 1f, 0.2f);
                abilityElement.Find("Name").GetComponent<Text>().text = skill.name;
                abilityElement.Find("Description").GetComponent<Text>().text = string.Empty;
                abilityElement.Find("Cooldown").GetComponent<Text>().text = string.Empty;
                abilityElement.Find("Level").GetComponent<Text>().text = string.Empty;
                abilityElement.Find("UpgradeButton").gameObject.SetActive(false);
            }
        }
    }

    public void OpenNpcUpgradePanel () {
        GameObject.Find("NpcUpgradePanel").SetActive(true);
        GameObject.Find("InventoryBgNpc").SetActive(false);
    }

    private void ResetVariablesAfterLevelChange () {
        // Only the attack-range list is cleared; its enemies belonged to the previous scene.
        enemiesInAttackRange.Clear();
    }

    public void BuyForGemTeleportToBlacksmith () {
        // Refused while another scene change is running.
        if (isLevelChangingInProgress) {
            return;
        }

        // Costs one gem. It is removed before saving, so the deduction is stored before level1
        // loads.
        if (GetCurrentGemAmount() >= 1) {
            isLevelChangingInProgress = true;
            RemoveGems(1);

            SaveManager.Save(this);

            GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
            SceneManager.sceneLoaded += SceneLoadedAfterTeleportToBlacksmith;
            SceneManager.LoadScene("level1");
        }
        else {
            ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough gem."));
            return;
        }
    }

    /// <summary>
    /// Completes the gem teleport: restores level1 chests, floor items, doors and breakables,
    /// closes the tabs panel (which resumes time) and places the player at the respawn point.
    /// </summary>
    private void SceneLoadedAfterTeleportToBlacksmith (Scene newScene, LoadSceneMode mode) {
        ResetBlacksmithInventory();

        SceneManager.sceneLoaded -= SceneLoadedAfterTeleportToBlacksmith;

        SaveFile saveFile = SaveManager.GetCurrentSaveFile();

        levelManager.currentSaveFile = saveFile;
        levelManager.AddLevelData();

        LoadLevelDataForChests(saveFile);
        LoadLevelDataForItemsOnFloor(saveFile);

        LoadLevelDataForDoors(saveFile);
        LoadLevelDataForBreakables(saveFile);

        CloseQuestPanel();

        ResetVariablesAfterLevelChange();
        enemyInfoPanel.SetActive(false);

        GameObject levelStartPointGameObject = GameObject.Find("LevelStartPointForRespawn");
        playerPrefab.transform.position = new Vector3(levelStartPointGameObject.transform.position.x, playerPrefab.transform.position.y, levelStartPointGameObject.transform.position.z);
        playerPrefab.transform.rotation = levelStartPointGameObject.transform.rotation;
        GridMovement gm = playerPrefab.transform.GetComponent<GridMovement>();
        gm.ClearColliders();

        // Same quarter-turn facing rule as the respawn handler, with rounded yaw 360 counting as
        // north.
        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) % 360 == 0) {
            gm.SetFacing((int) GridMovement.DirectionToFace.NORTH);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 90) {
            gm.SetFacing((int) GridMovement.DirectionToFace.EAST);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 180) {
            gm.SetFacing((int) GridMovement.DirectionToFace.SOUTH);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 270) {
            gm.SetFacing((int) GridMovement.DirectionToFace.WEST);
        }

        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;

        isLevelChangingInProgress = false;

        SetCrashlyticsValues();
    }

    public void Unstuck () {
        // Acts only when the input field holds the expected code; the player then goes to level1's
        // respawn point without saving first.
        if (GameObject.Find("UnstuckCodeInput").GetComponent<InputField>().text == "5821") {
            GridMovement gridMovementTeleport = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();
            gridMovementTeleport.FinishMovingImmediately();

            GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
            SceneManager.sceneLoaded += SceneLoadedAfterUnstuck;
            SceneManager.LoadScene("level1");
        }
    }

    public void FixNetherChamberKey () {
        // Adds item 9002 to the inventory when the input field holds the expected code.
        if (GameObject.Find("NetherChamberFixInput").GetComponent<InputField>().text == "7796") {
            inventoryManager.AddItemById(9002);
            inventoryManager.UpdateInventory();
        }
    }

    /// <summary>
    /// Same placement as the other level1 handlers; closing the main menu here also resumes time
    /// and audio.
    /// </summary>
    private void SceneLoadedAfterUnstuck (Scene newScene, LoadSceneMode mode) {
        SceneManager.sceneLoaded -= SceneLoadedAfterUnstuck;

        ResetPlayerPrefab();

        SaveFile saveFile = SaveManager.GetCurrentSaveFile();

        levelManager.currentSaveFile = saveFile;
        levelManager.AddLevelData();

        LoadLevelDataForChests(saveFile);
        LoadLevelDataForItemsOnFloor(saveFile);

        LoadLevelDataForDoors(saveFile);
        LoadLevelDataForBreakables(saveFile);

        CloseMainMenuPanel();

        ResetVariablesAfterLevelChange();
        enemyInfoPanel.SetActive(false);

        GameObject levelStartPointGameObject = GameObject.Find("LevelStartPointForRespawn");
        playerPrefab.transform.position = new Vector3(levelStartPointGameObject.transform.position.x, playerPrefab.transform.position.y, levelStartPointGameObject.transform.position.z);
        playerPrefab.transform.rotation = levelStartPointGameObject.transform.rotation;
        GridMovement gm = playerPrefab.transform.GetComponent<GridMovement>();
        gm.ClearColliders();

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) % 360 == 0) {
            gm.SetFacing((int) GridMovement.DirectionToFace.NORTH);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 90) {
            gm.SetFacing((int) GridMovement.DirectionToFace.EAST);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 180) {
            gm.SetFacing((int) GridMovement.DirectionToFace.SOUTH);
        }

        if (Math.Round(levelStartPointGameObject.transform.eulerAngles.y) == 270) {
            gm.SetFacing((int) GridMovement.DirectionToFace.WEST);
        }

        SetCompass();

        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;
    }

    public bool IsChapterUnlocked (int chapter) {
        // Unlocked means the stored value for key "chapter" plus the number equals 1.
        if (ZPlayerPrefs.GetInt("chapter" + chapter, 0, true) == 1) {
            return true;
        }

        return false;
    }

    public void UnlockChapter (int chapter) {
        // Stored and saved at once. The buy button, named "BuyChapter" plus the number plus
        // "Button", must be active for Find to hide it.
        if (IsChapterUnlocked(chapter) == false) {
            ZPlayerPrefs.SetInt("chapter" + chapter, 1);
            ZPlayerPrefs.Save();
            ShowOverlayInfoWithBg("Chapter " + chapter + " unlocked!");

            GameObject.Find("BuyChapter" + chapter + "Button").SetActive(false);
        }
    }

    public void WellUsed () {
        // Revives both heroes first so the healing and mana restore apply to living heroes, then
        // fills both to their maximums.
        leftPlayerManager.Resurrect();
        rightPlayerManager.Resurrect();

        leftPlayerManager.AddHp(leftPlayerManager.stat.maxHealthPoints);
        rightPlayerManager.AddHp(rightPlayerManager.stat.maxHealthPoints);

        leftPlayerManager.AddMana(leftPlayerManager.stat.maxManaPoints);
        rightPlayerManager.AddMana(rightPlayerManager.stat.maxManaPoints);
    }

    public void ToggleChatWindow () {
        // DOKill stops a slide in the other direction. Hiding slides to x 500 and then
        // deactivates; showing activates first, since an inactive window cannot be seen while
        // sliding, and slides to 0.
        if (chatWindowGo.activeSelf) {
            chatWindowGo.GetComponent<RectTransform>().DOKill();
            chatWindowGo.GetComponent<RectTransform>().DOAnchorPosX(500, 0.4f).SetEase(Ease.InQuad).OnComplete(() => {
                chatWindowGo.SetActive(false);
            });
        }
        else {
            chatWindowGo.SetActive(true);
            chatWindowGo.GetComponent<RectTransform>().DOKill();
            chatWindowGo.GetComponent<RectTransform>().DOAnchorPosX(0, 0.4f).SetEase(Ease.OutQuad).OnComplete(() => {
            });

        }
    }

    public bool IsGodModeActive () {
        // God mode is keyed to the left hero's name matching one fixed name.
        if (leftPlayerManager.stat.name == "Tester4821") {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The compass turns about z by the player prefab's yaw. Example: yaw 90 sets the compass z
    /// angle to 90.
    /// </summary>
    public void SetCompass () {
        Transform cameraTransform = GameObject.Find("PlayerPrefab").transform;
        Vector3 angle = compassGo.transform.eulerAngles;
        angle.z = cameraTransform.eulerAngles.y;
        compassGo.transform.eulerAngles = angle;
    }
}
