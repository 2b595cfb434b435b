/*
 * Drives the backpack, the character sheets and the consumable slots through the host's commands
 * and checks both the screen text and the inventory's own dictionaries. Each test starts with
 * StartWithLoot, which begins a new game, drops an ItemOnFloor with the given ids in front of the
 * party, picks it up and opens the backpack. Tests then drag, tap and call popup buttons by object
 * path. The starting backpack holds the health potion stack in slot 0 and the mana potion stack in
 * slot 1, so the loot fills slots from 2 on. Backpack and Equipped read the live GameManager on
 * each access, so they stay valid after a save is reloaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The backpack, the character sheets, the quick consumables, the timed buffs and the special items (issue 5, I1-I7).
public class InventoryTests : GameTest
{
    /// <summary>
    /// The number appended after the # picks the slot element by index. That index equals the
    /// slot's key in Backpack.itemsDictionary, so Slot + 2 is the element that shows
    /// itemsDictionary[2].
    /// </summary>
    const string Slot = "InventorySlots/InventoryElement(Clone)#";

    // A new game (starter gear on both heroes; backpack: 2 small health and 2 small mana potions), then the
    // loot with these item ids picked up from the floor in front of the party, the backpack open.
    string StartWithLoot(string itemIds, int gold = 0)
    {
        // The loot is placed at (0, 0, 1), in front of the party, which starts facing +Z. The ids
        // go in as one quoted string, so an empty string leaves the floor item with no items. Gold
        // is spliced in as a number.
        Run(@"call MainMenuManager MainMenuManager NewGame
            type InputFieldLeft Anna
            type InputFieldRight Bron
            call MainMenuManager MainMenuManager SaveCustomizedData
            call MainMenuManager MainMenuManager SkipIntro
            wait 2
            new Loot ItemOnFloor,BoxCollider 0 0 1
            set Loot ItemOnFloor itemIds """ + itemIds + @"""
            set Loot ItemOnFloor goldAmount " + gold + @"
            click Loot");
        // Opening the backpack waits one second before show, so the returned screen text includes
        // the slot, gold and sheet texts.
        return Run("click ButtonInventory\nwait 1\nshow");
    }

    /// <summary>
    /// A property rather than a cached field, so a reload that replaces the inventory is still
    /// seen.
    /// </summary>
    static Inventory Backpack => GameManager.instance.inventoryManager.inventory;

    static Item Equipped(CharacterSheetManager.SlotId slot, CharacterSheetManager.PlayerPosition hero)
    {
        return GameManager.instance.characterSheetManager.GetItemAtSlot(slot, hero);
    }

    // Equips the backpack item at this slot as the hero's quick consumable and closes the backpack.
    void EquipConsumable(int slot, string sheet)
    {
        // The backpack is opened first because the drag needs the slot element shown. It is closed
        // afterwards because the consumable buttons are pressed with the game running.
        Run("click ButtonInventory\nwait 1\ndrag " + Slot + slot + "/Image " + sheet + "/ConsumableSlot\nclick CloseInventoryButton\nwait 1");
    }

    [Fact]
    public void InventoryOpensWithSlotsMoneySheetsAndGearScoreAndCloses()
    {
        // With 100 gold and one loot item, the backpack holds the two potion stacks plus that
        // item, which is why it reads 3 of 25 below.
        string screen = StartWithLoot("7004", 100);
        Assert.Equal("True", Run("get GameManager GameManager isInventoryPanelOpen").Trim());
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("inventorySpaceAmountText: 3/25", screen);
        Assert.Contains("inventoryGoldAmountText: 100", screen);
        Assert.Contains("inventoryGemAmountText: 0", screen);
        Assert.Contains("LeftPlayerName: Anna", screen);
        Assert.Contains("RightPlayerName: Bron", screen);
        Assert.Contains("LeftSheetStatsText: Level 1", screen);
        Assert.Contains("Maximum Mana:110", screen);
        Assert.Contains("gearScoreLeftText: Gear Score: 109", screen);
        Assert.Contains("gearScoreRightText: Gear Score: 102", screen);
        // Slot 0 holds a stack of two, so its pieces text shows the count.
        Assert.Equal("2", Run("text " + Slot + "0/Pieces/PiecesText").Trim());
        // Slot 2 holds the loot, so its image is enabled. Slot 3 is empty, and its image stays
        // hidden rather than the slot being removed.
        Assert.True(Find(Slot + "2/Image").GetComponent<Image>().enabled);
        Assert.False(Find(Slot + "3/Image").GetComponent<Image>().enabled);

        // Opening the backpack pauses the game (timeScale 0) and closing it restores 1, so tests
        // that use consumables close it first.
        Run("click CloseInventoryButton\nwait 1");
        Assert.Equal("False", Run("get GameManager GameManager isInventoryPanelOpen").Trim());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TappingAnItemShowsItsStatsAndComparesWithTheEquippedOnes()
    {
        StartWithLoot("20001");
        Run("click " + Slot + "2/Image");
        Assert.True(Find("itemInfoPopupInventory").activeSelf);
        Assert.Equal("Highrock Blade", Run("text itemName").Trim());
        string popup = Run("get itemInfoPopupInventory ItemInfoPopupUi itemDescription.text\nget itemInfoPopupInventory ItemInfoPopupUi itemStats.text");
        Assert.Contains("Damage: 4 - 8", popup);
        Assert.Contains("UNCOMMON", popup);
        Assert.Contains("Value: 40 gold", popup);
        Assert.Contains("Level:2", popup);
        Assert.Contains("Power: +2", popup);
        Assert.True(Find("itemInfoPopupInventory").GetComponent<ItemInfoPopupUi>().buttonCompare.activeSelf);

        // Compare opens one popup per hero, showing the weapon each currently wears.
        Run("call itemInfoPopupInventory ItemInfoPopupUi Compare");
        Assert.Equal("Rusty Sword", Run("get itemInfoPopupCompareLeft ItemInfoPopupUi itemName.text").Trim());
        Assert.Equal("Wooden Staff", Run("get itemInfoPopupCompareRight ItemInfoPopupUi itemName.text").Trim());

        // A tap on the popup closes it, with the compared ones.
        Run("click itemInfoPopupInventory");
        // GameObject.Find only finds active objects, so null here means the popups were closed or
        // hidden, not merely covered.
        Assert.Null(GameObject.Find("itemInfoPopupInventory"));
        Assert.Null(GameObject.Find("itemInfoPopupCompareLeft"));
    }

    [Fact]
    public void EquippingAfterComparingWithTheFirstRingReplacesThatRing()
    {
        StartWithLoot("20002,20002");
        // After this drag, the second ring of the loot is in slot 3, and RING1 holds the first.
        Run("set LeftPlayer LeftPlayer stat.level 2\ndrag " + Slot + "2/Image LeftSheet/Ring1Slot");
        // Without a Compare, too, the ring goes to the first ring slot.
        Run("click " + Slot + "3/Image\ncall itemInfoPopupInventory ItemInfoPopupUi EquipLeft\nwait 1");
        Assert.Null(Equipped(CharacterSheetManager.SlotId.RING2, CharacterSheetManager.PlayerPosition.LEFT));
        // Equipping swaps: the ring that was in RING1 came back to slot 3. Keeping its reference
        // checks that the next equip puts this same object in RING1, while RING2 stays empty.
        Item ring = Backpack.itemsDictionary[3];
        Run("click " + Slot + "3/Image\ncall itemInfoPopupInventory ItemInfoPopupUi Compare\ncall itemInfoPopupInventory ItemInfoPopupUi EquipLeft");
        Assert.Same(ring, Equipped(CharacterSheetManager.SlotId.RING1, CharacterSheetManager.PlayerPosition.LEFT));
        Assert.Null(Equipped(CharacterSheetManager.SlotId.RING2, CharacterSheetManager.PlayerPosition.LEFT));
        Assert.Equal(20002, Backpack.itemsDictionary[3].id);
    }

    [Fact]
    public void PotionsShowNoCompareButtonAndNoUseButton()
    {
        StartWithLoot("");
        Run("click " + Slot + "0/Image");
        Assert.Equal("Small Health Potion", Run("text itemName").Trim());
        Assert.False(Find("itemInfoPopupInventory").GetComponent<ItemInfoPopupUi>().buttonCompare.activeSelf);
        Assert.False(Find("itemInfoPopupInventory").GetComponent<ItemInfoPopupUi>().buttonUseItem.activeSelf);
    }

    [Fact]
    public void ItemsMoveBetweenSlotsSortByRarityAndLevelAndPagesStayLockedWithOnePage()
    {
        StartWithLoot("8001,20000,7006");
        // The health potion stack moves to the empty slot 7, the staff swaps with the mana potions.
        Run("drag " + Slot + "0/Image " + Slot + "7\ndrag " + Slot + "2/Image " + Slot + "1");
        // Slot 0's health stack moved whole to empty slot 7. Dropping slot 2 (8001) on slot 1
        // swapped them, so the mana stack went to 2 and slot 0 became empty.
        Assert.Equal(7000, Backpack.itemsDictionary[7].id);
        Assert.Equal(8001, Backpack.itemsDictionary[1].id);
        Assert.Equal(7001, Backpack.itemsDictionary[2].id);
        Assert.False(Backpack.itemsDictionary.ContainsKey(0));
        // An empty slot's hidden image takes no tap and no drag.
        Assert.DoesNotContain("[Error]", Run("click " + Slot + "0/Image\ndrag " + Slot + "0/Image " + Slot + "9"));
        Assert.Equal("2", Run("text " + Slot + "7/Pieces/PiecesText").Trim());
        // The stack counts stay keyed by item id.
        Assert.Equal(new[] { 7000, 7001, 7006 }, new System.Collections.Generic.SortedSet<int>(Backpack.itemsCount.Keys));

        Run("call Canvas GuiManager SortInventoryButtonByRarityClick");
        // Sorting packs the items into slots 0 to 4 with no gaps, which is what Ids relies on.
        Assert.Equal(new[] { 8001, 20000, 7006, 7000, 7001 }, Ids(5));

        Run("call Canvas GuiManager SortInventoryButtonByLevelClick");
        Assert.Equal(20000, Backpack.itemsDictionary[0].id);
        Assert.Equal(7006, Backpack.itemsDictionary[1].id);

        // 25 slots make one page: the second tab is locked and the first stays shown.
        Run("click InventoryPageButton2");
        // The second page's tab is not interactable, so the click is ignored and the content stays
        // at offset (0, 0).
        Assert.False(Find("InventoryPageButton2").GetComponent<Button>().interactable);
        Assert.Equal(new Vector2(0, 0), GuiManager.instance.inventoryRectTransform.anchoredPosition);
        Assert.True(Find("InventoryPageButton1").GetComponent<InventoryPageButton>().selectedGo.activeSelf);
    }

    [Fact]
    public void ABoughtPageOpensItsTabAndDraggingOverTheTabTurnsToIt()
    {
        StartWithLoot("");
        // The 200 gems are spent on the first store entry, leaving 0, which unlocks the second
        // page of slots.
        Run("set GameManager GameManager gemAmount 200\nclick ButtonQuest\nclick IapTabButton\nclick iapElementPrefab(Clone)#0/buyButton\n"
            + "click CloseQuestPanelButton\nclick ButtonInventory\nwait 1");
        Assert.Equal(0, GameManager.instance.GetCurrentGemAmount());
        // The three-point drag passes over the second tab on the way. Hovering the tab turns the
        // page, so the drop lands in slot 30, the sixth slot of the second 25-slot page.
        Run("drag " + Slot + "0/Image InventoryPageButton2 " + Slot + "30");
        // A y offset of 475 is where the second page is shown.
        Assert.Equal(new Vector2(0, 475), GuiManager.instance.inventoryRectTransform.anchoredPosition);
        Assert.Equal(7000, Backpack.itemsDictionary[30].id);
    }

    static int[] Ids(int count)
    {
        // Reads itemsDictionary from key 0 up, so it throws if any of the first count slots is
        // empty.
        int[] ids = new int[count];
        for (int i = 0; i < count; i++)
            ids[i] = Backpack.itemsDictionary[i].id;
        return ids;
    }

    [Fact]
    public void GearIsEquippedSwappedAndUnequippedOnBothHeroesAndKeptAfterLoading()
    {
        StartWithLoot("8001");
        // The weapon it replaces (8000) goes back into slot 2, the slot 8001 came from.
        Run("drag " + Slot + "2/Image LeftSheet/WeaponSlot");
        Assert.Equal(8001, Equipped(CharacterSheetManager.SlotId.WEAPON, CharacterSheetManager.PlayerPosition.LEFT).id);
        Assert.Equal(8000, Backpack.itemsDictionary[2].id);

        // The left hero's cap goes to the right hero, whose hood goes to the backpack.
        string screen = Run("drag LeftSheet/HatSlot/Image RightSheet/HatSlot\nshow");
        Assert.Null(Equipped(CharacterSheetManager.SlotId.HAT, CharacterSheetManager.PlayerPosition.LEFT));
        Assert.Equal(8004, Equipped(CharacterSheetManager.SlotId.HAT, CharacterSheetManager.PlayerPosition.RIGHT).id);
        // Slots 0 to 2 are filled, so the right hero's displaced hood takes the first empty slot,
        // 3. The left hero, now without a hat, drops to Defense 4 and a gear score of 86.
        Assert.Equal(8006, Backpack.itemsDictionary[3].id);
        Assert.Contains("Defense: 4", Run("text LeftSheetStatsText"));
        Assert.Contains("gearScoreLeftText: Gear Score: 86", screen);

        // The right hero's boots go back to the backpack.
        Run("drag RightSheet/BootsSlot/Image " + Slot + "9");
        Assert.Null(Equipped(CharacterSheetManager.SlotId.BOOTS, CharacterSheetManager.PlayerPosition.RIGHT));
        Assert.Equal(8002, Backpack.itemsDictionary[9].id);

        // Saves, returns to the main menu and continues, so every assertion below checks what was
        // loaded back, not what stayed in memory.
        Run("click CloseInventoryButton\nwait 1\nclick SaveGame\nwait 1\nscene mainMenu\nwait 1\ncall MainMenuManager MainMenuManager Continue\nwait 3");
        Assert.Equal(8001, Equipped(CharacterSheetManager.SlotId.WEAPON, CharacterSheetManager.PlayerPosition.LEFT).id);
        Assert.Equal(8004, Equipped(CharacterSheetManager.SlotId.HAT, CharacterSheetManager.PlayerPosition.RIGHT).id);
        Assert.Null(Equipped(CharacterSheetManager.SlotId.HAT, CharacterSheetManager.PlayerPosition.LEFT));
        Assert.Equal(8002, Backpack.itemsDictionary[9].id);
        Assert.Contains("Defense: 4", Run("click ButtonInventory\nwait 1\ntext LeftSheetStatsText"));
    }

    [Fact]
    public void AnOldSaveWithAPotionInTwoSlotsLoadsAsOneStackOfTwo()
    {
        StartWithLoot("");
        // An older save kept each stackable item in its own slot, with no stack counts.
        Backpack.itemsCount.Remove(7000);
        Backpack.itemsDictionary[5] = GameManager.instance.itemManager.GetItemById(7000);
        Backpack.itemsDictionary[0] = GameManager.instance.itemManager.GetItemById(7000);
        Inventory storage = StorageChestManager.instance.storage;
        storage.itemsDictionary[0] = GameManager.instance.itemManager.GetItemById(7000);
        storage.itemsDictionary[1] = GameManager.instance.itemManager.GetItemById(7000);
        Run("click CloseInventoryButton\nwait 1\nclick SaveGame\nwait 1\nscene mainMenu\nwait 1\ncall MainMenuManager MainMenuManager Continue\nwait 3");
        // The load merges the copies into one stack of two. That leaves the backpack with two
        // occupied slots, the health stack and the mana stack, and the chest with its own stack of
        // two.
        Assert.Equal(2, Backpack.itemsCount[7000]);
        Assert.Equal(2, Backpack.itemsDictionary.Count);
        Assert.Equal(2, StorageChestManager.instance.storage.itemsCount[7000]);
    }

    [Fact]
    public void GearAboveTheHerosLevelOrOfAnotherTypeIsNotEquipped()
    {
        StartWithLoot("20001,8004");
        // 20001 needs level 2, per its popup, and the hero is level 1. So the drag shows the
        // message, and both the weapon slot and slot 2 stay as they were.
        Assert.Contains("Your level is not high enough to equip this item!", Run("drag " + Slot + "2/Image LeftSheet/WeaponSlot\nshow OverlayInfoText"));
        Assert.Equal(8000, Equipped(CharacterSheetManager.SlotId.WEAPON, CharacterSheetManager.PlayerPosition.LEFT).id);
        Assert.Equal(20001, Backpack.itemsDictionary[2].id);

        // 8004 is a hat, as the gear test shows, so dropping it on the boots slot changes nothing.
        Run("drag " + Slot + "3/Image LeftSheet/BootsSlot");
        Assert.Equal(8002, Equipped(CharacterSheetManager.SlotId.BOOTS, CharacterSheetManager.PlayerPosition.LEFT).id);
        Assert.Equal(8004, Backpack.itemsDictionary[3].id);
    }

    [Fact]
    public void HealthAndManaPotionsRestoreTheirShareAndTheRestOfTheStackStays()
    {
        StartWithLoot("");
        Run("click CloseInventoryButton\nwait 1\ncall LeftPlayer LeftPlayer Hurt 60\ncall RightPlayer RightPlayer UseMana 80");
        // Hurt 60 takes the left hero from 100 to 40. The potion adds a quarter of the maximum,
        // 25, giving 65/100, and the empty slot hides the button's image.
        Assert.Contains("Hero1HpText: 65/100", Run("click ConsumableButtonLeft\nshow Hero1HpText"));
        Assert.Null(Equipped(CharacterSheetManager.SlotId.CONSUMABLE, CharacterSheetManager.PlayerPosition.LEFT));
        Assert.False(Find("ConsumableButtonLeft/SkillImage").GetComponent<Image>().enabled);

        // One mana potion of the stack of two replaces the right hero's health potion, which joins its stack.
        EquipConsumable(1, "RightSheet");
        // Only one mana potion leaves the stack of two, leaving 1. The right hero's equipped
        // health potion rejoins slot 0's stack, so 2 + 1 = 3.
        Assert.Equal(1, Backpack.itemsCount[7001]);
        Assert.Equal(3, Backpack.itemsCount[7000]);
        float mana = GameManager.instance.rightPlayerManager.stat.manaPoints;
        Run("click ConsumableButtonRight");
        // The mana potion also restores a quarter of the maximum: 110 * 0.25 = 27.5, compared to
        // one decimal place.
        Assert.Equal(mana + 110 * 0.25f, GameManager.instance.rightPlayerManager.stat.manaPoints, 1);
        Assert.Null(Equipped(CharacterSheetManager.SlotId.CONSUMABLE, CharacterSheetManager.PlayerPosition.RIGHT));
    }

    [Fact]
    public void TheResurrectionPotionIsKeptWhileBothLiveAndRaisesTheDead()
    {
        StartWithLoot("7002");
        EquipConsumable(2, "LeftSheet");
        // With no dead hero, the potion is refused and stays in the consumable slot, not consumed.
        Assert.Contains("No dead characters.", Run("click ConsumableButtonLeft\nshow OverlayInfoText"));
        Assert.Equal(7002, Equipped(CharacterSheetManager.SlotId.CONSUMABLE, CharacterSheetManager.PlayerPosition.LEFT).id);

        // Damage of 1000 exceeds the right hero's health, so he is dead before the potion is used.
        Run("call RightPlayer RightPlayer Hurt 1000");
        Assert.True(GameManager.instance.rightPlayerManager.IsDead());
        Run("click ConsumableButtonLeft");
        Assert.False(GameManager.instance.rightPlayerManager.IsDead());
        Assert.Null(Equipped(CharacterSheetManager.SlotId.CONSUMABLE, CharacterSheetManager.PlayerPosition.LEFT));
    }

    [Fact]
    public void ElixirsGiveAnAbilityPointOrAResetAndTheWaveResetsTheDungeonTimers()
    {
        StartWithLoot("50000,50001,50002");
        // Loot slots 2, 3 and 4 hold the three elixirs in the order given.
        EquipConsumable(2, "LeftSheet");
        Run("click ConsumableButtonLeft");
        Assert.Equal(1, GameManager.instance.leftPlayerManager.stat.unusedAbilityPoints);

        EquipConsumable(3, "RightSheet");
        Assert.Contains("You can reallocate your ability points for Bron", Run("click ConsumableButtonRight\nshow OverlayInfoTextWithBg"));

        EquipConsumable(4, "LeftSheet");
        Assert.Contains("Arcane dungeon timers reset.", Run("click ConsumableButtonLeft\nshow OverlayInfoTextWithBg"));
        // Using the last of an item removes its id from itemsCount rather than leaving a zero
        // count.
        Assert.False(Backpack.itemsCount.ContainsKey(50002));
    }

    [Fact]
    public void TimedBuffsCountDownOnTheirIconAndEnd()
    {
        // Both double experience potions share the stack in slot 2, so slot 2 is equipped twice
        // below and yields 7006 each time.
        StartWithLoot("7006,7008,7006");
        EquipConsumable(2, "LeftSheet");
        EquipConsumable(3, "RightSheet");
        Run("click ConsumableButtonLeft\nclick ConsumableButtonRight\nwait 1");
        Assert.True(ConsumableBuffManager.instance.IsDoubleXpActive());
        Assert.True(ConsumableBuffManager.instance.IsHastePotionActive());
        // The first buff's icon shows whole minutes while ten minutes remain.
        Assert.Equal("10m", ConsumableBuffManager.instance.activeElements[0].timeText.text);

        // A second double experience potion is refused and kept.
        EquipConsumable(2, "LeftSheet");
        Assert.Contains("You already have a double experience buff.", Run("click ConsumableButtonLeft\nshow OverlayInfoText"));
        Assert.Equal(7006, Equipped(CharacterSheetManager.SlotId.CONSUMABLE, CharacterSheetManager.PlayerPosition.LEFT).id);

        Run("wait 300");
        // About 301 seconds have passed since use. The icon has switched to seconds, and the
        // pattern allows 290 to 299 to absorb frame timing.
        Assert.Matches("^29[0-9]s$", ConsumableBuffManager.instance.activeElements[0].timeText.text);
        Run("wait 300");
        // The second 300 seconds pass the buffs' end, so both flags clear and every buff icon is
        // destroyed.
        Assert.False(ConsumableBuffManager.instance.IsDoubleXpActive());
        Assert.False(ConsumableBuffManager.instance.IsHastePotionActive());
        Assert.Empty(Object.FindObjectsOfType(typeof(ConsumableBuffElement)));
    }

    [Fact]
    public void SpecialItemsOpenIntoAnItemShowAMapTeachARecipeAndAreRead()
    {
        StartWithLoot("50004,21002,40002,70003");
        // Loot slots 2 to 5 hold the chest, the map, the recipe and the note, in the order given.
        Run("click " + Slot + "2/Image");
        Assert.True(Find("itemInfoPopupInventory").GetComponent<ItemInfoPopupUi>().buttonUseItem.activeSelf);
        Run("call itemInfoPopupInventory ItemInfoPopupUi UseItem");
        Assert.False(Backpack.itemsCount.ContainsKey(50004));
        // Slots 0 to 5 are all occupied when the chest opens, so its generated level 1 item lands
        // in slot 6.
        Item found = Backpack.itemsDictionary[6];
        Assert.True(found.isGenerated);
        Assert.Equal(1, found.level);

        Assert.Contains("You found a new map scroll.", Run("click " + Slot + "3/Image\ncall itemInfoPopupInventory ItemInfoPopupUi UseItem\nshow OverlayInfoTextWithBg"));
        Assert.Contains("level2", GameManager.instance.foundMaps);

        // Reading a special item leaves the backpack, so it is reopened before the next slot is
        // tapped.
        Run("click ButtonInventory\nwait 1\nclick " + Slot + "4/Image\ncall itemInfoPopupInventory ItemInfoPopupUi UseItem");
        Assert.Contains(2, MagicForgeManager.instance.foundRecipes);
        Assert.Equal("HealthPotion", Run("text recipesPanelNameText").Trim());

        Assert.Contains("You found a new note.", Run("click ButtonInventory\nwait 1\nclick " + Slot + "5/Image\ncall itemInfoPopupInventory ItemInfoPopupUi UseItem\nshow OverlayInfoTextWithBg"));
        Assert.Contains(3, GameManager.instance.foundNotes);
        // Every special item is used up, so only the two potion stacks and the chest's item
        // remain.
        Assert.Equal(new[] { 0, 1, 6 }, new System.Collections.Generic.SortedSet<int>(Backpack.itemsDictionary.Keys));
    }

    [Fact]
    public void ALuckyChestStaysShutWhenTheBackpackIsFull()
    {
        // The 2 starting potion stacks plus 23 loot items (one chest, 17 from 40001 and 5 from
        // 60000) fill exactly 25 slots.
        StartWithLoot("50004,40001,40002,40003,40004,40005,40006,40007,40008,40009,40010,40011,40012,40013,40014,40015,40016,40017,60000,60001,60002,60003,60004");
        Assert.Equal(25, Backpack.itemsDictionary.Count);
        Run("click " + Slot + "2/Image\ncall itemInfoPopupInventory ItemInfoPopupUi UseItem");
        Assert.Contains("Not enough space in inventory.", Run("show OverlayInfoTextWithBg"));
        // Opening the chest is refused for lack of room, so the chest stays with count 1 and the
        // slot count is unchanged.
        Assert.Equal(1, Backpack.itemsCount[50004]);
        Assert.Equal(25, Backpack.itemsDictionary.Count);
    }
}
