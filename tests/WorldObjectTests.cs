/*
 * Loads level1 through Level, places world objects with script commands and checks how each reacts
 * to taps, dropped items and the party's position: skill stands, NPC talk rows, key, lever and
 * enemy-locked doors, chests, pots, the well, wooden walls, traps and secret doors. The backpack
 * in these tests gets its items only from the test's own chests, so BackpackIds is compared with
 * chest contents directly. State is mostly read from GameManager.instance and from components on
 * the placed objects rather than from command output. Shown relies on GameObject.Find, which finds
 * only active objects, so false means a button or panel is hidden or absent.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// World objects in a level: skill stands, NPC talk, doors, chests, pots, the well, walls, traps and secret doors.
public class WorldObjectTests : GameTest
{
    /// <summary>
    /// Shortcut to the running game's manager singleton, read after each Run.
    /// </summary>
    static GameManager Game => GameManager.instance;

    // Level1 with the given objects placed (host lines); the party stands at the origin facing +z.
    string Level(string objects)
    {
        // Objects are placed only after the scene has had one second to load; the short final wait
        // lets them initialise.
        return Run("scene level1\nwait 1\n" + objects + "\nwait 0.1");
    }

    // Whether the object is active on the screen.
    static bool Shown(string name)
    {
        // GameObject.Find skips inactive objects, so a hidden button counts as not shown.
        return GameObject.Find(name) != null;
    }

    static int[] BackpackIds()
    {
        // Ids come in the order the dictionary yields its values, which the tests compare with
        // chest contents in their listed order.
        return Game.inventoryManager.inventory.itemsDictionary.Values.Select(item => item.id).ToArray();
    }

    [Fact]
    public void SkillStandFindsALearnableSkillThatStaysTakenAfterALoad()
    {
        // The stand holds skill 9.
        Level("new Stand SkillStand,BoxCollider 0 0 2\nset Stand SkillStand skillId 9");
        string screen = Run("click Stand\nshow found");
        // The first tap reveals the MagicArrow skill.
        Assert.Contains("OverlayInfoText: You found MagicArrow ability", screen);
        Run("click Stand");
        // A second tap adds no duplicate: the found list holds the starting skill 1 and skill 9
        // once each.
        Assert.Equal(new[] { 1, 9 }, Game.skillManager.foundSkills);
        // Saving and continuing reloads the level; both the found skill and the stand's picked-up
        // flag must survive the reload.
        Run("click SaveGame\nwait 2\ncall MainMenuManager MainMenuManager Continue\nwait 3");
        Assert.Contains(9, Game.skillManager.foundSkills);
        Assert.True(Find("Stand").GetComponent<SkillStand>().skillStandData.isPickedUp);
        screen = Run("click ButtonSkills\nshow AbilityElement(Clone)_3");
        Assert.Contains("_3/Name: MagicArrow", screen);
        // The skills panel lists the found skill at element 3 with a Learn button, so it is found
        // but not yet learned.
        Assert.Contains("_3/UpgradeButton/UpgradeButtonText: Learn", screen);
    }

    [Fact]
    public void BlacksmithTalksRowByRowGivesDiaryAndArtifactAndTrades()
    {
        Level("new Smith NpcClick,BoxCollider 0 0 2\nset Smith NpcClick npc BLACKSMITH");
        // The half-second waits let each talk row appear before it is read.
        string screen = Run("click Smith\nwait 0.5\nshow NPCTalkText");
        Assert.Contains("I am Kikdrad Greyflayer", screen);
        Assert.True(Shown("NpcTalkPanelNextButton"));
        Assert.True(Shown("NpcTalkPanelTradeButton"));
        Assert.True(Shown("NpcTalkPanelSideQuestsButton"));
        // The second row records diary entry 2.
        screen = Run("click NpcTalkPanelNextButton\nwait 0.5\nshow Chat");
        Assert.Contains("New entry in the diary!", screen);
        Assert.Equal(new[] { 2 }, Game.foundDiaryEntries);
        // The third row grants artifact 1 and diary entry 6.
        screen = Run("click NpcTalkPanelNextButton\nwait 0.5\nshow");
        Assert.Contains("OverlayInfoTextWithBgText: You got a new artifact!", screen);
        Assert.Equal(new[] { 1 }, Game.artifactManager.foundArtifacts);
        Assert.Contains(6, Game.foundDiaryEntries);
        screen = Run("click NpcTalkPanelNextButton\nwait 0.5\nshow NPCTalkText");
        Assert.Contains("have a look at my goods", screen);
        // The last row hides the Next button.
        Assert.False(Shown("NpcTalkPanelNextButton"));
        // Reopening the talk resumes at the last row, and the artifact list still holds one entry,
        // so it is not granted twice.
        screen = Run("click NpcTalkPanelClose\nclick Smith\nwait 0.5\nshow NPCTalkText");
        Assert.Contains("have a look at my goods", screen);
        Assert.Equal(new[] { 1 }, Game.artifactManager.foundArtifacts);
        Run("click NpcTalkPanelTradeButton\nwait 0.5");
        Assert.True(Shown("NpcPanel"));
        Assert.Equal("Kikdrad Greyflayer The blacksmith", GuiManager.instance.npcTradePanelNpcName.text);
        // The trade stock holds item 50001.
        Assert.Contains(Game.npcInventoryManager.inventory.itemsDictionary.Values, item => item.id == 50001);
    }

    [Fact]
    public void GuardKeepsHisPotionUntilTheBackpackHasRoom()
    {
        // The crate behind the party holds 25 swords, which fill the backpack before the guard is
        // asked.
        Level("new Guard NpcClick,BoxCollider 0 0 2\nset Guard NpcClick npc GUARD_AT_LEVEL_3\n"
            + "new Crate Chest,BoxCollider,Animator 0 0 -2\nset Crate Chest isRandom false\n"
            + "set Crate Chest itemIds " + string.Join(",", Enumerable.Repeat(8000, 25)));
        // Opening the crate first leaves no room for the guard's gift.
        Run("click Crate\nclick Guard\nwait 0.5\nclick NpcTalkPanelNextButton\nwait 0.5");
        Assert.False(Shown("NpcTalkPanelTradeButton"));
        // The guard offers no trade button and his potion 7004 is not given.
        Assert.DoesNotContain(7004, BackpackIds());
        string screen = Run("click NpcTalkPanelNextButton\nwait 0.5\nshow NPCTalkText");
        Assert.Contains("Take this potion", screen);
        // The talk row stays at 2 instead of moving past the gift.
        Assert.Equal(2, Game.npcGuardAtLevel3.npcData.currentTalkRow);
    }

    [Fact]
    public void KeyDoorOpensWithItsKeyFromTheBackpackOnly()
    {
        // The door opens only with item 9002; the chest behind the party gives 8000 and 9002 in
        // that order.
        Level("new Door Door,BoxCollider,AudioSource 0 0 3 tag=door\nset Door Door openType KEY\nset Door Door requiredItemId 9002\n"
            + "new KeyChest Chest,BoxCollider,Animator 0 0 -2\nset KeyChest Chest isRandom false\nset KeyChest Chest itemIds 8000,9002");
        // Tapping the locked door before opening the chest only prints the key message.
        string screen = Run("click Door\nclick KeyChest\nshow Chat");
        Assert.Contains("You need a key to open this door.", screen);
        Assert.Equal(new[] { 8000, 9002 }, BackpackIds());
        // Slot 0 holds the sword, which does not fit the lock.
        screen = Run("click ButtonInventory\nwait 0.5\ndrag InventorySlots/InventoryElement(Clone)#0/Image InventoryUseAtWorldDropzone Door\nshow Chat");
        Assert.Contains("This key does not fit in the lock.", screen);
        Assert.False(Find("Door").GetComponent<Door>().doorData.isOpened);
        // Slot 1 holds the key; the four seconds let the door slide open.
        screen = Run("click ButtonInventory\nwait 0.5\ndrag InventorySlots/InventoryElement(Clone)#1/Image InventoryUseAtWorldDropzone Door\nwait 4\nshow Chat");
        Assert.Contains("Nether Chamber Key key used", screen);
        Assert.Equal(new[] { 8000 }, BackpackIds());
        // The key is consumed, and the open door has moved from z 3 to z -3.4.
        Assert.Equal(-3.4f, Find("Door").transform.localPosition.z, 3);
    }

    [Fact]
    public void ClickDoorOpensAndLeverDoorOpensOnlyByItsLeverSpawningEnemiesOnce()
    {
        // Door1 opens by a tap, while Door opens only by its lever, which spawns the skeleton
        // template at the Spawn point. The template itself stands far off at (40, 0, 40).
        Level("new Door1 Door,BoxCollider,AudioSource 2 0 3 tag=door\n"
            + "new Door Door,BoxCollider,AudioSource 0 0 3 tag=door\nset Door Door openType LEVER\n"
            + "new Lever DoorLever,BoxCollider,AudioSource 1 0 2 tag=doorLever\nset Lever DoorLever doorGameObject Door\n"
            + "set Lever DoorLever isTheSpawnedEnemiesForDailyDungeon false\n"
            + "new SkeletonPrefab Skeleton,CapsuleCollider,NavMeshAgent,Animator 40 0 40 tag=enemy\n"
            + "new Spawn AudioSource 0 0 6\nset Lever DoorLever spawnEnemyPoints Spawn\nset Lever DoorLever enemiesToSpawn SkeletonPrefab");
        // A plain door opens on a tap.
        Run("click Door1\nwait 4");
        Assert.True(Find("Door1").GetComponent<Door>().doorData.isOpened);
        // Tapping the lever door only reports that it is locked.
        string screen = Run("click Door\nwait 1\nshow Chat");
        Assert.Contains("The door is locked.", screen);
        Assert.False(Find("Door").GetComponent<Door>().doorData.isOpened);
        screen = Run("click Lever\nwait 4\nshow Chat");
        Assert.Contains("You hear the sound of an opening door.", screen);
        Assert.True(Find("Door").GetComponent<Door>().doorData.isOpened);
        // Spawned copies are placed under an Enemies object.
        Assert.NotNull(Find("Enemies/SkeletonPrefab(Clone)"));
        // Two more pulls close the door and then reopen it.
        screen = Run("click Lever\nwait 4\nclick Lever\nwait 4\nshow Chat");
        Assert.Contains("You hear the sound of a closing door.", screen);
        Assert.True(Find("Door").GetComponent<Door>().doorData.isOpened);
        // After three pulls there is still one spawned enemy, so the lever spawns only on its
        // first pull.
        Assert.Single(Find("Enemies").transform.Cast<Transform>());
    }

    [Fact]
    public void ARelativeSlidingDoorClosesBackWhereItStood()
    {
        // The door stands at z 9 and slides sideways relative to where it stands.
        Level("new Door Door,BoxCollider,AudioSource 0 0 9 tag=door\nset Door Door openType LEVER\n"
            + "set Door Door openDirection HORIZONTAL_SLIDE_LEFT_RELATIVE\n"
            + "new Lever DoorLever,BoxCollider,AudioSource 1 0 2 tag=doorLever\nset Lever DoorLever doorGameObject Door");
        Run("click Lever\nwait 4");
        // Opening moves it from z 9 to z 6.7.
        Assert.Equal(6.7f, Find("Door").transform.localPosition.z, 3);
        Run("click Lever\nwait 4");
        // Closing returns it to its starting z of 9.
        Assert.Equal(9f, Find("Door").transform.localPosition.z, 3);
    }

    [Fact]
    public void DoorOpensWhenItsListedEnemiesDie()
    {
        // The door lists both skeletons as enemies that must die before it opens.
        Level("new Skeleton1 Skeleton,CapsuleCollider,NavMeshAgent,Animator 3 0 8 tag=enemy\n"
            + "new Skeleton2 Skeleton,CapsuleCollider,NavMeshAgent,Animator -3 0 8 tag=enemy\n"
            + "new Door Door,BoxCollider,AudioSource 0 0 3 tag=door\nset Door Door enemiesToKillForOpen Skeleton1,Skeleton2");
        // Huge damage kills the first skeleton, but one death is not enough.
        Run("call Skeleton1 Skeleton Hurt 100000 null\nwait 1");
        Assert.False(Find("Door").GetComponent<Door>().doorData.isOpened);
        // The second death opens the door.
        Run("call Skeleton2 Skeleton Hurt 100000 null\nwait 4");
        Assert.True(Find("Door").GetComponent<Door>().doorData.isOpened);
    }

    [Fact]
    public void ChestsGiveGemsRandomLootOrTheirItemsAndGoldAndALockedOneNeedsItsKey()
    {
        // Four chests: gems only, random loot, fixed items with gold, and a locked one holding its
        // own key.
        Level("new GemChest Chest,BoxCollider,Animator 0 0 2\nset GemChest Chest gemAmount 5\n"
            + "new RandomChest Chest,BoxCollider,Animator 1 0 2\n"
            + "new FixedChest Chest,BoxCollider,Animator -1 0 2\nset FixedChest Chest isRandom false\n"
            + "set FixedChest Chest itemIds 7000,8000\nset FixedChest Chest goldAmount 33\n"
            + "new LockedChest Chest,BoxCollider,Animator 0 0 -2\nset LockedChest Chest keyId 9002\nset LockedChest Chest isRandom false\n"
            + "set LockedChest Chest itemIds 9002\nset LockedChest Chest goldAmount 7");
        // The first tap on the gem chest reports 5 gems.
        string screen = Run("click GemChest\nshow gems");
        Assert.Contains("gemTutorialPanelGemAmountText: You found 5 gems!", screen);
        Assert.Equal(5, Game.GetCurrentGemAmount());
        // A second tap on the gem chest reports it is already opened.
        screen = Run("click GemChest\nclick RandomChest\nclick FixedChest\nclick LockedChest\nshow Chat");
        Assert.Contains("Already opened.", screen);
        Assert.Contains("Small Health Potion added to inventory.", screen);
        Assert.Contains("You got 33 gold.", screen);
        Assert.Contains("You need a key to open this chest.", screen);
        // Three entries: the fixed chest's two items plus one from the random chest; the gem chest
        // gives no item and the locked chest stays shut.
        Assert.Equal(3, BackpackIds().Length);
        // Gold above 33 means the random chest added gold to the fixed chest's 33.
        Assert.True(Game.inventoryManager.inventory.goldAmount > 33);
        Assert.True(Find("RandomChest").GetComponent<Chest>().isOpened);
        Assert.False(Find("LockedChest").GetComponent<Chest>().isOpened);
    }

    [Fact]
    public void AChestStaysShutWhenTheBackpackCannotTakeItsLoot()
    {
        // The crate's 25 swords fill the backpack before the second chest is tapped.
        Level("new Crate Chest,BoxCollider,Animator 0 0 2\nset Crate Chest isRandom false\n"
            + "set Crate Chest itemIds " + string.Join(",", Enumerable.Repeat(8000, 25)) + "\n"
            + "new FixedChest Chest,BoxCollider,Animator 1 0 2\nset FixedChest Chest isRandom false\nset FixedChest Chest itemIds 8001\n"
            + "set FixedChest Chest goldAmount 20");
        Run("click Crate\nclick FixedChest");
        // The second chest stays closed and its 20 gold is not given either.
        Assert.False(Find("FixedChest").GetComponent<Chest>().isOpened);
        Assert.Equal(25, BackpackIds().Length);
        Assert.Equal(0, Game.inventoryManager.inventory.goldAmount);
    }

    [Fact]
    public void ObjectsOutOfReachIgnoreATap()
    {
        // Each object stands farther away than those that respond in the other tests: the chest 8
        // ahead, the pot 8 behind and the door 6 to the side.
        Level("new Chest Chest,BoxCollider,Animator 0 0 8\nset Chest Chest gemAmount 5\n"
            + "new Pot Breakable,BoxCollider,AudioSource 0 0 -8 tag=breakable\nset Pot Breakable isRandom false\nset Pot Breakable goldAmount 12\n"
            + "new Door Door,BoxCollider,AudioSource 6 0 0 tag=door");
        Run("click Chest\nclick Pot\nclick Door\nwait 4");
        Assert.False(Find("Chest").GetComponent<Chest>().isOpened);
        Assert.False(Find("Pot").GetComponent<Breakable>().breakableData.isOpened);
        Assert.False(Find("Door").GetComponent<Door>().doorData.isOpened);
        // No gems, so the gem chest did not open.
        Assert.Equal(0, Game.GetCurrentGemAmount());
    }

    [Fact]
    public void PotsBreakOnceGivingGoldOrNothing()
    {
        // The empty pot is not random and holds no gold.
        Level("new Pot Breakable,BoxCollider,AudioSource 0 0 2 tag=breakable\nset Pot Breakable isRandom false\nset Pot Breakable goldAmount 12\n"
            + "new EmptyPot Breakable,BoxCollider,AudioSource 1 0 2 tag=breakable\nset EmptyPot Breakable isRandom false");
        // The pot is tapped twice, yet the gold stays at 12, so it breaks only once.
        string screen = Run("click Pot\nclick Pot\nclick EmptyPot\nwait 1\nshow Chat");
        Assert.Contains("You got 12 gold.", screen);
        Assert.Contains("Empty...", screen);
        Assert.Equal(12, Game.inventoryManager.inventory.goldAmount);
        // Breaking removes the Intact child, shows the Broken child and disables the pot's
        // collider.
        Assert.Throws<System.ArgumentException>(() => Find("Pot/Intact"));
        Assert.NotNull(Find("Pot/Broken"));
        Assert.False(Find("Pot").GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void WellRevivesAndRefillsThenNeedsTime()
    {
        Level("new Well Well,BoxCollider 0 0 -3 tag=well");
        // The left player takes 1000 damage and dies; the right player loses 30 health and 50
        // mana.
        Run("call PlayerPrefab/LeftPlayer LeftPlayer Hurt 1000\ncall PlayerPrefab/RightPlayer RightPlayer Hurt 30\n"
            + "call PlayerPrefab/RightPlayer RightPlayer UseMana 50");
        Assert.True(Game.leftPlayerManager.IsDead());
        // The well revives the dead player and restores both players' health and mana to their
        // maximum.
        string screen = Run("click Well\nwait 2\nshow Well");
        Assert.Contains("The Well of Luminous Power restored", screen);
        Assert.False(Game.leftPlayerManager.IsDead());
        Assert.Equal(Game.leftPlayerManager.stat.maxHealthPoints, Game.leftPlayerManager.stat.healthPoints);
        Assert.Equal(Game.rightPlayerManager.stat.maxHealthPoints, Game.rightPlayerManager.stat.healthPoints);
        Assert.Equal(Game.rightPlayerManager.stat.maxManaPoints, Game.rightPlayerManager.stat.manaPoints);
        // Its particles switch off after use.
        Assert.False(Find("Well").GetComponent<Well>().particleGo.activeSelf);
        Run("call PlayerPrefab/RightPlayer RightPlayer Hurt 30");
        // A second use right away is refused, and the new 30 damage remains.
        screen = Run("click Well\nshow well");
        Assert.Contains("The well's power is not restored yet.", screen);
        Assert.True(Game.rightPlayerManager.stat.healthPoints < Game.rightPlayerManager.stat.maxHealthPoints);
    }

    [Fact]
    public void TappingAWoodenWallTellsHowToBreakIt()
    {
        Level("new Wall BreakableWoodWall,BoxCollider 0 0 2 tag=BreakableWoodWall");
        string screen = Run("click Wall\nshow Made");
        // The message explains that weapons can't break the wall; the expected text starts with
        // the chat's earlier welcome line.
        Assert.Contains("ChatWindowText: \nWelcome to Moonshades 1.0.0\nMade of ancient hardwood, weapons can't break it.", screen);
        // Tapping does not break the wall.
        Assert.False(Find("Wall").GetComponent<BreakableWoodWall>().breakableWoodWallData.isBreaked);
    }

    [Fact]
    public void SpikesHurtThePartyUntilTheirLeverStopsThem()
    {
        // The spikes hang 3 units up over the party's origin with a trigger collider, linked to
        // the lever.
        Level("new Spikes DeathTrap,BoxCollider,AudioSource 0 3 0 tag=spikeTrap\nset Spikes BoxCollider isTrigger true\n"
            + "new TrapLever TrapLever,BoxCollider,AudioSource 1 0 2\nset TrapLever TrapLever deathTraps Spikes");
        Run("wait 3");
        // Three seconds under the spikes take each player from 100 to 80.
        Assert.Equal(80f, Game.leftPlayerManager.stat.healthPoints);
        Assert.Equal(80f, Game.rightPlayerManager.stat.healthPoints);
        // The lever stops the trap, and the next four seconds do no more damage.
        string screen = Run("click TrapLever\nwait 4\nshow Chat");
        Assert.Contains("Something clicked.", screen);
        Assert.Equal(80f, Game.leftPlayerManager.stat.healthPoints);
        // The spikes end at y 3.
        Assert.Equal(3f, Find("Spikes").transform.position.y);
    }

    [Fact]
    public void ArrowTrapShootsWhenThePartyStepsOnIt()
    {
        // The trigger lies 2 units ahead; its projectile child starts 6 units behind the party.
        Level("new ArrowTrap TrapTrigger,BoxCollider 0 0 2\nset ArrowTrap BoxCollider isTrigger true\n"
            + "new Projectile TrapProjectile,BoxCollider,AudioSource 0 0 -6 parent=ArrowTrap\nset Projectile BoxCollider isTrigger true");
        Run("wait 1");
        // Standing still keeps both at full health.
        Assert.Equal(100f, Game.leftPlayerManager.stat.healthPoints);
        // Walking forward enters the trigger; the projectile hits both players for 10, taking each
        // from 100 to 90.
        Run("key W\nwait 2");
        Assert.Equal(90f, Game.leftPlayerManager.stat.healthPoints);
        Assert.Equal(90f, Game.rightPlayerManager.stat.healthPoints);
        // The projectile is destroyed after the hit.
        Assert.Throws<System.ArgumentException>(() => Find("ArrowTrap/Projectile"));
    }

    [Fact]
    public void ADeathTrapKillsTheParty()
    {
        // At a damage percentage of 100 the trap deals full lethal damage.
        Level("new Spikes DeathTrap,BoxCollider,AudioSource 0 3 0 tag=spikeTrap\nset Spikes DeathTrap damagePercentage 100\n"
            + "set Spikes BoxCollider isTrigger true");
        // Six seconds under the trap kill both players and bring up the game-over panel.
        Run("wait 6");
        Assert.True(Game.leftPlayerManager.IsDead());
        Assert.True(Game.rightPlayerManager.IsDead());
        Assert.True(Shown("GameOverPanel"));
    }

    [Fact]
    public void SecretDoorsOpenByTheirSwitchOrTheRightItemOnADecoration()
    {
        // Secret opens by its child switch, Secret2 by the book dropped on the statue, and the
        // chest supplies the sword and the book.
        Level("new Secret SecretDoor,BoxCollider,AudioSource 0 0 3\nnew Switch SecretDoorSwitch,BoxCollider 0 1 2.5 parent=Secret\n"
            + "new Secret2 SecretDoor,BoxCollider,AudioSource 3 0 3\n"
            + "new Statue DecorationDroppable,BoxCollider 0 0 2\nset Statue DecorationDroppable requiredItemId 10001\n"
            + "set Statue DecorationDroppable targetSecretDoor Secret2\n"
            + "new BookChest Chest,BoxCollider,Animator 0 0 -2\nset BookChest Chest isRandom false\nset BookChest Chest itemIds 8000,10001");
        // Tapping the door itself only gives a hint.
        string screen = Run("click Secret\nshow Chat");
        Assert.Contains("Something strange...", screen);
        Run("click Secret/Switch\nwait 4");
        // The switch raises the door to y 3.8.
        Assert.Equal(3.8f, Find("Secret").transform.localPosition.y, 3);
        screen = Run("click BookChest\nclick ButtonInventory\nwait 0.5\n"
            + "drag InventorySlots/InventoryElement(Clone)#0/Image InventoryUseAtWorldDropzone Statue\nshow fit");
        // The sword in slot 0 is refused by the statue.
        Assert.Contains("This item won't fit.", screen);
        screen = Run("click ButtonInventory\nwait 0.5\n"
            + "drag InventorySlots/InventoryElement(Clone)#1/Image InventoryUseAtWorldDropzone Statue\nshow fit\nwait 4");
        // The book in slot 1 opens Secret2.
        Assert.Contains("The item fits, a secret door opens!", screen);
        Assert.Equal(3.8f, Find("Secret2").transform.localPosition.y, 3);
        // The book is consumed, leaving only the sword.
        Assert.Equal(new[] { 8000 }, BackpackIds());
    }
}
