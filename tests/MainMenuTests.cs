using System.IO;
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
        Assert.Null(GameObject.Find("ButtonContinue"));
    }

    [Fact]
    public void ChoosingAProfileListsThemAndKeepsTheChoice()
    {
        string screen = Run("call MainMenuManager MainMenuManager OpenSelectProfilePanel\nshow Profile");
        Assert.Contains("<b>Profile 2</b>\nLast Played: Never", screen);
        Assert.Contains("<b>Profile 3</b>", screen);
        screen = Run("call MainMenuManager MainMenuManager SelectProfile 2\nshow selectedProfileText");
        Assert.Contains("Profile: 2", screen);
        Assert.True(File.Exists(Path.Combine(dataPath, "saveProfile.data")));
    }
}
