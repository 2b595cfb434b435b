using System.Linq;
using UnityEngine;
using Xunit;

// Kills, levels, skills and status effects (issue 4, W6, W7, W10-W12, W14, G8, G9).
public class SkillAndEffectTests : GameTest
{
    static BasePlayerManager Left => GameManager.instance.leftPlayerManager;

    static BasePlayerManager Right => GameManager.instance.rightPlayerManager;

    // A new game: the heroes carry their starter weapons, so their skill bar works; the party stands at the origin facing +Z.
    void NewGame()
    {
        Run(@"call MainMenuManager MainMenuManager NewGame
            type InputFieldLeft Anna
            type InputFieldRight Bron
            call MainMenuManager MainMenuManager SaveCustomizedData
            call MainMenuManager MainMenuManager SkipIntro
            wait 2");
    }

    // An enemy as a level scene holds it: its class, agent, animator and body on the monster layer, and its data.
    void Enemy(string name, string type, float x, float z, float hp, float xp = 0)
    {
        Run("new " + name + " " + type + ",NavMeshAgent,Animator,CapsuleCollider " + x + " 0 " + z + " tag=enemy layer=10\n"
            + "set " + name + " " + type + " enemyData.baseHp " + hp + "\n"
            + "set " + name + " " + type + " enemyData.baseXp " + xp + "\nframes 1");
    }

    [Fact]
    public void KilledEnemyGivesBothHeroesXpDropsLootCountsForTheQuestAndOpensItsDoor()
    {
        NewGame();
        GameManager.instance.sideQuestManager.GetById(1).isStarted = true;
        Enemy("Skeleton", "BlackSkeleton", 0, 6, 1, 10);
        Run("set Skeleton BlackSkeleton dropPercentage 100\n"
            + "new Gate Door,BoxCollider,AudioSource 6 0 0 tag=door\nset Gate Door enemiesToKillForOpen Skeleton\nwait 1");

        string screen = Run("call AttackButtonSlot2Left AttackButton Attack\nwait 1\nshow Chat");

        Assert.Contains("Black Skeleton is dead", screen);
        Assert.Contains("Anna got ", screen);
        Assert.Contains("Bron got ", screen);
        Assert.InRange(Left.stat.xp, 8, 12);
        Assert.InRange(Right.stat.xp, 8, 12);
        Assert.Equal(1, GameManager.instance.sideQuestManager.GetById(1).goals[0].amountKilled);
        Assert.True(Find("Gate").GetComponent<Door>().doorData.isOpened);
        Assert.NotEmpty(Object.FindObjectsOfType<Drop>().SelectMany(d => d.items));
    }

    [Fact]
    public void EnoughXpLevelsAHeroUpWithPointsFullHealthAndAChatLine()
    {
        NewGame();
        Left.stat.healthPoints = 10;
        Enemy("Goblin", "GoblinWarrior", 0, 6, 1, 60);

        string screen = Run("call AttackButtonSlot2Left AttackButton Attack\nwait 1\nshow Chat");

        Assert.Contains("Anna is now level 2 and got an ability point.", screen);
        Assert.Equal(2, Left.stat.level);
        Assert.Equal(10, Left.stat.unusedStatPointsForLevelUp);
        Assert.Equal(1, Left.stat.unusedAbilityPoints);
        Assert.Equal(Left.stat.maxHealthPoints, Left.stat.healthPoints);
        Assert.True(Find("Hero1LevelUp").GetComponent<UnityEngine.UI.Image>().enabled);
    }
}
