/*
 * Drives the game through text command scripts passed to Run and checks item handling: trashing,
 * using items on world objects, floor loot, loot bags dropped by enemies, the storage chest, NPC
 * trade and the magic forge. Each test starts from NewGameWithLoot, which starts a new game from
 * the main menu and then clicks a floor loot object, so the backpack holds known contents before
 * anything else happens. Later steps address backpack places by index through Slot and NpcSlot, so
 * the expected slot numbers depend on the order in which the loot arrived. Results are read back
 * with get, show and text commands, whose output is trimmed and, where several values are read at
 * once, stripped of carriage returns before comparison. OpenTrade and Forge wrap the command
 * sequences that open the trade panel and that fill and start the forge.
 */
using System.Linq;
using Xunit;

// Items part 2: trash, use on the world, floor loot, loot bags, the storage chest, NPC trade and the magic forge.
public class TradeAndForgeTests : GameTest
{
    /// <summary>
    /// Prefix of a get command on the backpack inventory; appending a member path such as
    /// itemsCount, goldAmount or itemsDictionary.Count reads that member.
    /// </summary>
    const string Backpack = "get GameManager GameManager inventoryManager.inventory.";

    // A new game from the main menu (level 1, two potion stacks in the backpack), then the loot with these ids
    // and gold lying beside the party is picked up.
    string NewGameWithLoot(string itemIds, int gold = 0)
    {
        // The two-second wait after skipping the intro lets the level settle before the loot
        // object is placed beside the party.
        Run("call MainMenuManager MainMenuManager NewGame\n" +
            "type InputFieldLeft Anna\ntype InputFieldRight Bron\n" +
            "call MainMenuManager MainMenuManager SaveCustomizedData\n" +
            "call MainMenuManager MainMenuManager SkipIntro\nwait 2");
        // The loot object is placed two units ahead of the party and clicked at once. An empty
        // itemIds string adds no items and a gold of 0 adds none. The output is returned so
        // callers can check messages such as the gold notice.
        return Run("new Loot1 ItemOnFloor,BoxCollider 0 0 2\n" +
            "set Loot1 ItemOnFloor itemIds \"" + itemIds + "\"\n" +
            "set Loot1 ItemOnFloor goldAmount " + gold + "\nclick Loot1");
    }

    /// <summary>
    /// Path to the image of the i-th cloned backpack element, so Slot(0) is the first backpack
    /// position.
    /// </summary>
    static string Slot(int i)
    {
        return "InventorySlots/InventoryElement(Clone)#" + i + "/Image";
    }

    /// <summary>
    /// Builds a comma-separated id list, for example Repeat(8000, 3) gives "8000,8000,8000". With
    /// 23 copies plus the two starting potion stacks the backpack holds 25 entries, which the tests
    /// below treat as full.
    /// </summary>
    static string Repeat(int id, int times)
    {
        return string.Join(",", Enumerable.Repeat(id, times));
    }

    [Fact]
    public void TrashDestroysAStackAndAsksTwiceForAnImportantItem()
    {
        // Backpack: 0 Small Health Potion x3, 1 Small Mana Potion x2, 2 Torture Manual.
        NewGameWithLoot("7000,10000");
        // Dropping the first stack on the trash removes the whole stack of three potions, not just
        // one.
        Run("click ButtonInventory\ndrag " + Slot(0) + " InventoryTrash");
        // Only the mana stack is left in itemsCount; the manual is still counted in
        // itemsDictionary below.
        Assert.Equal("[[7001, 2]]", Run(Backpack + "itemsCount").Trim());

        // The first drop of the important manual only shows a warning, so the entry count stays at
        // 2: the mana stack and the manual.
        string screen = Run("drag " + Slot(2) + " InventoryTrash\nshow OverlayInfo\n" + Backpack + "itemsDictionary.Count");
        Assert.Contains("This item could be important", screen);
        Assert.EndsWith("2", screen.Trim());
        // A second drop of the same item confirms the trash and leaves one entry.
        Assert.Equal("1", Run("drag " + Slot(2) + " InventoryTrash\n" + Backpack + "itemsDictionary.Count").Trim());
    }

    [Fact]
    public void AKeyDroppedOnTheWorldOpensItsDoorAndAWrongItemDoesNot()
    {
        // Backpack: 0 Small Health Potion, 1 Small Mana Potion, 2 Nether Chamber Key.
        NewGameWithLoot("9002");
        // The door opens only with the key's id; one frame lets the new object initialise before
        // the drags target it.
        Run("new Door1 Door,BoxCollider,AudioSource 0 0 3 tag=door\nset Door1 Door openType KEY\n" +
            "set Door1 Door requiredItemId 9002\nframes 1");
        // The potion in slot 0, dropped on the door through the world dropzone, is refused with
        // the lock message.
        string screen = Run("click ButtonInventory\ndrag " + Slot(0) + " InventoryUseAtWorldDropzone Door1\nshow fit");
        Assert.Contains("This key does not fit in the lock.", screen);
        // The four-second wait covers the door's opening before its state is read.
        screen = Run("click ButtonInventory\ndrag " + Slot(2) + " InventoryUseAtWorldDropzone Door1\nwait 4\n" +
            "show \"key used\"\nget Door1 Door doorData.isOpened\n" + Backpack + "itemsDictionary.Count");
        Assert.Contains("Nether Chamber Key key used", screen);
        // The entry count drops from 3 to 2, so the key leaves the backpack when it opens the
        // door.
        Assert.EndsWith("True\n2", screen.Trim().Replace("\r", ""));
    }

    [Fact]
    public void AKeyOpensItsChestAndAnOfferingOpensASecretDoor()
    {
        // Backpack: 0 Small Health Potion, 1 Small Mana Potion, 2 Nether Chamber Key, 3 Old Book.
        NewGameWithLoot("9002,10001");
        // The chest holds one fixed item behind the key, and the statue opens the secret door only
        // for the book's id.
        Run("new Chest1 Chest,BoxCollider,Animator 0 0 3\nset Chest1 Chest keyId 9002\nset Chest1 Chest isRandom false\n" +
            "set Chest1 Chest itemIds 7005\nnew Secret SecretDoor,BoxCollider,AudioSource 5 0 5\n" +
            "new Statue DecorationDroppable,BoxCollider -2 0 3\nset Statue DecorationDroppable requiredItemId 10001\n" +
            "set Statue DecorationDroppable targetSecretDoor Secret\nframes 1");
        Run("click ButtonInventory\ndrag " + Slot(2) + " InventoryUseAtWorldDropzone Chest1");
        // Opening the chest adds its item to the backpack as a new stack.
        Assert.Equal("True\n[[7000, 2], [7001, 2], [7005, 1]]",
            Run("get Chest1 Chest isOpened\n" + Backpack + "itemsCount").Trim().Replace("\r", ""));

        Run("click ButtonInventory\ndrag " + Slot(0) + " InventoryUseAtWorldDropzone Statue");
        Assert.Contains("This item won't fit.", Run("show fit"));
        Run("click ButtonInventory\ndrag " + Slot(3) + " InventoryUseAtWorldDropzone Statue");
        Assert.Contains("The item fits, a secret door opens!", Run("show fit"));
        // Worked count: 4 entries at the start, plus the chest item makes 5, minus the key and the
        // book leaves 3, so both used items are consumed.
        Assert.Equal("3", Run(Backpack + "itemsDictionary.Count").Trim());
    }

    [Fact]
    public void FloorLootGoesToTheBackpackAndStaysPickedUpAfterSaveAndLoad()
    {
        // A sword, a rune and 25 gold lie on the floor.
        NewGameWithLoot("8000,30001", 25);
        Assert.Contains("You got 25 gold.", Run("show gold"));
        // The test expects Find to throw ArgumentException once the picked-up loot object is gone
        // from the scene.
        Assert.ThrowsAny<System.ArgumentException>(() => Find("Loot1"));
        // Saving and continuing reloads the level, so the values below come from the stored state.
        Run("click SaveGame\nwait 1\ncall MainMenuManager MainMenuManager Continue\nwait 2");
        string screen = Run("get GameManager GameManager pickedUpItemsOnFloorAtCurrentLevel\n" + Backpack + "goldAmount\n" +
            Backpack + "itemsCount");
        // The loot's name is recorded as picked up on this level, and both the gold and the rune
        // stack come through the save and load.
        Assert.Equal("[Loot1]\n25\n[[7000, 2], [7001, 2], [30001, 1]]", screen.Trim().Replace("\r", ""));
    }

    [Fact]
    public void FloorLootStaysWhenTheBackpackIsFull()
    {
        // The first loot fills the backpack to 25 entries.
        NewGameWithLoot(Repeat(8000, 23));
        Run("new Loot2 ItemOnFloor,BoxCollider 0 0 1\nset Loot2 ItemOnFloor itemIds 8001\nclick Loot2");
        // With no room left, the second loot object is neither picked up nor removed.
        Assert.NotNull(Find("Loot2"));
        Assert.Equal("25", Run(Backpack + "itemsDictionary.Count").Trim());
    }

    // A goblin dies beside the party and leaves a loot bag with a generated item and a Garnet.
    void KillGoblin(string name)
    {
        // With both percentages at 100, the drop and the extra drop are certain, so the bag always
        // holds two entries. Two frames let the new enemy initialise before Die is called.
        Run("new " + name + " GoblinWarrior,NavMeshAgent,Animator,CapsuleCollider,AudioSource 0 0 2\nframes 2\n" +
            "set " + name + " GoblinWarrior dropPercentage 100\nset " + name + " GoblinWarrior additionalDropsPercentage 100\n" +
            "call " + name + " GoblinWarrior Die\nwait 1");
    }

    [Fact]
    public void ALootBagNeitherStopsASpellNorHidesThePartyFromAnEnemy()
    {
        // No loot, so only the two starting potion stacks are in the backpack.
        NewGameWithLoot("");
        KillGoblin("Goblin");
        // The second goblin starts eight units ahead with a huge base HP, so the spell below
        // cannot kill it before its HP is read.
        Run("new Goblin2 GoblinWarrior,NavMeshAgent,Animator,CapsuleCollider,AudioSource 0 0 8 tag=enemy layer=10\n"
            + "set Goblin2 GoblinWarrior enemyData.baseHp 100000\nwait 3");
        GoblinWarrior goblin = Find("Goblin2").GetComponent<GoblinWarrior>();
        // Having gone from z 8 to below 4 within three seconds, the goblin has come up to the
        // party past the bag near z 2.
        Assert.True(goblin.transform.position.z < 4);
        float hp = goblin.healthPoints;
        // Puts skill 9 into the left half of attack slot 3 and casts it; a drop in HP shows the
        // spell got past the bag.
        Run("call GameManager GameManager ReplaceSkillAtSlot 9 3 left\nclick AttackButtonSlot3Left\nwait 3");
        Assert.True(goblin.healthPoints < hp);
    }

    static int Lines(string output)
    {
        // Counts the lines a show command printed, one for each matching object on screen.
        return output.Trim().Split('\n').Length;
    }

    [Fact]
    public void ALootBagGivesTheChosenItemThenTakeAllEmptiesIt()
    {
        NewGameWithLoot("");
        KillGoblin("Goblin");
        // Opening the bag shows two entries: the generated item and the extra drop.
        Assert.Equal(2, Lines(Run("click DropPrefab(Clone)\nshow lootSelectPanelItemPrefab")));
        // Selecting the second entry and picking it up from the info popup moves only that item.
        Run("click lootSelectPanelItemPrefab(Clone)#1\ncall itemInfoPopupInventory ItemInfoPopupUi PickUpFromLootPanel");
        // The 2 starting stacks plus the picked item give 3.
        Assert.Equal("3", Run(Backpack + "itemsDictionary.Count").Trim());
        Assert.Equal(1, Lines(Run("show lootSelectPanelItemPrefab")));

        // Take all moves the remaining entry (count 4), closes the panel and removes the bag.
        Run("call Canvas GuiManager TakeAllButtonAtLootPanel\nframes 1");
        Assert.Equal("4", Run(Backpack + "itemsDictionary.Count").Trim());
        Assert.False(Find("Canvas").GetComponent<GuiManager>().lootSelectPanelGo.activeSelf);
        Assert.ThrowsAny<System.ArgumentException>(() => Find("DropPrefab(Clone)"));
    }

    [Fact]
    public void TakeAllIsRefusedWhenTheBackpackIsFull()
    {
        NewGameWithLoot(Repeat(8000, 23));
        KillGoblin("Goblin");
        // On a full backpack, Take all moves nothing, so both bag entries and all 25 backpack
        // entries stay.
        Run("click DropPrefab(Clone)\ncall Canvas GuiManager TakeAllButtonAtLootPanel");
        Assert.Equal(2, Lines(Run("show lootSelectPanelItemPrefab")));
        Assert.Equal("25", Run(Backpack + "itemsDictionary.Count").Trim());
    }

    [Fact]
    public void TheStorageChestTakesAndGivesBackStacksAndSortsThem()
    {
        // Backpack: 0 Small Health Potion x4, 1 Small Mana Potion x2, 2 Forge Rune.
        NewGameWithLoot("7000,7000,30001");
        Run("new Storage StorageChestClick,BoxCollider 0 0 3\nclick Storage");
        // Each drag targets a storage slot by index: the rune goes to slot 0 and the stack of 4 to
        // slot 1.
        Run("drag " + Slot(2) + " StorageChestElement(Clone)#0\ndrag " + Slot(0) + " StorageChestElement(Clone)#1");
        Assert.Equal("[[30001, 1], [7000, 4]]", Run("get StorageChestManager StorageChestManager storage.itemsCount").Trim());
        Assert.Equal("[[7001, 2]]", Run(Backpack + "itemsCount").Trim());
        // Two of the 15 storage places are in use.
        Assert.Equal("2/15", Run("text spaceAmountText").Trim());

        Run("call Canvas GuiManager SortStorageButtonByRarityClick");
        // After sorting by rarity, the stack of 4 sits in the first storage slot.
        Assert.Equal("4", Run("text StorageChestElement(Clone)#0/Pieces/PiecesText").Trim());

        // A double tap on a stored stack brings it back whole.
        Run("click StorageChestElement(Clone)#0/Image\nclick StorageChestElement(Clone)#0/Image");
        Assert.Equal("[[7000, 4], [7001, 2]]", Run(Backpack + "itemsCount").Trim());

        // Only the first page is open with 15 slots.
        Run("click StoragePageButton2");
        // The page 2 button leaves the panel where it was, because only the first page is open.
        Assert.Equal("(0.00, 0.00)", Run("get Canvas GuiManager storageChestRectTransform.anchoredPosition").Trim());
    }

    // The talk panel of the NPC at the party's side, then its trade panel.
    string OpenTrade(string npc)
    {
        // Places the NPC two units ahead, opens its talk panel and then its trade panel; the
        // returned text is the trade panel's name line.
        return Run("new Npc NpcClick,BoxCollider 0 0 2\nset Npc NpcClick npc " + npc + "\nclick Npc\n" +
            "click NpcTalkPanelTradeButton\nshow npcTradePanelNpcName");
    }

    static string NpcSlot(int i)
    {
        // Path to the image of the i-th element in the NPC stock grid.
        return "NpcInventorySlots/NpcInventoryElement(Clone)#" + i + "/Image";
    }

    [Fact]
    public void TheBlacksmithSellsForGoldRefusesAShortPurseAndBuys()
    {
        // Backpack: 0 Small Health Potion x2, 1 Small Mana Potion x2, 2 Rusty Sword, 3 Torture Manual; 40 gold.
        NewGameWithLoot("8000,10000", 40);
        Assert.Contains("Kikdrad Greyflayer The blacksmith", OpenTrade("BLACKSMITH"));
        // The stock is five single items in this order, and the NpcSlot indexes below follow it.
        Assert.Equal("[[50001, 1], [30002, 1], [30001, 1], [30031, 1], [30032, 1]]",
            Run("get GameManager GameManager npcInventoryManager.inventory.itemsCount").Trim());

        // A tap on a stock item opens no backpack item (no Sell button).
        Run("click " + NpcSlot(2));
        Assert.Null(UnityEngine.GameObject.Find("itemInfoPopupInventory"));
        // Stock elements carry no InventoryDropzone, so no backpack item can be dropped onto them.
        Assert.Null(Find("NpcInventorySlots/NpcInventoryElement(Clone)#2").GetComponent<InventoryDropzone>());

        // The Rebirth Elixir costs 300.
        string screen = Run("drag " + NpcSlot(0) + " InventorySlots/InventoryElement(Clone)#10\nshow NpcPanelMessage\n" + Backpack + "goldAmount");
        Assert.Contains("Not enough gold", screen);
        Assert.EndsWith("40", screen.Trim());

        // The third stock entry costs 30, so 40 - 30 leaves 10.
        screen = Run("drag " + NpcSlot(2) + " InventorySlots/InventoryElement(Clone)#10\nshow NpcPanelMessage\n" + Backpack + "goldAmount");
        Assert.Contains("Item bought for 30 gold", screen);
        Assert.EndsWith("10", screen.Trim());

        // Selling the sword onto an NPC slot pays 10, so 10 + 10 gives 20.
        screen = Run("drag " + Slot(2) + " NpcInventorySlots/NpcInventoryElement(Clone)#20\nshow NpcPanelMessage\n" + Backpack + "goldAmount");
        Assert.Contains("Item sold for 10 gold", screen);
        Assert.EndsWith("20", screen.Trim());

        // Worked count: the 2 potion stacks, the manual and the bought item make 4, since the
        // sword is sold and the refused manual stays.
        screen = Run("drag " + Slot(3) + " NpcInventorySlots/NpcInventoryElement(Clone)#20\nshow NpcPanelMessage\n" + Backpack + "itemsDictionary.Count");
        Assert.Contains("not sellable", screen);
        Assert.EndsWith("4", screen.Trim());
    }

    [Fact]
    public void TheLuckyChestVendorStocksTheLuckyChests()
    {
        // 300 gold is given, enough for any single price seen in these tests.
        NewGameWithLoot("", 300);
        // The blacksmith's trade panel first, on the same level.
        OpenTrade("BLACKSMITH");
        // The same NpcClick object is switched to another npc value; the one-second wait lets the
        // closed panel go before the next click.
        Run("click CloseNpcPanelButton\nwait 1\nset Npc NpcClick npc LUCKY_CHEST_VENDOR\nclick Npc\nclick NpcTalkPanelTradeButton");
        Assert.Contains("Kizmuri Greyflayer", Run("show npcTradePanelNpcName"));
        string stock = Run("get GameManager GameManager npcInventoryManager.inventory.itemsCount").Trim();
        // The stock read here replaces the blacksmith's list shown a moment before.
        Assert.Equal("[[50008, 1], [50004, 1], [50005, 1], [50006, 1], [50007, 1]]", stock);
    }

    // The forge panel open, with the backpack slots put in by a double tap each.
    void Forge(params int[] slots)
    {
        // The panel is opened first; the two clicks on each slot are the double tap that moves one
        // item into the next forge input.
        Run("call MagicForgeManager MagicForgeManager OpenForgePanel");
        foreach (int slot in slots)
            Run("click " + Slot(slot) + "\nclick " + Slot(slot));
        // StartForge runs on whatever inputs were placed; the one-second wait lets the result or
        // the refusal appear.
        Run("call MagicForgeManager MagicForgeManager StartForge\nwait 1");
    }

    [Fact]
    public void TheForgeMakesAHealthPotionAndRefusesOtherInputs()
    {
        // Backpack: 0 Small Health Potion, 1 Small Mana Potion, 2 Red Moss x2, 3 Clear Water Flask, 4 Forge Rune.
        NewGameWithLoot("30003,30003,30006,30001");
        // Red Moss alone matches no recipe and is refused.
        Forge(2);
        Assert.Contains("The forge is not accepting these items.", Run("show OverlayInfo"));
        // ResetInput puts the refused moss back before the next try.
        Run("call MagicForgeManager MagicForgeManager ResetInput");

        // Moss, water and rune together form the health potion recipe.
        Forge(2, 3, 4);
        Assert.Equal("Health Potion", Run("get MagicForgeManager MagicForgeManager forgeResult.nameText.text").Trim());
        // One moss of two is used, the water and the rune are gone, and a Health Potion stack is
        // added.
        Assert.Equal("[[7000, 2], [7001, 2], [30003, 1], [7004, 1]]", Run(Backpack + "itemsCount").Trim());
        // The first forge input is empty again after forging.
        Assert.Equal("null", Run("get ForgeInput1 ForgeInput item").Trim());
    }

    [Fact]
    public void FiveDreamEssencesWithoutAForgeRuneMakeNoWaveOfRenewal()
    {
        // Backpack: 0 Small Health Potion, 1 Small Mana Potion, 2 Dream Essence x5.
        NewGameWithLoot(Repeat(30030, 5));
        // Five double taps on one stack move five essences; without the rune the mix is refused.
        Forge(2, 2, 2, 2, 2);
        Assert.Contains("The forge is not accepting these items.", Run("show OverlayInfo"));
    }

    [Fact]
    public void TheTierRuneUpgradesGearAndGearAloneIsRefused()
    {
        // Backpack: 0 Small Health Potion, 1 Small Mana Potion, 2 Rusty Sword, 3 Tier Upgrade Rune.
        NewGameWithLoot("8000,30002");
        Forge(2, 3);
        // The sword and the tier rune give the sword back with a +1 suffix.
        Assert.Equal("Rusty Sword +1", Run("get MagicForgeManager MagicForgeManager forgeResult.nameText.text").Trim());
        // The result panel is closed before the next forge run.
        Run("call MagicForgeManager MagicForgeManager CloseForgeResultPanel");
        Forge(2);
        Assert.Contains("The forge is not accepting these items.", Run("show OverlayInfo"));
    }

    [Fact]
    public void SalvagingCommonGearGivesNothingAndUsesBoth()
    {
        // Backpack: 0 Small Health Potion, 1 Small Mana Potion, 2 Rusty Sword, 3 Salvage Powder.
        NewGameWithLoot("8000,30031");
        Forge(2, 3);
        // Common gear salvages into nothing.
        Assert.Contains("No items.", Run("show salvageResultText"));
        Run("call MagicForgeManager MagicForgeManager TakeSalvageResultButton");
        // Both inputs are consumed, leaving only the two potion stacks.
        Assert.Equal("2", Run(Backpack + "itemsDictionary.Count").Trim());
    }

    [Fact]
    public void TheRecipeBookFillsTheForgeWithTheIngredients()
    {
        // Backpack: 0 Small Health Potion, 1 Small Mana Potion, 2 Red Moss, 3 Clear Water Flask, 4 Forge Rune, 5 the recipe.
        NewGameWithLoot("30003,30006,30001");
        // The recipe scroll on the floor is picked up into slot 5 and used from the item popup,
        // which adds recipe 2 to the recipes panel.
        Run("new Scroll MagicForgeRecipeOnFloor,BoxCollider 0 0 2\nset Scroll MagicForgeRecipeOnFloor recipeId 2\nclick Scroll\n" +
            "click " + Slot(5) + "\ncall itemInfoPopupInventory ItemInfoPopupUi UseItem");
        Assert.Equal("HealthPotion", Run("get recipesPanelRecipeButtonPrefabGo(Clone) RecipesPanelButtonUi nameText.text").Trim());

        // Selecting the recipe and calling Fill moves its ingredients from the backpack into the
        // forge inputs in recipe order.
        Run("call MagicForgeManager MagicForgeManager OpenForgePanel\ncall MagicForgeManager MagicForgeManager OpenRecipesPanel\n" +
            "call recipesPanelRecipeButtonPrefabGo(Clone) RecipesPanelButtonUi Select\ncall MagicForgeManager MagicForgeManager Fill");
        string inputs = Run("get ForgeInput1 ForgeInput item.id\nget ForgeInput2 ForgeInput item.id\nget ForgeInput3 ForgeInput item.id");
        Assert.Equal("30003\n30006\n30001", inputs.Trim().Replace("\r", ""));
        // Fill takes the three ingredients out of the backpack.
        Assert.Equal("[[7000, 2], [7001, 2]]", Run(Backpack + "itemsCount").Trim());
    }
}
