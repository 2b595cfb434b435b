/*
 * Drives world objects through the text command runner from GameTest: each test loads a level,
 * creates and configures objects with new and set lines, acts with click, key, drag or call, then
 * checks inventory, status effects, chat text and scene state. Level loads level1 and fills the
 * backpack, Offer drags a backpack slot onto a named object, and Count reads item totals. The
 * TwoLevels script registers onload lines that rebuild the same objects each time level1 or level2
 * loads, so state checked after travel or after a restart and Continue is on rebuilt objects.
 */
using UnityEngine;
using Xunit;

// World part 2: altars, the skull gem lock, ingredients, the summoning statue, diary entries and
// decorations, their state across levels and saves, level exits, the teleport shrine and pads.
public class LevelTravelTests : GameTest
{
    // A level with the party at the origin facing +Z, and the backpack holding the given items.
    string Level(params int[] itemIds)
    {
        // Loads level1 first so items go into the inventory manager of the loaded scene; the text
        // this load prints is what Level returns.
        string output = Run("scene level1\nwait 0.5");
        foreach (int id in itemIds)
        {
            GameManager.instance.inventoryManager.AddItemById(id);
        }
        // UpdateInventory runs once after all additions, and callers then address items by slot in
        // the order given: Level(30003, 30005) puts 30003 in slot 0 and 30005 in slot 1, which the
        // common-offering test relies on.
        GameManager.instance.inventoryManager.UpdateInventory();
        return output;
    }

    // Drags the item in backpack slot SLOT over the world onto OBJ.
    string Offer(int slot, string obj)
    {
        // The #n suffix picks the n-th cloned inventory element, counting from 0, and its Image
        // child is dropped on the world drop zone with OBJ as the target.
        return Run("drag InventorySlots/InventoryElement(Clone)#" + slot + "/Image InventoryUseAtWorldDropzone " + obj);
    }

    /// <summary>
    /// Total of one item id in the backpack, read after each offering to see whether the item was
    /// taken.
    /// </summary>
    static int Count(int itemId)
    {
        return GameManager.instance.inventoryManager.inventory.GetItemCount(itemId);
    }

    [Fact]
    public void PrayingAltarGivesABuffForAnOfferingThenRestsForADay()
    {
        // Two copies, so after the first is taken a second one is still there to offer and the
        // refusal can be seen by the count staying at 1.
        Level(30005, 30005);
        // The glow is a child set as activeDecorationGo; using the altar is expected to switch it
        // off.
        Run(@"new Altar PrayingAltar,BoxCollider 0 0 3
            new AltarGlow Transform 0 1 3 parent=Altar
            set Altar PrayingAltar activeDecorationGo Altar/AltarGlow
            set Altar PrayingAltar requiredItemTypes FORGE_INGREDIENT
            set Altar PrayingAltar statusEffectsToGive CriticalHitChance
            wait 0.2");
        string output = Offer(0, "Altar");
        // The buff text is searched in the drag output and the chat window together, since it may
        // land in either.
        Assert.Contains("Critical hit chance", output + Run("show ChatWindowText"));
        Assert.IsType<CriticalHitChance>(GameManager.instance.rightPlayerManager.activeStatusEffects[0]);
        Assert.Equal(1, Count(30005));
        Assert.False(Find("Altar").transform.Find("AltarGlow").gameObject.activeSelf);
        // Both heroes' effects are cleared so the second offering is refused only because the
        // altar is resting, not because a buff is still active.
        GameManager.instance.leftPlayerManager.activeStatusEffects.Clear();
        GameManager.instance.rightPlayerManager.activeStatusEffects.Clear();
        Offer(0, "Altar");
        // Within the rest period the altar prints the depletion message and leaves the offered
        // item in the backpack.
        Assert.Contains("The power of the statue is depleted.", Run("show ChatWindowText"));
        Assert.Equal(1, Count(30005));
    }

    [Fact]
    public void PrayingAltarRefusesACommonOfferingAndGivesARuneForAnUncommonOne()
    {
        Level(30003, 30005);
        Run(@"new Altar PrayingAltar,BoxCollider 0 0 3
            set Altar PrayingAltar requiredItemTypes FORGE_INGREDIENT
            set Altar PrayingAltar statusEffectsToGive ForgeRune
            wait 0.2");
        // Slot 0's item is refused: it stays in the backpack and no 30001 appears.
        Offer(0, "Altar");
        Assert.Equal(1, Count(30003));
        Assert.Equal(0, Count(30001));
        // Slot 1's item is accepted, and the ForgeRune effect turns it into one 30001.
        Offer(1, "Altar");
        Assert.Equal(0, Count(30005));
        Assert.Equal(1, Count(30001));
    }

    [Fact]
    public void PrayingAltarSummonsAWaveForAnyOfferingAndPaysWhenItIsDead()
    {
        Level(30003);
        // The goblin far off at (50,0,50) is the template named by enemiesToSummon and is not
        // under Enemies; the summoned copy appears as Enemies/Goblin(Clone), placed from the Spawn
        // point.
        Run(@"new Enemies Transform 0 0 0
            new Goblin GoblinWarrior,NavMeshAgent,Animator,CapsuleCollider 50 0 50 tag=enemy layer=10
            new Spawn Transform 0 0 12
            new Altar PrayingAltar,BoxCollider 0 0 3
            set Altar PrayingAltar requiredItemTypes FORGE_INGREDIENT
            set Altar PrayingAltar statusEffectsToGive SummonEnemies
            set Altar PrayingAltar enemiesToSummon Goblin
            set Altar PrayingAltar spawnLocations Spawn
            wait 0.2");
        Offer(0, "Altar");
        Assert.Equal(0, Count(30003));
        int gold = GameManager.instance.inventoryManager.inventory.goldAmount;
        // A Hurt far above any health kills the summoned goblin; the four-second wait comes before
        // the gold is read, and the altar pays 10.
        Run("call Enemies/Goblin(Clone) GoblinWarrior Hurt 10000 null\nwait 4");
        Assert.Equal(gold + 10, GameManager.instance.inventoryManager.inventory.goldAmount);
    }

    [Fact]
    public void ClickAltarGivesManaRegenerationThenIsDepleted()
    {
        Level();
        // No item is needed here: a click gives givesAmount of statusEffectToGive.
        Run(@"new Altar ClickAltar,BoxCollider 0 0 3
            new AltarGlow Transform 0 1 3 parent=Altar
            set Altar ClickAltar activeDecorationGo Altar/AltarGlow
            set Altar ClickAltar statusEffectToGive ManaRegen
            set Altar ClickAltar givesAmount 50
            wait 0.2
            click Altar");
        Assert.IsType<ManaRegen>(GameManager.instance.leftPlayerManager.activeStatusEffects[0]);
        Assert.Contains("You got 50 mana regeneration.", Run("show ChatWindowText"));
        // The second click is refused and the right hero still has exactly one effect, showing the
        // first click buffed both heroes and the second added nothing.
        Run("click Altar");
        Assert.Contains("The power of the statue is depleted.", Run("show ChatWindowText"));
        Assert.Single(GameManager.instance.rightPlayerManager.activeStatusEffects);
    }

    [Fact]
    public void SkullGemLockOpensItsDoorWithBothGems()
    {
        Level(60000, 60005);
        // The Door gets tag=door and an AudioSource; targetDoor links the lock to it.
        Run(@"new Gate Door,AudioSource,BoxCollider 0 0 6 tag=door
            new Skull SkullGemLock,BoxCollider 0 0 3
            set Skull SkullGemLock requiredLeftItemId 60000
            set Skull SkullGemLock requiredRightItemId 60005
            set Skull SkullGemLock targetDoor Gate
            wait 0.2
            click Skull");
        // Clicking before any gem only describes the empty lock.
        Assert.Contains("Skull with empty sockets", Run("show ChatWindowText"));
        Offer(0, "Skull");
        // One gem is not enough: the door stays closed after the left socket is filled.
        Assert.False(Find("Gate").GetComponent<Door>().doorData.isOpened);
        Offer(1, "Skull");
        Run("wait 4");
        Assert.True(Find("Gate").GetComponent<Door>().doorData.isOpened);
        // Both gems are taken from the backpack.
        Assert.Equal(0, Count(60000) + Count(60005));
    }

    [Fact]
    public void IngredientSpotGivesAWeightedItemThenRests()
    {
        Level();
        // Weights 0 and 5 leave 30007 as the only possible pick, so the random choice is fixed;
        // the second click falls inside the rest period and gives only the patience message.
        Run(@"new Herbs CollectibleIngredient,BoxCollider 0 0 3
            set Herbs CollectibleIngredient collectibleItemIds 30003,30007
            set Herbs CollectibleIngredient collectibleItemIdWeights 0,5
            wait 0.2
            click Herbs
            click Herbs");
        Assert.Equal(1, Count(30007));
        Assert.Equal(0, Count(30003));
        Assert.Contains("Be patient, nature needs time", Run("show ChatWindowText"));
    }

    [Fact]
    public void SummoningStatueSummonsItsEnemyOnce()
    {
        // Two copies, so the refused second offering is told apart from an empty backpack by the
        // count staying at 1.
        Level(30010, 30010);
        Run(@"new Enemies Transform 0 0 0
            new Goblin GoblinWarrior,NavMeshAgent,Animator,CapsuleCollider 50 0 50 tag=enemy layer=10
            new Spawn Transform 0 0 6
            new Statue SummoningStatue,BoxCollider 0 0 3
            set Statue SummoningStatue requiredItemId 30010
            set Statue SummoningStatue spawnLocation Spawn
            set Statue SummoningStatue enemyToSummon Goblin
            wait 0.2");
        Offer(0, "Statue");
        Assert.Equal(1, Count(30010));
        // Exactly one BaseEnemy under Enemies is the summoned copy, since the template goblin sits
        // outside it.
        Assert.Single(Find("Enemies").GetComponentsInChildren<BaseEnemy>());
        Offer(0, "Statue");
        Assert.Contains("The power of the statue is depleted.", Run("show ChatWindowText"));
        Assert.Equal(1, Count(30010));
    }

    [Fact]
    public void DiaryTriggersAndDecorationsTellThePlayer()
    {
        Level();
        // Bones prints its description on click, Page adds entry 4 on click, and Mark is a trigger
        // collider at the party's origin that adds entry 5 without any click.
        Run(@"new Bones DecorationClick,BoxCollider 0 0 3
            set Bones DecorationClick description ""Old bones lie here.""
            new Page DiaryLogOnClickTrigger,BoxCollider 1 0 3
            set Page DiaryLogOnClickTrigger entryId 4
            new Mark DiaryLogTrigger,BoxCollider 0 0 0
            set Mark BoxCollider isTrigger true
            set Mark DiaryLogTrigger entryId 5
            wait 0.2
            click Bones
            click Page");
        Assert.Contains("Old bones lie here.", Run("show ChatWindowText"));
        // Both entries end up in foundDiaryEntries, expected as 4 then 5.
        Assert.Equal(new[] { 4, 5 }, GameManager.instance.foundDiaryEntries.ToArray());
    }

    [Fact]
    public void WalkingIntoALevelExitSavesAndEntersTheNextLevelAtItsStartPoint()
    {
        Level();
        // ReplaceSkillAtSlot 1 is read back from AttackButtonSlot2Left, so index 1 is the second
        // button; the onload lines put Gate2 into level2 turned 90 degrees so arrival position and
        // facing can be checked.
        string output = Run(@"call GameManager GameManager ReplaceSkillAtSlot 1 2 left
            onload level2 new Gate2 Transform 12 0 18
            onload level2 set Gate2 Transform eulerAngles 0,90,0
            new Exit ChangeLevelTrigger,BoxCollider 0 0 3 tag=changeLevel
            set Exit ChangeLevelTrigger levelName level2
            set Exit ChangeLevelTrigger startingPointName Gate2
            wait 0.2
            key W
            wait 1.5");
        // Stepping forward with W reaches the exit collider at z=3, which starts the change.
        Assert.DoesNotContain("[Error]", output);
        // The skill bar keeps its skills.
        Assert.Equal("BasicMeleeAttack", Run("get AttackButtonSlot2Left AttackButton skill").Trim());
        Assert.Equal("level2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The party lands on Gate2's position, and GetFacing gives 3 for its 90 degree turn.
        Assert.Equal(new Vector3(12, 0, 18), Find("PlayerPrefab").transform.position);
        Assert.Equal(3, Find("PlayerPrefab").GetComponent<GridMovement>().GetFacing());
        Assert.Contains("LevelTitle: level2", Run("show LevelTitle"));
        Assert.Contains("Enemies respawned!", Run("show ChatWindowText"));
        // The save still names level1: it is written for the level being left.
        Assert.Equal("level1", SaveManager.GetCurrentSaveFile().currentLevelName);
    }

    [Fact]
    public void TheExitToLevel12OpensTheBetaEndPopupInstead()
    {
        Level();
        // level12 is handled apart from other levels: the trigger shows BetaEndOverlay and the
        // scene stays level1.
        Run(@"new Exit ChangeLevelTrigger,BoxCollider 0 0 3 tag=changeLevel
            set Exit ChangeLevelTrigger levelName level12
            wait 0.2
            key W
            wait 1");
        Assert.Equal("level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(Find("BetaEndOverlay").activeSelf);
    }

    [Fact]
    public void TeleportShrineUnlocksItsLevelAndTravelsToAnUnlockedOne()
    {
        // The shrine has only tag=teleport and is made in level3; LevelTeleportPoint in level1 is
        // where travel to level1 arrives.
        Run(@"onload level3 new Shrine BoxCollider 0 0 3 tag=teleport
            onload level1 new LevelTeleportPoint Transform 6 0 12
            scene level3
            wait 0.5
            key W
            wait 1");
        Assert.Contains("level3 teleport Unlocked!", Run("show ChatWindowText"));
        Assert.Contains("level3 (current location)", Run("show TeleportPanelElement"));
        // Clicking elements #2 and #1 leaves the scene at level3, while #0 then travels to level1.
        Run("click TeleportPanelContent/TeleportPanelElement(Clone)#2\nclick TeleportPanelContent/TeleportPanelElement(Clone)#1");
        Assert.Equal("level3", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Run("click TeleportPanelContent/TeleportPanelElement(Clone)#0\nwait 1");
        Assert.Equal("level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(6, 0, 12), Find("PlayerPrefab").transform.position);
        // Time runs at normal speed again after travel.
        Assert.Equal(1f, Time.timeScale);
        string panel = Run("show TeleportPanelElement");
        // Back in level1 the level3 entry has lost its current-location suffix, and some entry
        // still reads LOCKED.
        Assert.Contains("Text: level3\n", panel);
        Assert.Contains("LOCKED", panel);
    }

    [Fact]
    public void TeleportPadMovesThePartyToItsPair()
    {
        Level();
        // Each pad names the other as destination; walking onto PadA moves the party to PadB,
        // which is not sent back, and takes PadB's 90 degree turn, facing 3.
        Run(@"new PadA LocalTeleport,BoxCollider 0 0 6 tag=localTeleport
            new PadB LocalTeleport,BoxCollider 24 0 30 tag=localTeleport
            set PadB Transform eulerAngles 0,90,0
            set PadA LocalTeleport destination PadB
            set PadB LocalTeleport destination PadA
            wait 0.2
            key W
            wait 1.5");
        Assert.Equal(new Vector3(24, 0, 30), Find("PlayerPrefab").transform.position);
        Assert.Equal(3, Find("PlayerPrefab").GetComponent<GridMovement>().GetFacing());
    }

    [Fact]
    public void RespawnAtTheBlacksmithFacesTheWayItsStartPointTurns()
    {
        NewGame();
        // A yaw of 89.8 rather than 90 still gives facing 3; fatal damage to both heroes brings up
        // the respawn choice.
        Run(@"onload level1 new LevelStartPointForRespawn Transform 6 0 12
            onload level1 set LevelStartPointForRespawn Transform eulerAngles 0,89.8,0
            call PlayerPrefab/LeftPlayer LeftPlayer Hurt 5000 true
            call PlayerPrefab/RightPlayer RightPlayer Hurt 5000 true
            wait 2
            click RespawnAtBlacksmith
            wait 2");
        // The party arrives at height 2, above the start point's 0.
        Assert.Equal(new Vector3(6, 2, 12), Find("PlayerPrefab").transform.position);
        Assert.Equal(3, Find("PlayerPrefab").GetComponent<GridMovement>().GetFacing());
    }

    // Altar, gem lock and ingredient spot in level1, an exit to level2 and one back.
    const string TwoLevels = @"onload level1 new Altar ClickAltar,BoxCollider -2 0 2
        onload level1 new AltarGlow Transform -2 1 2 parent=Altar
        onload level1 set Altar ClickAltar activeDecorationGo Altar/AltarGlow
        onload level1 set Altar ClickAltar statusEffectToGive ManaRegen
        onload level1 new Skull SkullGemLock,BoxCollider 2 0 4
        onload level1 set Skull SkullGemLock requiredLeftItemId 60000
        onload level1 new Herbs CollectibleIngredient,BoxCollider 0 0 -3
        onload level1 set Herbs CollectibleIngredient collectibleItemIds 30003
        onload level1 new Exit ChangeLevelTrigger,BoxCollider 0 0 3 tag=changeLevel
        onload level1 set Exit ChangeLevelTrigger levelName level2
        onload level1 new Back1 Transform 0 0 -1
        onload level1 new Stand SkillStand,BoxCollider 2 0 -2
        onload level1 set Stand SkillStand skillId 2
        onload level2 new Exit ChangeLevelTrigger,BoxCollider 0 0 3 tag=changeLevel
        onload level2 set Exit ChangeLevelTrigger levelName level1
        onload level2 set Exit ChangeLevelTrigger startingPointName Back1";

    /// <summary>
    /// Checks level1's rebuilt objects: glow off, left socket filled, skill picked up, ingredient
    /// time set; clicking altar and herbs again then gives nothing, so 30003 stays at the one
    /// collected earlier.
    /// </summary>
    void AssertLevel1Kept()
    {
        Assert.False(Find("Altar").transform.Find("AltarGlow").gameObject.activeSelf);
        Assert.True(Find("Skull").GetComponent<SkullGemLock>().skullGemLockData.isLeftEyeFilled);
        Assert.True(Find("Stand").GetComponent<SkillStand>().skillStandData.isPickedUp);
        Assert.NotEqual(default, Find("Herbs").GetComponent<CollectibleIngredient>().collectibleIngredientData.lastCollectedDateTime);
        Run("click Altar\nclick Herbs");
        Assert.Equal(1, Count(30003));
        Assert.Contains("The power of the statue is depleted.", Run("show ChatWindowText"));
    }

    [Fact]
    public void WorldObjectsKeepTheirStateAcrossLevelsAndSaves()
    {
        // Registers the onload lines before Level loads level1, so the objects exist from the
        // first load.
        Run(TwoLevels);
        Level(60000);
        Run("click Altar\nclick Herbs\nclick Stand");
        Assert.Contains(2, GameManager.instance.skillManager.foundSkills);
        Offer(0, "Skull");
        // Goes to level2 through the first exit and back through level2's exit, which lands on
        // Back1 at (0,0,-1).
        Run("key W\nwait 1.5\nkey W\nwait 1.5");
        Assert.Equal(new Vector3(0, 0, -1), Find("PlayerPrefab").transform.position);
        AssertLevel1Kept();
        Run("click ButtonMenu\nclick SaveGame\nwait 1");
        // After the restart TwoLevels runs again before Continue, so the same objects are rebuilt
        // and their state must come from the save.
        GameHost.Start();
        Run(TwoLevels + "\ncall MainMenuManager MainMenuManager Continue\nwait 2");
        AssertLevel1Kept();
    }

    [Fact]
    public void AFullBackpackGathersNothingAndLeavesTheSpotReady()
    {
        // Twenty-five copies of 8000 are meant to leave no room for the herb.
        Level(8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000, 8000);
        Run(@"new Herbs CollectibleIngredient,BoxCollider 0 0 3
            set Herbs CollectibleIngredient collectibleItemIds 30003
            wait 0.2
            click Herbs");
        Assert.Equal(0, Count(30003));
        // A failed gather leaves lastCollectedDateTime at its default, so the spot is not put to
        // rest.
        Assert.Equal(default, Find("Herbs").GetComponent<CollectibleIngredient>().collectibleIngredientData.lastCollectedDateTime);
        // Taking one item out of slot 0 makes room, and the next click gathers.
        GameManager.instance.inventoryManager.RemoveItemAtSlot(0, 1);
        Run("click Herbs");
        Assert.Equal(1, Count(30003));
    }

    [Fact]
    public void ClickAltarGivesNothingWhileManaRegenerationLastsAndStaysReady()
    {
        Level();
        Run(@"new Altar ClickAltar,BoxCollider 0 0 3
            set Altar ClickAltar statusEffectToGive ManaRegen
            wait 0.2");
        // The left hero gets a ManaRegen with 60 seconds remaining, so the altar sees the effect
        // as still running.
        ManaRegen regen = new ManaRegen();
        regen.remainingTime = 60;
        GameManager.instance.leftPlayerManager.activeStatusEffects.Add(regen);
        Run("click Altar");
        // Nothing reaches the right hero and lastUsedDateTime stays default, so the altar remains
        // ready.
        Assert.Empty(GameManager.instance.rightPlayerManager.activeStatusEffects);
        Assert.Equal(default, Find("Altar").GetComponent<ClickAltar>().clickAltarData.lastUsedDateTime);
    }

    [Fact]
    public void SkullGemLockRefusesAnotherItem()
    {
        Level(60001);
        Run(@"new Skull SkullGemLock,BoxCollider 0 0 3
            set Skull SkullGemLock requiredLeftItemId 60000
            set Skull SkullGemLock requiredRightItemId 60005
            wait 0.2");
        // An item matching neither required id is refused: it stays in the backpack and the left
        // socket stays empty.
        Offer(0, "Skull");
        Assert.Equal(1, Count(60001));
        Assert.False(Find("Skull").GetComponent<SkullGemLock>().skullGemLockData.isLeftEyeFilled);
    }
}
