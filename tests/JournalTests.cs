/*
 * Plays the journal panel and its tabs, the compass, NPC talk, daily dungeons and side quests
 * through the host's commands, loading level1 directly rather than through a new game. Helpers
 * build the scene: LevelWithScroll places a pickable scroll, LevelWithGuard places the
 * quest-giving NPC, and LevelWithDailyDungeonsTab registers the dungeon's spawn points to be
 * created when that scene loads. Tests then check both the shown text and GameManager's lists.
 * These lists separate an item picked up from one read: picking a note or map records it in
 * pickedUpNotes or pickedUpMaps, and only using it in the backpack adds it to foundNotes or
 * foundMaps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The journal and its tabs, notes, maps and the compass, artifacts, daily dungeons and side quests.
public class JournalTests : GameTest
{
    /// <summary>
    /// Looked up by name on every access, so after a reload it returns the new GameManager.
    /// </summary>
    static GameManager Game => Find("GameManager").GetComponent<GameManager>();

    // A level with a scroll of the given kind on the floor in front of the party.
    string LevelWithScroll(string component, string field, string value)
    {
        // The scroll is placed at (0, 2, 2), within reach of the party. The out-of-reach test uses
        // z 8 and gets no pickup. The short wait lets the pickup finish before the caller checks.
        return Run("scene level1\nwait 1\nnew Scroll " + component + ",BoxCollider 0 2 2\nset Scroll " + component + " " + field + " " + value
            + "\nclick Scroll\nwait 0.2");
    }

    // Opens the backpack, taps its first slot and uses the item shown.
    string UseFirstItem()
    {
        // The slot path has no # index, so it takes the first slot element. These tests start with
        // an empty backpack, so that is where the picked-up scroll lands.
        return Run("click ButtonInventory\nwait 0.5\nclick InventorySlots/InventoryElement(Clone)/Image\n"
            + "call itemInfoPopupInventory ItemInfoPopupUi UseItem\nwait 0.5");
    }

    [Fact]
    public void JournalShowsDiaryNewestFirstAndSwitchesTabs()
    {
        Run("scene level1\nwait 1\ncall GameManager GameManager DiaryEntryFound 1\ncall GameManager GameManager DiaryEntryFound 2");
        string screen = Run("click ButtonQuest\nshow QuestText");
        Assert.Contains("QuestText: We met Kikdrad Greyflayer", screen);
        // The later entry's text appears before the earlier one's, so the diary lists the newest
        // first.
        Assert.True(screen.IndexOf("Kikdrad") < screen.IndexOf("We have arrived"));
        Assert.True(Game.questPanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Run("click NotesTabButton\nwait 0.5");
        Assert.True(Game.notesTab.activeSelf);
        Assert.False(Game.scrollsTab.activeSelf);
        // The selected tab's button sits at x 565 and an unselected one at 540, so the notes
        // button moves back when another tab is chosen.
        Assert.Equal(565f, Find("NotesTabButton").transform.localPosition.x);
        Run("click DailyDungeonsTabButton\nwait 0.5");
        Assert.True(Game.dailyDungeonsTab.activeSelf);
        Assert.False(Game.notesTab.activeSelf);
        Assert.Equal(540f, Find("NotesTabButton").transform.localPosition.x);
        Run("click CloseQuestPanelButton\nwait 0.5");
        Assert.False(Game.questPanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PickedUpNoteIsReadOnlyWhenUsed()
    {
        LevelWithScroll("ScrollOnTheFloor", "noteId", "3");
        // The host's Find throws ArgumentException when no object matches, so this shows the
        // scroll was removed on pickup.
        Assert.Throws<System.ArgumentException>(() => Find("Scroll"));
        Assert.Equal(new List<int> { 3 }, Game.pickedUpNotes);
        // Only picked up, not yet read, so foundNotes stays empty until the scroll is used.
        Assert.Empty(Game.foundNotes);
        string screen = UseFirstItem() + Run("show");
        Assert.Equal(new List<int> { 3 }, Game.foundNotes);
        Assert.True(Game.notesTab.activeSelf);
        Assert.Contains("NotesText: 3", screen);
        Assert.Contains("You found a new note.", screen);
        // Reading consumes the scroll, leaving slot 0 empty.
        Assert.Null(Game.inventoryManager.inventory.GetItemAtSlotId(0));
    }

    [Fact]
    public void ScrollOutOfReachStaysOnTheFloor()
    {
        // The same scroll at z 8 instead of 2 is out of reach, so the click picks nothing up.
        Run("scene level1\nwait 1\nnew Scroll ScrollOnTheFloor,BoxCollider 0 2 8\nset Scroll ScrollOnTheFloor noteId 3\nclick Scroll\nwait 0.2");
        Assert.NotNull(Find("Scroll"));
        Assert.Empty(Game.pickedUpNotes);
    }

    [Fact]
    public void CompassShowsTheLevelMapOnceItsScrollIsRead()
    {
        Run("scene level1\nwait 1");
        // Before the level's map is read, the compass only shows a message and the map overlay
        // stays closed.
        Assert.Contains("You haven't found the map of this level yet.", Run("click Compass\nshow OverlayInfo"));
        Assert.False(Game.mapsTabOverlayGo.activeSelf);
        LevelWithScroll("ScrollOnTheFloorMap", "mapId", "level1");
        Assert.Equal(new List<string> { "level1" }, Game.pickedUpMaps);
        Assert.Contains("You found a new map scroll.", UseFirstItem() + Run("show OverlayInfo"));
        Assert.Equal(new List<string> { "level1" }, Game.foundMaps);
        Assert.True(Game.mapsTabOverlayGo.activeSelf);
        Assert.Equal("level1", Game.mapsTabOverlayMapImage.sprite.name);
        Run("click MapsTabOverlayPanelClose");
        Assert.False(Game.mapsTabOverlayGo.activeSelf);
        Assert.Contains("mapsTabElementPrefabGo(Clone)/Text: level1", Run("click ButtonQuest\nclick MapsTabButton\nshow MapsTabContainer"));
        // Once the map is read, the maps tab's element and the compass both open the same overlay.
        Run("click MapsTabContainer/mapsTabElementPrefabGo(Clone)\nclick MapsTabOverlayPanelClose\nclick CloseQuestPanelButton\nwait 0.5\nclick Compass");
        Assert.True(Game.mapsTabOverlayGo.activeSelf);
    }

    [Fact]
    public void BlacksmithGivesTheFirstArtifactAndItsDescriptionShows()
    {
        Run("scene level1\nwait 1");
        Assert.Contains("ArtifactDescriptionText: Not found yet", Run("click ButtonQuest\nclick ArtifactsTabButton\nclick ArtifactId1\nshow ArtifactDescription"));
        Run("click CloseQuestPanelButton\nwait 0.5\nnew Smith NpcClick,BoxCollider 0 2 2\nset Smith NpcClick npc BLACKSMITH\nclick Smith\nwait 0.5");
        string screen = Run("click NpcTalkPanelNextButton\nwait 0.5\nclick NpcTalkPanelNextButton\nwait 0.5\nshow OverlayInfo");
        Assert.Contains("You got a new artifact!", screen);
        // The blacksmith's talk adds diary entry 6 and then entry 2, in that order.
        Assert.Equal(new List<int> { 6, 2 }, Game.foundDiaryEntries);
        screen = Run("click ButtonQuest\nclick ArtifactsTabButton\nclick ArtifactId1\nshow ArtifactDescription\nclick ArtifactId2\nshow ArtifactDescription");
        Assert.Contains("ArtifactDescriptionText: We got the first artifact from the blacksmith.", screen);
        // Line endings are normalised first, so the check holds whichever newline the host prints.
        // The last description shown is the second artifact's, still not found.
        Assert.EndsWith("ArtifactDescriptionText: Not found yet\n", screen.Replace("\r", ""));
        Assert.Contains("Click on the artifact for more info", Run("click CloseQuestPanelButton\nshow ArtifactDescription"));
    }

    // A level with both heroes at level 4, the journal open on the daily dungeons tab.
    string LevelWithDailyDungeonsTab(System.Action prepare = null)
    {
        // The dungeon's four routes, two enemy spawn points each; a spawn point's child is its patrol point.
        for (int route = 1; route <= 4; route++)
        {
            // For route 2, for example, this creates Point1 at (4, 2, 40) with its patrol child at
            // (4, 2, 44), and Point2 at (8, 2, 40) with its patrol child at (8, 2, 44).
            string points = "EnemySpawnPointsRoute" + route;
            Run("onload daily_dungeon_1 new " + points + " Transform");
            for (int i = 1; i <= 2; i++)
                Run("onload daily_dungeon_1 new Point" + i + " Transform " + i * 4 + " 2 " + route * 20 + " parent=" + points
                    + "\nonload daily_dungeon_1 new Patrol Transform " + i * 4 + " 2 " + (route * 20 + 4) + " parent=" + points + "/Point" + i);
        }
        // The onload commands take effect only when daily_dungeon_1 is later loaded. The party
        // itself starts in level1.
        Run("scene level1\nwait 1");
        // Runs after the level loads but before the XP is added, so its actions happen at the
        // heroes' starting level.
        prepare?.Invoke();
        // 200 experience brings each hero to level 4, the easy dungeon's requirement.
        Run("call LeftPlayer LeftPlayer AddXp 200\ncall RightPlayer RightPlayer AddXp 200");
        // The wait lets the tab's timer texts update before they are shown.
        return Run("click ButtonQuest\nclick DailyDungeonsTabButton\nwait 1.2\nshow timerText");
    }

    static DailyDungeonManager Dungeons => Game.dailyDungeonManager;

    [Fact]
    public void DailyDungeonRunSpawnsEnemiesCountsAndReturnsToLevel1()
    {
        string screen = LevelWithDailyDungeonsTab();
        Assert.Contains("timerText: Open", screen);
        Assert.Contains("timerText: Requires level 10", screen);
        Assert.Contains("timerText: Daily Dungeon Coming Soon", screen);
        screen = Run("call dailyDungeonElementPrefab(Clone) DailyDungeonTabElementUi StartEasy\nwait 1");
        Assert.Contains("[Notification] The three moon are in alignment. | Get some legendary loot in The Grim Dungeon", screen);
        Assert.Equal("daily_dungeon_1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1, Dungeons.startedDungeon.id);
        // The route is chosen by the manager, so the expected positions below are computed from
        // whichever route it picked.
        int route = Dungeons.startedDungeonRoute;
        Transform[] enemies = Find("Enemies").transform.Cast<Transform>().ToArray();
        Assert.Equal(2, enemies.Length);
        // Two enemies spawn, one per spawn point. The first one's patrol point is Point1's child,
        // at z = route * 20 + 4 from the helper.
        Assert.Equal(new Vector3(4, 2, route * 20 + 4), enemies[0].GetComponent<BaseEnemy>().patrolPoints[0].position);
        Assert.Equal(3, Find("RewardChestRoute" + route + "a").GetComponent<Chest>().dropLevel);
        Assert.Equal(Door.OpenType.CLICK, Find("Route" + route + "Door").GetComponent<Door>().openType);
        Run("call DailyDungeonManagerUi DailyDungeonManagerUi OpenLevelCompletedPanel\ncall DailyDungeonManagerUi DailyDungeonManagerUi ExitFromDungeon\nwait 1");
        Assert.Equal("level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Null(Dungeons.startedDungeon);
        screen = Run("click ButtonQuest\nclick DailyDungeonsTabButton\nwait 1.2\nshow Text");
        // Finishing the run closes the dungeon for about a day and counts one easy completion, so
        // its easy button is disabled.
        Assert.Contains("timerText: Opens in 23:59:", screen);
        Assert.Contains("completedText: Completed 1,0,0 times", screen);
        Assert.False(Find("dailyDungeonElementPrefab(Clone)").GetComponent<DailyDungeonTabElementUi>().easyButton.interactable);
    }

    [Fact]
    public void WaveOfRenewalReopensTheDungeons()
    {
        // The Wave of Renewal is put in the left hero's consumable slot before the run.
        LevelWithDailyDungeonsTab(() =>
        {
            Game.inventoryManager.AddItemById(50002);
            // The elixir is added and equipped before the XP and the run, so it sits in the
            // consumable slot when the dungeon is closed.
            Run("click ButtonInventory\nwait 0.5\ndrag InventorySlots/InventoryElement(Clone)/Image LeftSheet/ConsumableSlot\nclick CloseInventoryButton");
        });
        Run("call dailyDungeonElementPrefab(Clone) DailyDungeonTabElementUi StartEasy\nwait 1\n"
            + "call DailyDungeonManagerUi DailyDungeonManagerUi ExitFromDungeon\nwait 1");
        // Finishing the easy run closes the first dungeon, which the elixir then reopens.
        Assert.False(Dungeons.dailyDungeons[0].IsOpen());
        string screen = Run("click ConsumableButtonLeft\nshow OverlayInfo");
        Assert.Contains("Arcane dungeon timers reset.", screen);
        Assert.True(Dungeons.dailyDungeons[0].IsOpen());
        Assert.Contains("timerText: Open", Run("click ButtonQuest\nclick DailyDungeonsTabButton\nwait 1.2\nshow timerText"));
    }

    [Fact]
    public void DailyDungeonRefusesHeroesBelowItsLevel()
    {
        Run("scene level1\nwait 1");
        string screen = Run("click ButtonQuest\nclick DailyDungeonsTabButton\nwait 1.2\nshow timerText");
        // Without the XP from the helper, the heroes are below level 4, so the easy button stays
        // disabled and no notification is sent.
        Assert.Contains("timerText: Requires level 4", screen);
        Assert.False(Find("dailyDungeonElementPrefab(Clone)").GetComponent<DailyDungeonTabElementUi>().easyButton.interactable);
        Assert.DoesNotContain("[Notification]", screen);
    }

    // A level with the guard near the blacksmith in front of the party; answers his quest list.
    string LevelWithGuard()
    {
        // The guard is placed at (0, 2, 2), within reach, and given the guard NPC type.
        Run("scene level1\nwait 1\nnew Guard NpcClick,BoxCollider 0 2 2\nset Guard NpcClick npc GUARD_AT_LEVEL_1");
        return OpenGuardQuests();
    }

    string OpenGuardQuests()
    {
        // Clicking the guard starts his talk, and the side quest panel is then opened explicitly.
        return Run("click Guard\nwait 0.5\ncall SideQuestManagerUi SideQuestManagerUi OpenNpcSideQuestsPanel\nshow buttonText");
    }

    // Selects the Nth quest of the list (from 0) and answers what the quest view shows.
    string SelectQuest(int n)
    {
        // The # index selects the Nth quest button in list order, so index 1 is the second quest
        // listed.
        return Run("call questButtonsContainerTransform/npcSideQuestButtonPrefabGo(Clone)#" + n + " SideQuestButtonUi Select\nshow selectedQuest");
    }

    static SideQuest Quest(int id) => Game.sideQuestManager.GetById(id);

    [Fact]
    public void SideQuestIsTakenCollectedAndHandedInForItsReward()
    {
        string screen = LevelWithGuard();
        Assert.Contains("buttonText: Torture for Professionals", screen);
        Assert.Contains("buttonText: Requires level 3", screen);
        Assert.Contains("buttonText: Easy money (Repeatable)", screen);
        // The second button is the quest with id 2, whose goals are the two books.
        screen = SelectQuest(1);
        Assert.Contains("selectedQuestGoalsText: Collect 1 Torture Manual\nCollect 1 Old Book", screen);
        Assert.Contains("selectedQuestGoldRewardText: 150 gold", screen);
        Run("call SideQuestManagerUi SideQuestManagerUi AcceptQuest\ncall SideQuestManagerUi SideQuestManagerUi CloseNpcSideQuestsPanel");
        Assert.True(Quest(2).isStarted);
        // Picking up the books completes the goals, and the notice appears in the chat.
        screen = Run("new Books ItemOnFloor,BoxCollider 0 2 3\nset Books ItemOnFloor itemIds 10000,10001\nclick Books\nwait 0.5\nshow Chat");
        Assert.Contains("Quest goals reached: Torture for Professionals", screen);
        OpenGuardQuests();
        SelectQuest(1);
        Run("call SideQuestManagerUi SideQuestManagerUi NpcSideQuestsCollectReward");
        Assert.True(Quest(2).isCompleted);
        // Handing in grants 150 gold and item 20000 in slot 0, and removes the collected quest
        // items from the backpack.
        Assert.Equal(150, Game.inventoryManager.inventory.goldAmount);
        Assert.Equal(20000, Game.inventoryManager.inventory.GetItemAtSlotId(0).id);
        Assert.Equal(0, Game.inventoryManager.inventory.GetItemCount(10000));
    }

    [Fact]
    public void KillsCountTowardsAQuestAndTheLogListsIt()
    {
        LevelWithGuard();
        SelectQuest(0);
        Run("call SideQuestManagerUi SideQuestManagerUi AcceptQuest\ncall SideQuestManagerUi SideQuestManagerUi CloseNpcSideQuestsPanel");
        // Two skeletons are spawned 4 units apart and killed at once. The short wait lets each
        // start before Die is called.
        for (int i = 0; i < 2; i++)
            Run("new Skel" + i + " BlackSkeleton,NavMeshAgent,CapsuleCollider,Animator 0 2 " + (20 + 4 * i) + " tag=enemy\nwait 0.2\ncall Skel" + i + " BlackSkeleton Die");
        string screen = Run("call SideQuestManagerUi SideQuestManagerUi OpenSideQuestsPanelForLog\nshow buttonText");
        // The log lists only accepted quests, so the unaccepted book quest is absent.
        Assert.Contains("buttonText: There are too many", screen);
        Assert.DoesNotContain("Torture", screen);
        // Two kills out of seven count toward the goal, so handing in is refused: the quest stays
        // open and no reward lands in slot 0.
        Assert.Contains("selectedQuestGoalsText: Kill 7 Skeletons(2 / 7)", SelectQuest(0));
        Run("call SideQuestManagerUi SideQuestManagerUi NpcSideQuestsCollectReward");
        Assert.False(Quest(1).isCompleted);
        Assert.Null(Game.inventoryManager.inventory.GetItemAtSlotId(0));
    }

    [Fact]
    public void QuestLogWithoutQuestsShowsTheEmptyNotice()
    {
        Run("scene level1\nwait 1\ncall SideQuestManagerUi SideQuestManagerUi OpenSideQuestsPanelForLog");
        SideQuestManagerUi ui = Find("SideQuestManagerUi").GetComponent<SideQuestManagerUi>();
        Assert.True(ui.noQuestsYetPanelGo.activeSelf);
        Assert.False(ui.npcSideQuestsLeftPanelGo.activeSelf);
    }

    [Fact]
    public void FullBackpackRefusesTheQuestReward()
    {
        LevelWithGuard();
        SelectQuest(1);
        Run("call SideQuestManagerUi SideQuestManagerUi AcceptQuest\ncall SideQuestManagerUi SideQuestManagerUi CloseNpcSideQuestsPanel\nnew Books ItemOnFloor,BoxCollider 0 2 3\nset Books ItemOnFloor itemIds 10000,10001\nclick Books\nwait 0.5");
        // Generated level 1 items are added until no space is left, after the book goals are
        // already reached.
        while (Game.inventoryManager.GetEmptySpaceCount() > 0)
            Game.inventoryManager.AddItem(Game.itemManager.GenerateItemForLevel(1, null, null, false), false, 1);
        OpenGuardQuests();
        SelectQuest(1);
        Assert.Contains("Not enough space in inventory.", Run("call SideQuestManagerUi SideQuestManagerUi NpcSideQuestsCollectReward\nshow OverlayInfo"));
        // The refused hand-in keeps the goals reached but the quest open, with its item and no
        // gold paid.
        Assert.True(Quest(2).isGoalsReached());
        Assert.False(Quest(2).isCompleted);
        Assert.Equal(1, Game.inventoryManager.inventory.GetItemCount(10000));
        Assert.Equal(0, Game.inventoryManager.inventory.goldAmount);
    }

    [Fact]
    public void JournalAndQuestProgressComeBackWithTheSave()
    {
        LevelWithGuard();
        SelectQuest(0);
        // The state is saved after one kill and one entry of each kind, then reloaded through
        // Continue, so every assertion below reads the loaded copy.
        Run("call SideQuestManagerUi SideQuestManagerUi AcceptQuest\ncall SideQuestManagerUi SideQuestManagerUi CloseNpcSideQuestsPanel\n"
            + "new Skel BlackSkeleton,NavMeshAgent,CapsuleCollider,Animator 0 2 20 tag=enemy\nwait 0.2\ncall Skel BlackSkeleton Die\n"
            + "call GameManager GameManager DiaryEntryFound 1\ncall GameManager GameManager NoteFound 3\ncall GameManager GameManager MapFound level1\n"
            + "call GameManager GameManager ArtifactFound 1\nclick SaveGame\nwait 2\ncall MainMenuManager MainMenuManager Continue\nwait 3");
        Assert.Equal(new List<int> { 1 }, Game.foundDiaryEntries);
        Assert.Equal(new List<int> { 3 }, Game.foundNotes);
        Assert.Equal(new List<string> { "level1" }, Game.foundMaps);
        Assert.True(Game.artifactManager.IsArtifactFound(1));
        Assert.True(Quest(1).isStarted);
        // The quest's kill count survives the reload as well as its started flag.
        Assert.Equal(1, Quest(1).goals[0].amountKilled);
    }
}
