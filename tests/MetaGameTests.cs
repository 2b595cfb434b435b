/*
 * Drives the game through scripted commands to check features outside combat: pausing and saving
 * from the in-game menu, settings that persist, save files and their hash, per-profile saves, the
 * gem shop, gem chests, redeem and support codes, the leaderboard sign-in, the bug report link and
 * the chat window. Most tests start with NewGame, act through Run scripts that click, type,
 * select, set and call by object name, then assert on scene objects, GameManager state or the text
 * Run returns. Where a test calls GameHost.Start and then Continue, what it asserts afterwards has
 * to come from the saved data.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MetaGameTests : GameTest
{
    // A new game on the selected profile, intro skipped, level1 up.
    void NewGame(string left = "Anna", string right = "Bron")
    {
        // Runs the main menu's new-game flow as a script, one command per line. The typed names
        // are stored by SaveCustomizedData before SkipIntro, and the two-second wait lets level1
        // load before the caller asserts. The chat test expects this flow to have already written
        // a save.
        Run("call MainMenuManager MainMenuManager NewGame\ntype InputFieldLeft " + left + "\ntype InputFieldRight " + right
            + "\ncall MainMenuManager MainMenuManager SaveCustomizedData\ncall MainMenuManager MainMenuManager SkipIntro\nwait 2");
    }

    static string Overlay()
    {
        // Text of the overlay message; the shop, redeem and teleport tests compare the whole text,
        // or its start, with their refusal and failure messages.
        return Find("OverlayInfoTextWithBgText").GetComponent<TextMeshProUGUI>().text;
    }

    // The gem shop row with this name: a tap on its Buy button.
    void BuyInShop(string name)
    {
        // The script picks the n-th cloned row with the #n suffix, so the element's position in
        // iapElementManager.elements decides which Buy button is pressed.
        int row = GameManager.instance.iapElementManager.elements.FindIndex(e => e.name == name);
        // The quest panel and its IAP tab are opened again on every call, so each purchase in a
        // loop goes through the full navigation.
        Run("click ButtonQuest\nclick IapTabButton\nclick iapElementPrefab(Clone)#" + row + "/buyButton");
    }

    [Fact]
    public void PauseMenuStopsTimeAndResumeStartsIt()
    {
        NewGame();
        Run("click ButtonMenu");
        // Pausing sets the time scale to zero, which stops time-driven logic until resume sets it
        // back to 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Find("MainMenuPanel").activeSelf);
        Run("click ResumeGame\nwait 1");
        Assert.Equal(1f, Time.timeScale);
        // GameObject.Find only returns active objects, so null here means the panel is hidden; it
        // need not have been destroyed.
        Assert.Null(GameObject.Find("MainMenuPanel"));
    }

    [Fact]
    public void SaveGameReturnsToTheMainMenuWhereContinueShows()
    {
        NewGame();
        // show dumps the screen text; an [Error] line in it would mean the save logged an error.
        string screen = Run("click ButtonMenu\nclick SaveGame\nwait 1\nshow");
        Assert.DoesNotContain("[Error]", screen);
        Assert.Equal("mainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(Find("ButtonContinue").activeSelf);
    }

    [Fact]
    public void SettingsApplyTheirChoiceAndAreKeptAcrossARestart()
    {
        // Each select sets a dropdown by index. The test expects fps target index 3 to give 30
        // frames per second, language index 2 to give Russian, and index 0 of settingsDropdown to
        // switch notifications off (isEnabled 0).
        Run("scene level1\nclick SettingsButton\nselect DropdownQuality 0\nselect DropdownFpsTarget 3\nselect DropdownFpsDisplay 0\n"
            + "select DropdownAudio 1\nselect DropdownHead 1\nselect DropdownSwipeInverted 1\nselect DropdownLanguage 2\nselect settingsDropdown 0");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(30, Application.targetFrameRate);
        Assert.True(Find("PlayerPrefab").GetComponent<FPSDisplay>().enabled);
        Assert.True(AudioListener.pause);
        Assert.Equal(1, GameManager.instance.headMovement);
        Assert.Equal(1, GameManager.instance.isSwipeInverted);
        Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
        Assert.Equal(0, LocalNotificationManager.instance.isEnabled);

        // The host is started again and level1 reloaded, so the dropdowns have to be rebuilt from
        // the stored settings.
        GameHost.Start();
        Run("scene level1");
        int[] values = new[] { "DropdownQuality", "DropdownFpsTarget", "DropdownFpsDisplay", "DropdownAudio", "DropdownHead",
            "DropdownSwipeInverted", "DropdownLanguage", "settingsDropdown" }.Select(d => Find(d).GetComponent<Dropdown>().value).ToArray();
        // Same order as the selects above: quality 0, fps target 3, fps display 0, audio 1, head
        // 1, swipe inverted 1, language 2, notifications 0.
        Assert.Equal(new[] { 0, 3, 0, 1, 1, 1, 2, 0 }, values);
        // The stored settings are also applied on load, not only shown: the FPS counter is on and
        // the frame rate is 30 again.
        Assert.True(Find("PlayerPrefab").GetComponent<FPSDisplay>().enabled);
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void EverySaveWritesItsFilesWithHashAndASecondProfileKeepsItsOwn()
    {
        NewGame();
        Run("click ButtonMenu\nclick SaveGame\nwait 1");
        // One save writes eight files: game data and persistent data, each in a .gd and a V2 .data
        // form, and each with a Backup1 copy. The assert message names the file that is missing.
        foreach (string file in new[] { "savedGames.gd", "savedGameV2.data", "savedGamesPer.gd", "savedGamePerV2.data",
            "savedGamesBackup1.gd", "savedGameV2Backup1.data", "savedGamesPerBackup1.gd", "savedGamePerV2Backup1.data" })
        {
            Assert.True(File.Exists(Path.Combine(dataPath, file)), file);
        }
        string json = File.ReadAllText(Path.Combine(dataPath, "savedGameV2.data"));
        // The hash file must hold exactly the lowercase hex SHA-256 of the V2 JSON's UTF-8 bytes,
        // with nothing around it. A change to the save text that does not rewrite the hash fails
        // this check.
        string hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(json))).ToLowerInvariant();
        Assert.Equal(hash, File.ReadAllText(Path.Combine(dataPath, "savedGameV2Hash.data")));

        // Profile 2 has no save yet, so its Continue button is inactive and GameObject.Find
        // returns null.
        Run("call MainMenuManager MainMenuManager SelectProfile 2");
        Assert.Null(GameObject.Find("ButtonContinue"));
        NewGame("Cid", "Dora");
        Run("click ButtonMenu\nclick SaveGame\nwait 1");
        // Profile 2's save goes into a profile_2 subfolder, while profile 1's files stay at the
        // data root.
        Assert.True(File.Exists(Path.Combine(dataPath, "profile_2", "savedGameV2.data")));

        // Continuing on profile 1 after profile 2 has saved must load the first profile's hero
        // name, which shows the second save did not overwrite it.
        Run("call MainMenuManager MainMenuManager SelectProfile 1\ncall MainMenuManager MainMenuManager Continue\nwait 2");
        Assert.Equal("Anna", GameManager.instance.leftPlayerManager.stat.name);
    }

    [Fact]
    public void GemChestAddsGemsShowsTheTutorialAndTheGemsAreKept()
    {
        NewGame();
        // The chest is built from components and given the chest tag. isRandom false makes
        // gemAmount the exact reward, so 25 can be asserted.
        Run("new GemChest Chest,BoxCollider,Animator 0 0 2 tag=chest\nset GemChest Chest gemAmount 25\nset GemChest Chest isRandom false\n"
            + "click GemChest\nwait 1");
        Assert.Equal(25, GameManager.instance.GetCurrentGemAmount());
        Assert.Equal("You found 25 gems!", Find("gemTutorialPanelGemAmountText").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("25", Find("currentGemCountText").GetComponent<TextMeshProUGUI>().text);
        // The inventory panel shows the same count; it is read from the screen dump after the
        // panel is opened.
        Assert.Contains("inventoryGemAmountText: 25", Run("click ButtonInventory\nshow inventoryGemAmountText"));

        Run("click ButtonMenu\nclick SaveGame\nwait 1");
        // After a save and a restart, Continue must bring the 25 gems back from the file.
        GameHost.Start();
        Run("call MainMenuManager MainMenuManager Continue\nwait 2");
        Assert.Equal(25, GameManager.instance.GetCurrentGemAmount());
    }

    [Fact]
    public void BuyingGemsWithMoneyEndsInTheFailureMessageAndNoGems()
    {
        NewGame();
        // This offer costs real money. In this host the store purchase fails, the failure overlay
        // appears and no gems are added.
        BuyInShop("200 gems");
        Assert.StartsWith("Purchase failed.", Overlay());
        Assert.Equal(0, GameManager.instance.GetCurrentGemAmount());
    }

    [Fact]
    public void GemShopOffersBuyWithGemsAndKeepTheirBuyCount()
    {
        NewGame();
        // 1000 gems are enough for all four offers below.
        Run("set GameManager GameManager gemAmount 1000");
        GameManager gm = GameManager.instance;
        BuyInShop("Adds +10 inventory space");
        BuyInShop("Adds +10 storage chest space");
        BuyInShop("Tier upgrade rune");
        BuyInShop("Large Double experience potion. Doubles the earned experience for 10 minutes.");
        // Traced: 1000 − 200 (inventory space) − 150 (storage space) − 10 (rune) − 30 (potion) =
        // 610 gems left.
        Assert.Equal(1000 - 200 - 150 - 10 - 30, gm.GetCurrentGemAmount());
        // Each space offer adds 10 slots: the inventory goes from 25 to 35 and storage from 15 to
        // 25.
        Assert.Equal(35, gm.inventoryManager.inventory.numberOfSlots);
        Assert.Equal(25, StorageChestManager.instance.storage.numberOfSlots);
        Assert.True(gm.inventoryManager.inventory.IsItemInInventory(30002));
        Assert.True(gm.inventoryManager.inventory.IsItemInInventory(7006));
        // The row shows its buy count against its limit: one of seven bought.
        Assert.Equal("1/7", UnityEngine.Object.FindObjectsOfType(typeof(IAPElementUi)).Cast<IAPElementUi>().First(r => r.nameText.text == "Adds +10 inventory space").buyCountText.text);

        // After the restart and Continue, the slot count and the offer's buyCount must both come
        // from the save.
        GameHost.Start();
        Run("call MainMenuManager MainMenuManager Continue\nwait 2");
        Assert.Equal(35, GameManager.instance.inventoryManager.inventory.numberOfSlots);
        Assert.Equal(1, GameManager.instance.iapElementManager.elements.First(e => e.name == "Adds +10 inventory space").buyCount);
    }

    [Fact]
    public void GemShopRefusesWhenGemsAreShortAndStopsAtTheBuyLimit()
    {
        NewGame();
        Run("set GameManager GameManager gemAmount 9");
        BuyInShop("Tier upgrade rune");
        // 9 gems is below the rune's price, so no gems are taken and no item is given.
        Assert.Equal("Not enough gem.", Overlay());
        Assert.Equal(9, GameManager.instance.GetCurrentGemAmount());
        Assert.False(GameManager.instance.inventoryManager.inventory.IsItemInInventory(30002));

        Run("set GameManager GameManager gemAmount 2000");
        // Eight attempts against a limit of seven: seven succeed and the eighth is refused. That
        // gives 15 + 7 × 10 = 85 slots and 2000 − 7 × 150 = 950 gems.
        for (int i = 0; i < 8; i++)
        {
            BuyInShop("Adds +10 storage chest space");
        }
        Assert.Equal(15 + 70, StorageChestManager.instance.storage.numberOfSlots);
        Assert.Equal(2000 - 7 * 150, GameManager.instance.GetCurrentGemAmount());
    }

    [Fact]
    public void AWrongRedeemCodeIsRefused()
    {
        NewGame();
        // The code is typed into the field and submitted by calling the manager's button handler
        // directly.
        Run("type redeemCodeInputField ABCDE12345\ncall IAPManager IAPManager RedeemCodeButton");
        Assert.Equal("Invalid or already used code!", Overlay());
        Assert.Equal(0, GameManager.instance.GetCurrentGemAmount());
    }

    [Fact]
    public void OneGemTakesThePartyToTheBlacksmithAndNoGemIsRefused()
    {
        NewGame();
        // With 0 gems the teleport is refused.
        Run("call GameManager GameManager BuyForGemTeleportToBlacksmith");
        Assert.Equal("Not enough gem.", Overlay());
        // The party is first moved to (20, 0, 20) so the teleport can be seen to act. One gem is
        // spent (3 → 2) and the party ends at x 0 in level1.
        Run("set GameManager GameManager gemAmount 3\nset PlayerPrefab Transform position 20,0,20\n"
            + "call GameManager GameManager BuyForGemTeleportToBlacksmith\nwait 1");
        Assert.Equal(2, GameManager.instance.GetCurrentGemAmount());
        Assert.Equal("level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(0f, Find("PlayerPrefab").transform.position.x);
    }

    [Fact]
    public void LeaderboardAsksForASignInThatAnswersNotSignedIn()
    {
        // No game is started; two frames let the sign-in attempt run. Here the sign-in does not
        // succeed, so the user stays unauthenticated and isUserCancelledLogin is stored as 1.
        string screen = Run("call GooglePlayManager GooglePlayManager ShowLeaderboard\nframes 2");
        Assert.DoesNotContain("[Error]", screen);
        Assert.False(Find("GooglePlayManager").GetComponent<GooglePlayManager>().isUserAuthenticated);
        Assert.Equal(1, PlayerPrefs.GetInt("isUserCancelledLogin", 0));
    }

    [Fact]
    public void SupportCodesUnstickAndGiveTheKeyAndBugReportOpensItsAddress()
    {
        NewGame();
        GameManager gm = GameManager.instance;
        // A wrong code leaves item 9002 out of the inventory; the next code adds it.
        Run("type NetherChamberFixInput 1234\nclick FixNetherChamberKey");
        Assert.False(gm.inventoryManager.inventory.IsItemInInventory(9002));
        Run("type NetherChamberFixInput 7796\nclick FixNetherChamberKey");
        Assert.True(gm.inventoryManager.inventory.IsItemInInventory(9002));

        // The level's respawn point is where the scene has it: here the origin.
        Run("set PlayerPrefab Transform position 20,0,20\nclick UnstuckButton\ntype UnstuckCodeInput 1234\nclick UnstuckButton\nwait 1");
        Assert.Equal(20f, Find("PlayerPrefab").transform.position.x);
        Run("type UnstuckCodeInput 5821\nclick UnstuckButton\nwait 1");
        Assert.Equal(0f, Find("PlayerPrefab").transform.position.x);
        Assert.Equal(0f, Find("PlayerPrefab").transform.position.z);

        // Run reports an opened link as a [URL] line. Here it is a mailto link whose URL-encoded
        // subject carries the app version.
        Assert.Contains("[URL] mailto:bugreport@game-studio.example?subject=Bugreport%20(version%201.0.0)", Run("click BugReport"));
    }

    [Fact]
    public void ChatWindowShowsTheGamesLinesAndItsButtonHidesAndShowsIt()
    {
        NewGame();
        // NewGame's flow has already put a "Game saved." line in the chat.
        Assert.Contains("Game saved.", Find("ChatWindowText").GetComponent<Text>().text);
        // The same close button toggles the window: the first click hides the background, so
        // GameObject.Find returns null, and the second click shows it again.
        Run("click ChatWindowCloseGo\nwait 1");
        Assert.Null(GameObject.Find("ChatWindowBg"));
        Run("click ChatWindowCloseGo\nwait 1");
        Assert.True(Find("ChatWindowBg").activeSelf);
    }
}
