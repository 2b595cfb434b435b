/*
 * Exercises the main menu through the same command runner: profile choice, hero naming and
 * avatars, new game and Continue, and the rate, share and link buttons. Tests that do not start a
 * game act on the menu directly; GameHost.Start restarts the game so a save written from the
 * in-game menu can be loaded with Continue. Outside links and sharing are not opened but printed
 * as [URL] and [Share] lines in the runner's output, which the tests search.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void MainMenuOpensOnProfileOneWithAvatarsAndNoContinueWithoutSave()
    {
        string screen = Run("show");
        Assert.Contains("selectedProfileText: Profile: 1", screen);
        Assert.NotNull(Find("LeftAvatarImage").GetComponent<Image>().sprite);
        Assert.NotNull(Find("RightAvatarImage").GetComponent<Image>().sprite);
        Assert.True(Find("ButtonNew").activeSelf);
        // GameObject.Find skips inactive objects, so null here means the Continue button is hidden
        // when no save exists.
        Assert.Null(GameObject.Find("ButtonContinue"));
    }

    [Fact]
    public void ChoosingAProfileListsThemAndKeepsTheChoice()
    {
        string screen = Run("call MainMenuManager MainMenuManager OpenSelectProfilePanel\nshow Profile");
        // A profile that has never been played shows Last Played: Never.
        Assert.Contains("<b>Profile 2</b>\nLast Played: Never", screen);
        Assert.Contains("<b>Profile 3</b>", screen);
        screen = Run("call MainMenuManager MainMenuManager SelectProfile 2\nshow selectedProfileText");
        Assert.Contains("Profile: 2", screen);
        // Selecting a profile writes saveProfile.data under dataPath.
        Assert.True(File.Exists(Path.Combine(dataPath, "saveProfile.data")));
    }

    // Starts a new game with the heroes' names, skipping the intro, and lets level1 come up.
    protected string NewGame(string left = "Anna", string right = "Bron")
    {
        // SaveCustomizedData takes the typed names; SkipIntro avoids the 52-second intro wait
        // another test sits through, and two seconds let level1 come up.
        return Run("call MainMenuManager MainMenuManager NewGame\ntype InputFieldLeft " + left + "\ntype InputFieldRight " + right
            + "\ncall MainMenuManager MainMenuManager SaveCustomizedData\ncall MainMenuManager MainMenuManager SkipIntro\nwait 2");
    }

    [Fact]
    public void AHeroWhoseNameFieldIsLeftEmptyKeepsAName()
    {
        // An empty right name field must not end as an empty name either in the running game or in
        // the save file.
        NewGame("Anna", "");
        Assert.NotEqual(string.Empty, GameManager.instance.rightPlayerManager.stat.name);
        Assert.NotEqual(string.Empty, SaveManager.GetCurrentSaveFile().rightPlayerStat.name);
    }

    [Fact]
    public void NewGameAfterTheIntroStartsLevelOneWithNamedGearedHeroesAndSaves()
    {
        // No SkipIntro here, so the 52-second wait lets the intro finish before level1 is shown.
        string screen = Run("call MainMenuManager MainMenuManager NewGame\ntype InputFieldLeft Tester4821\ntype InputFieldRight Bron\n"
            + "call MainMenuManager MainMenuManager SaveCustomizedData\nwait 52\nshow");
        Assert.DoesNotContain("[Error]", screen);
        Assert.Contains("LevelTitle: level1", screen);
        Assert.Contains("LeftPlayerName: Tester4821", screen);
        Assert.Contains("RightPlayerName: Bron", screen);
        Assert.False(Find("Hero1Dead").GetComponent<Image>().enabled);
        GameManager gm = GameManager.instance;
        // Starting gear: weapon 8001 on the right hero, 7000 in the left hero's consumable slot,
        // and two 7001 in the backpack.
        Assert.Equal(8001, gm.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.RIGHT).id);
        Assert.Equal(7000, gm.characterSheetManager.GetItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE, CharacterSheetManager.PlayerPosition.LEFT).id);
        Assert.Equal(2, gm.inventoryManager.inventory.itemsCount[7001]);
        // The tester's name is the god mode: level 12 and the forge recipes.
        Assert.True(gm.IsGodModeActive());
        Assert.Equal(12, gm.leftPlayerManager.stat.level);
        Assert.True(File.Exists(Path.Combine(dataPath, "savedGameV2.data")));
    }

    [Fact]
    public void ContinueRestoresTheSavedPartyAndWithoutASaveShowsNoContinue()
    {
        NewGame();
        GameManager gm = GameManager.instance;
        // One piece of each kind of saved state is changed before saving, chest item, found skill,
        // side quest, gems, cooldown, diary entry and damage, so each check after Continue covers
        // a different part of the save.
        StorageChestManager.instance.AddItem(gm.itemManager.GetItemById(7001), 3);
        gm.skillManager.AddSkillToFound(5);
        gm.sideQuestManager.GetById(1).isStarted = true;
        Run("set GameManager GameManager gemAmount 7\ncall AttackButtonSlot2Left AttackButton SetCooldown 30\n"
            + "call GameManager GameManager DiaryEntryFound 2\ncall GameManager GameManager DamageAllPlayer 5\nclick ButtonMenu\nclick SaveGame\nwait 1");
        // After the restart the menu shows Continue, since a save now exists.
        GameHost.Start();
        Assert.True(Find("ButtonContinue").activeSelf);
        string screen = Run("call MainMenuManager MainMenuManager Continue\nwait 2\nshow");
        Assert.DoesNotContain("[Error]", screen);
        Assert.Contains("LevelTitle: level1", screen);
        Assert.Contains("LeftPlayerName: Anna", screen);
        gm = GameManager.instance;
        Assert.Equal(7, gm.gemAmount);
        Assert.True(StorageChestManager.instance.storage.IsItemInInventory(7001));
        Assert.Contains(5, gm.skillManager.foundSkills);
        Assert.Contains(2, gm.foundDiaryEntries);
        Assert.True(gm.sideQuestManager.GetById(1).isStarted);
        // Items the test did not touch come back too: two 7000 in the backpack and weapon 8000 on
        // the left hero.
        Assert.Equal(2, gm.inventoryManager.inventory.itemsCount[7000]);
        Assert.Equal(8000, gm.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.LEFT).id);
        // The 30-second cooldown is still running after the reload.
        Assert.True(Find("AttackButtonSlot2Left").GetComponent<AttackButton>().isOnCooldown());
        Assert.True(gm.leftPlayerManager.stat.healthPoints < gm.leftPlayerManager.stat.maxHealthPoints);

        GameHost.Start();
        // Profile 3 has no save, so Continue is hidden there.
        Run("call MainMenuManager MainMenuManager SelectProfile 3");
        Assert.Null(GameObject.Find("ButtonContinue"));
    }

    [Fact]
    public void ContinueLoadsASaveWithoutAStorageChest()
    {
        NewGame();
        Run("click ButtonMenu\nclick SaveGame\nwait 1");
        SaveFile save = SaveManager.GetCurrentSaveFile();
        // Clears the storage chest and writes the save with BinaryFormatter to savedGames.gd, so
        // Continue has to load a null storageInventory.
        save.storageInventory = null;
        using (FileStream file = File.Create(Path.Combine(dataPath, "savedGames.gd")))
            new BinaryFormatter().Serialize(file, save);
        GameHost.Start();
        string screen = Run("call MainMenuManager MainMenuManager Continue\nwait 2\nshow");
        Assert.DoesNotContain("[Error]", screen);
        Assert.Contains("LeftPlayerName: Anna", screen);
    }

    [Fact]
    public void NewGameOverASaveAsksFirst()
    {
        NewGame();
        Run("click ButtonMenu\nclick SaveGame\nwait 1\ncall MainMenuManager MainMenuManager NewGame");
        // The confirmation panel sits at (0,-212) and the name panel is not at (0,-50), so a new
        // game waits for an answer instead of going to naming.
        Assert.Equal(new Vector2(0, -212), Find("AreYouSurePanel").GetComponent<RectTransform>().anchoredPosition);
        Assert.NotEqual(new Vector2(0, -50), Find("HeroCustomizePanelNameOnly").GetComponent<RectTransform>().anchoredPosition);
    }

    [Fact]
    public void RatingFiveStarsLeadsToTheStoreAndFewerToTheFeedbackMail()
    {
        string screen = Run("call MainMenuManager MainMenuManager OpenRatePanel\ncall star5 RateStar Clicked\n"
            + "call MainMenuManager MainMenuManager RateButtonPressAfterGoodRate");
        Assert.Contains("[URL] https://store.example/apps/details?id=com.example.dungeon_crawler", screen);
        screen = Run("call MainMenuManager MainMenuManager OpenRatePanel\ncall star2 RateStar Clicked\n"
            + "call star4 RateStar Clicked\ncall MainMenuManager MainMenuManager SendFeedbackFromRatePanel");
        // The first star chosen holds: two stars lit, the feedback panel shown.
        MainMenuManager menu = Find("MainMenuManager").GetComponent<MainMenuManager>();
        Assert.True(menu.star2.starSelectedGo.activeSelf);
        Assert.False(menu.star3.starSelectedGo.activeSelf);
        Assert.True(menu.sendFeedbackPanelGo.activeSelf);
        Assert.False(menu.rateAtStorePanelGo.activeSelf);
        Assert.Contains("[URL] mailto:feedback@gamestudio.example?subject=Feedback%20(version%201.0.0)", screen);
    }

    [Fact]
    public void ShareAndLinksPrintTheirAddresses()
    {
        string screen = Run("call MainMenuManager MainMenuManager ShareButtonPress\ncall MainMenuManager MainMenuManager RateButtonPress\n"
            + "call MainMenuManager MainMenuManager OpenPatreonUrl\ncall MainMenuManager MainMenuManager OpenIndieGogoUrl\n"
            + "call MainMenuManager MainMenuManager OpenPaypalDonationUrl\ncall MainMenuManager MainMenuManager OpenSurveyUrl\n"
            + "call MainMenuManager MainMenuManager OpenFacebookUrl");
        Assert.Contains("[Share] Moonshades | A bewitching dungeon crawler", screen);
        // Six of the seven calls print https links; the share call prints a [Share] line instead.
        Assert.Equal(6, screen.Split('\n').Count(l => l.StartsWith("[URL] https://")));
        Assert.Contains("[URL] https://support.gamestudio.example/patreon", screen);
        Assert.Contains("[URL] https://social.gamestudio.example/page/", screen);
    }

    [Fact]
    public void ExitGameEndsTheHost()
    {
        Run("call MainMenuManager MainMenuManager ExitGame");
        // ExitGame only sets EngineLoop.QuitRequested in the host, which is read here.
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void AvatarButtonsCycleThroughTheAtlasAndTheChoiceGoesIntoTheGame()
    {
        Image left = Find("LeftAvatarImage").GetComponent<Image>();
        // With male avatars (sex 0), one step left from index 0 wraps to avatar_m_15 and one step
        // right wraps back to avatar_m_0, so the male set has 16 sprites.
        Run("call MainMenuManager MainMenuManager ChangleLeftAvatarSex 0\ncall MainMenuManager MainMenuManager ChangeLeftAvatarLeft");
        Assert.Equal("avatar_m_15", left.sprite.name);
        Run("call MainMenuManager MainMenuManager ChangeLeftAvatarRight");
        Assert.Equal("avatar_m_0", left.sprite.name);
        // Sex 1 picks the female sprites, and one step right gives index 1.
        Run("call MainMenuManager MainMenuManager ChangleRightAvatarSex 1\ncall MainMenuManager MainMenuManager ChangeRightAvatarRight");
        Assert.Equal("avatar_f_1", Find("RightAvatarImage").GetComponent<Image>().sprite.name);
        NewGame();
        // NewGame carries the right avatar choice into the hero's stat as Female with index 1.
        Assert.Equal(Stat.Sex.Female, GameManager.instance.rightPlayerManager.stat.sex);
        Assert.Equal(1, GameManager.instance.rightPlayerManager.stat.avatarIndex);
    }
}
