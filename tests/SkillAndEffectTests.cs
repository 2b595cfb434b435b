/*
 * Checks kills and experience, levelling up, skills cast from the bar and learned in the ability
 * panel, status effects on heroes and enemies, and death with its respawns. Most tests run in a
 * new game with enemies built at run time. Enemy here writes baseXp rather than baseDamage, so a
 * kill can be traced to experience gained. Bar puts skill ids on a hero's bar from slot 3 on and
 * sets both heroes' mana to 5000, so no cast fails for lack of mana. Tests cast by clicking or
 * calling AttackButton slots, then wait out cast times, projectiles and durations before checking
 * stats, status effect lists, HUD icons and chat text. One test saves and continues partway
 * through, to check that a status effect survives the reload.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Kills, levels, skills and status effects (issue 4, W6, W7, W10-W12, W14, G8, G9).
public class SkillAndEffectTests : GameTest
{
    static BasePlayerManager Left => GameManager.instance.leftPlayerManager;

    static BasePlayerManager Right => GameManager.instance.rightPlayerManager;

    // An enemy as a level scene holds it: its class, agent, animator and body on the monster layer, and its data.
    void Enemy(string name, string type, float x, float z, float hp, float xp = 0)
    {
        // Same placement as a level enemy; baseXp sets the experience the kill gives.
        Run("new " + name + " " + type + ",NavMeshAgent,Animator,CapsuleCollider " + x + " 0 " + z + " tag=enemy layer=10\n"
            + "set " + name + " " + type + " enemyData.baseHp " + hp + "\n"
            + "set " + name + " " + type + " enemyData.baseXp " + xp + "\nframes 1");
    }

    [Fact]
    public void KilledEnemyGivesBothHeroesXpDropsLootCountsForTheQuestAndOpensItsDoor()
    {
        NewGame();
        // Side quest 1 is started directly, so the kill counts toward its first goal.
        GameManager.instance.sideQuestManager.GetById(1).isStarted = true;
        // A 1-health skeleton on the next tile dies to the first basic attack and gives 10 xp.
        Enemy("Skeleton", "BlackSkeleton", 0, 4, 1, 10);
        // dropPercentage 100 forces a drop. The gate lists the skeleton as the enemy that must die
        // for it to open.
        Run("set Skeleton BlackSkeleton dropPercentage 100\n"
            + "new Gate Door,BoxCollider,AudioSource 6 0 0 tag=door\nset Gate Door enemiesToKillForOpen Skeleton\nwait 1");

        // Slot 2 holds the basic attack; the test calls the button's Attack directly instead of
        // clicking.
        string screen = Run("call AttackButtonSlot2Left AttackButton Attack\nwait 1\nshow Chat");

        Assert.Contains("Black Skeleton Warrior is dead", screen);
        Assert.Contains("Anna got ", screen);
        Assert.Contains("Bron got ", screen);
        // Each hero gets 8 to 12, close to the full 10 each rather than a share of it.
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
        // Health is lowered first so the test can show that the level-up refills it.
        Left.stat.healthPoints = 10;
        float maxHealth = Left.stat.maxHealthPoints, maxMana = Left.stat.maxManaPoints;
        // 60 xp from a single kill takes the left hero from level 1 to level 2.
        Enemy("Goblin", "GoblinWarrior", 0, 4, 1, 60);

        string screen = Run("call AttackButtonSlot2Left AttackButton Attack\nwait 1\nshow Chat");

        Assert.Contains("Anna is now level 2 and got an ability point.", screen);
        Assert.Equal(2, Left.stat.level);
        // Level 2 gives 10 stat points, one ability point and +20 to maximum health and mana, then
        // fills both.
        Assert.Equal(10, Left.stat.unusedStatPointsForLevelUp);
        Assert.Equal(1, Left.stat.unusedAbilityPoints);
        Assert.Equal(maxHealth + 20, Left.stat.maxHealthPoints);
        Assert.Equal(maxMana + 20, Left.stat.maxManaPoints);
        Assert.Equal(Left.stat.maxHealthPoints, Left.stat.healthPoints);
        Assert.Equal(Left.stat.maxManaPoints, Left.stat.manaPoints);
        Assert.True(Find("Hero1LevelUp").GetComponent<UnityEngine.UI.Image>().enabled);
    }

    [Fact]
    public void CastTimeSkillPaysManaRunsCooldownFillsTheCastBarAndMovingOrSilenceStopsIt()
    {
        NewGame();
        Left.stat.healthPoints = 20;
        // Skill 2 goes into slot 3 of the right hero; the left hero's low health shows whether the
        // heal arrives.
        Run("call GameManager GameManager ReplaceSkillAtSlot 2 3 right");
        float mana = Right.stat.manaPoints;

        // One second into the cast: 15 to 21 mana has been paid, a cooldown of about 54 seconds is
        // already running, and the cast bar is between 20 % and 40 %.
        Run("call AttackButtonSlot3Right AttackButton Attack\nwait 1");
        Assert.InRange(Right.stat.manaPoints, mana - 21, mana - 15);
        Assert.InRange(Find("AttackButtonSlot3Right").GetComponent<AttackButton>().remainingCooldown, 50f, 54.1f);
        Assert.InRange(Find("Hero2CastBar").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.2f, 0.4f);
        // Three seconds later the cast has finished: the left hero is healed and the cast bar
        // panel is hidden.
        Run("wait 3");
        Assert.True(Left.stat.healthPoints > 20);
        Assert.Null(GameObject.Find("Hero2CastBarPanel"));

        // A step drops the cast: no heal comes.
        Run("wait 55");
        Left.stat.healthPoints = 20;
        // A step one second into the cast cancels it. Four seconds later health is still 20 and no
        // cast is running.
        Run("call AttackButtonSlot3Right AttackButton Attack\nwait 1\nclick Forward\nwait 4");
        Assert.Equal(20, Left.stat.healthPoints);
        Assert.False(Right.isCasting);

        // A silenced hero cannot start a cast.
        Run("new Goblin GoblinWarrior,NavMeshAgent,Animator,CapsuleCollider 0 0 30 tag=enemy layer=10\n"
            + "set Goblin GoblinWarrior startAggressiveDistance 0\nset Goblin GoblinWarrior statusEffectsToCast Silence\nwait 55");
        // The skill can land on either hero, so it is repeated up to 30 times until the right hero
        // is silenced.
        for (int i = 0; i < 30 && !Right.IsSilenced(); i++)
            Run("call Goblin GoblinWarrior PerformSkill");
        mana = Right.stat.manaPoints;
        // The silenced cast shows the chat message, leaves the slot off cooldown and takes no
        // mana.
        string screen = Run("call AttackButtonSlot3Right AttackButton Attack\nshow Chat");
        Assert.Contains("You are silenced!", screen);
        Assert.False(Find("AttackButtonSlot3Right").GetComponent<AttackButton>().isOnCooldown());
        Assert.Equal(mana, Right.stat.manaPoints);
    }

    // Puts skills on a hero's bar from slot 3 on, and gives both heroes mana enough for all of them.
    void Bar(string hero, params int[] skillIds)
    {
        // Maximum and current mana are both set for both heroes, whichever hero's bar is being
        // filled.
        Left.stat.maxManaPoints = Left.stat.manaPoints = Right.stat.maxManaPoints = Right.stat.manaPoints = 5000;
        // The i-th id goes to slot i + 3, so Bar("left", 3, 10) puts 3 in slot 3 and 10 in slot 4.
        for (int i = 0; i < skillIds.Length; i++)
            Run("call GameManager GameManager ReplaceSkillAtSlot " + skillIds[i] + " " + (i + 3) + " " + hero);
    }

    [Fact]
    public void MeleeAndProjectileSkillsHitTheEnemyAndFireballBreaksAWoodenWall()
    {
        NewGame();
        // 100000 health keeps the goblin alive through every skill; it stands one tile ahead.
        Enemy("Goblin", "GoblinWarrior", 0, 4, 100000);
        Run("set Goblin GoblinWarrior startAggressiveDistance 0\nwait 1");
        // Ids 3, 10, 12, 9, 4 and 7 fill slots 3 to 8.
        Bar("left", 3, 10, 12, 9, 4, 7);
        GoblinWarrior goblin = Find("Goblin").GetComponent<GoblinWarrior>();
        // Basic attack, Brutal Strike, Make Them Bleed, Whirlwind, Magic Arrow, Chain Lightning, Fireball.
        foreach (int slot in new[] { 2, 3, 4, 5, 6, 7, 8 })
        {
            // Each slot must take more than 1 health off the goblin within three seconds; the
            // assert message names the slot that failed.
            float hp = goblin.healthPoints;
            Run("click AttackButtonSlot" + slot + "Left\nwait 3");
            Assert.True(goblin.healthPoints < hp - 1, "slot " + slot);
        }

        // The party has moved on: the spell starts where it stands.
        Run("set PlayerPrefab Transform position 12,0,12\nnew WoodWall BreakableWoodWall,BoxCollider,AudioSource 9 0 12 tag=BreakableWoodWall\n"
            + "set WoodWall BoxCollider size 0.5,6,6\nkey Q 0.1\nwait 40\nclick AttackButtonSlot8Left\nwait 4");
        // The wall's data records that it broke.
        Assert.True(Find("WoodWall").GetComponent<BreakableWoodWall>().breakableWoodWallData.isBreaked);
    }

    [Fact]
    public void HealBuffAndDebuffSkillsLandOnThePartyAndTheClosestEnemy()
    {
        NewGame();
        Enemy("Goblin", "GoblinWarrior", 0, 4, 100000);
        Run("set Goblin GoblinWarrior startAggressiveDistance 0\nwait 1");
        // Ids 8, 11, 16, 21, 20 and 19 fill slots 3 to 8 of the right hero. The left hero, at 20
        // health, receives the heal.
        Bar("right", 8, 11, 16, 21, 20, 19);
        Left.stat.healthPoints = 20;

        // The buff panel is dumped half a second after the three quick casts, while their buffs
        // are still running; the last two casts land on the goblin.
        string screen = Run("click AttackButtonSlot3Right\nwait 3\nclick AttackButtonSlot4Right\nclick AttackButtonSlot5Right\nclick AttackButtonSlot6Right\n"
            + "wait 0.5\nshow BuffPanel\nclick AttackButtonSlot7Right\nwait 1.5\nclick AttackButtonSlot8Right\nwait 1.5");
        Assert.True(Left.stat.healthPoints > 20);
        Assert.Contains("BuffPanel/Buff_HealOverTime_right/Time: ", screen);
        Assert.Contains("BuffPanel/Buff_UnholyMight_right/Time: ", screen);
        Assert.Contains("BuffPanel/Buff_DetectHidden_right/Time: ", screen);
        Assert.True(Right.IsHasted());
        BaseEnemy goblin = Find("Goblin").GetComponent<BaseEnemy>();
        // The nearest enemy ends up both silenced and blinded.
        Assert.True(goblin.IsSilenced());
        Assert.Contains(goblin.activeStatusEffects, e => e is Blind);
    }

    [Fact]
    public void DispelCleansesResurrectRaisesTheDeadAndHomewardTakesThePartyToTown()
    {
        NewGame();
        Enemy("Goblin", "GoblinWarrior", 0, 4, 100000);
        // Damage 1 keeps the heroes alive. Weak is cast again until the left hero has it.
        Run("set Goblin GoblinWarrior startAggressiveDistance 0\nset Goblin GoblinWarrior enemyData.baseDamage 1\n"
            + "set Goblin GoblinWarrior statusEffectsToCast Weak\nwait 1");
        // Ids 18, 14 and 15 fill slots 3 to 5.
        Bar("left", 18, 14, 15);
        for (int i = 0; i < 30 && !Left.IsWeaked(); i++)
            Run("call Goblin GoblinWarrior PerformSkill");

        Run("click AttackButtonSlot3Left\nwait 0.5");
        Assert.False(Left.IsWeaked());

        // 5000 damage, passed with true, kills the right hero.
        Run("call PlayerPrefab/RightPlayer RightPlayer Hurt 5000 true");
        Assert.True(Right.IsDead());
        // Six seconds let the raise complete. The hero comes back with a third of its maximum
        // health.
        Run("click AttackButtonSlot4Left\nwait 6");
        Assert.False(Right.IsDead());
        Assert.Equal(Right.stat.maxHealthPoints / 3, Right.stat.healthPoints, 1);

        // Seven seconds later level1 has loaded anew, so the goblin built at run time is gone.
        Run("click AttackButtonSlot5Left\nwait 7");
        Assert.Equal("level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Empty(Object.FindObjectsOfType<GoblinWarrior>());
    }

    [Fact]
    public void AbilityPanelLearnsAndUpgradesAFoundSkillThatIsThenDraggedOntoTheBar()
    {
        NewGame();
        // Two ability points; skill 3, once picked up, appears in the ability panel as element 5.
        Left.stat.unusedAbilityPoints = 2;
        Run("call GameManager GameManager SkillPickedUp 3\nclick ButtonSkills\nwait 0.5");
        const string element = "AbilityPanelAbilities/AbilityElement(Clone)_5";

        // Two upgrades learn the skill and raise it to level 2, spending both points. A third
        // upgrade is refused and the level stays at 2.
        string screen = Run("click " + element + "/UpgradeButton\nclick " + element + "/UpgradeButton\nshow AbilityPanel\nshow " + element);
        Assert.Contains(element + "/Name: BrutalStrike", screen);
        Assert.Contains("Skill Level: 2", screen);
        Assert.Contains("AbilityPanelPointsText: Ability points: 0", screen);
        Assert.Equal(2, Left.stat.learnedAbilities[3]);
        screen = Run("click " + element + "/UpgradeButton\nshow OverlayInfo");
        Assert.Contains("Not enough ability points", screen);
        Assert.Equal(2, Left.stat.learnedAbilities[3]);

        // After the two drags, slot 3 is empty and slot 4 holds skill 3, with its icon shown on
        // the ability slot and on the attack button.
        Run("drag " + element + "/Icon AttackButtonSlot3Left\ndrag " + element + "/Icon AbilitySlot4Left\nclick CloseAbilitiesPanelButton\nwait 1");
        Assert.Null(GameManager.instance.leftPlayerSkillSlots[3]);
        Assert.Equal(3, GameManager.instance.leftPlayerSkillSlots[4].id);
        Assert.True(Find("AbilitySlot4Left/Image").activeSelf);
        Assert.True(Find("AttackButtonSlot4Left/SkillImage").GetComponent<UnityEngine.UI.Image>().enabled);
    }

    [Fact]
    public void UnlearnedSkillCannotBeDraggedAndTooHighASkillCannotBeLearned()
    {
        NewGame();
        Left.stat.unusedAbilityPoints = 1;
        // Skill 3 is found but not learned; skill 7 appears as element 10.
        Run("call GameManager GameManager SkillPickedUp 3\ncall GameManager GameManager SkillPickedUp 7\nclick ButtonSkills\nwait 0.5");

        // Dragging a skill that has not been learned leaves slot 3 empty.
        Run("drag AbilityPanelAbilities/AbilityElement(Clone)_5/Icon AttackButtonSlot3Left");
        Assert.Null(GameManager.instance.leftPlayerSkillSlots[3]);

        // Fireball needs level 5.
        Run("click AbilityPanelAbilities/AbilityElement(Clone)_10/UpgradeButton\n"
            + "drag AbilityPanelAbilities/AbilityElement(Clone)_10/Icon AttackButtonSlot3Left");
        // The refused upgrade learns nothing and keeps the one point, and the drag after it fails
        // as well.
        Assert.False(Left.stat.learnedAbilities.ContainsKey(7));
        Assert.Equal(1, Left.stat.unusedAbilityPoints);
        Assert.Null(GameManager.instance.leftPlayerSkillSlots[3]);
    }

    [Fact]
    public void StatusEffectsActShowAnIconEndAndSurviveASaveAndLoad()
    {
        NewGame();
        Enemy("Goblin", "GoblinWarrior", 0, 4, 100000);
        // Bleeding at 2 % per tick lands on one hero, whose health must fall over five seconds.
        Run("set Goblin GoblinWarrior startAggressiveDistance 0\nset Goblin GoblinWarrior statusEffectsToCast Bleeding\n"
            + "set Goblin GoblinWarrior statusEffectBleedDamageAmountPercentage 2\nwait 1\ncall Goblin GoblinWarrior PerformSkill");
        // Which hero receives the effect varies, so the test follows whichever hero has it,
        // together with that side's icon container.
        bool left = Left.activeStatusEffects.Count > 0;
        BasePlayerManager hero = left ? Left : Right;
        Transform icons = left ? GuiManager.instance.leftPlayerStatusEffectsContainerTransform : GuiManager.instance.rightPlayerStatusEffectsContainerTransform;
        Assert.IsType<Bleeding>(Assert.Single(hero.activeStatusEffects));
        Assert.Equal(1, icons.childCount);
        float hp = hero.stat.healthPoints;
        Run("wait 5");
        Assert.True(hero.stat.healthPoints < hp);

        // Save, go to the main menu and Continue. The hero and container are looked up again after
        // the reload and must still show one Bleeding with its icon.
        Run("click ButtonMenu\nclick SaveGame\nwait 1\nscene mainMenu\nwait 1\ncall MainMenuManager MainMenuManager Continue\nwait 3");
        hero = left ? Left : Right;
        icons = left ? GuiManager.instance.leftPlayerStatusEffectsContainerTransform : GuiManager.instance.rightPlayerStatusEffectsContainerTransform;
        Assert.IsType<Bleeding>(Assert.Single(hero.activeStatusEffects));
        Assert.Equal(1, icons.childCount);
        // Fifteen more seconds end the effect and remove its icon.
        Run("wait 15");
        Assert.Empty(hero.activeStatusEffects);
        Assert.Equal(0, icons.childCount);

        // On an enemy: Blind from the skill bar shows in its info panel and wears off.
        Enemy("Goblin", "GoblinWarrior", 0, 4, 100000);
        Run("set Goblin GoblinWarrior startAggressiveDistance 0\nwait 1");
        Bar("right", 20);
        Run("click Goblin\nclick AttackButtonSlot3Right\nwait 1.5");
        BaseEnemy goblin = Find("Goblin").GetComponent<BaseEnemy>();
        Assert.IsType<Blind>(Assert.Single(goblin.activeStatusEffects));
        Assert.Equal(1, GuiManager.instance.enemyStatusEffectContainerTransform.childCount);
        Run("wait 30");
        Assert.Empty(goblin.activeStatusEffects);
        Assert.Equal(0, GuiManager.instance.enemyStatusEffectContainerTransform.childCount);
    }

    [Fact]
    public void BothHeroesDeadOpenGameOverAndRespawnAtTheBlacksmithCostsXpAndGold()
    {
        NewGame();
        // 150 xp and 1000 gold give the respawn something to take.
        Left.stat.xp = 150;
        GameManager.instance.inventoryManager.inventory.goldAmount = 1000;
        // One dead hero is not game over; the second death opens the game-over panel.
        Run("call PlayerPrefab/LeftPlayer LeftPlayer Hurt 5000 true\nwait 1");
        Assert.False(GameManager.instance.isGameOver);
        Run("call PlayerPrefab/RightPlayer RightPlayer Hurt 5000 true\nwait 2");
        Assert.True(GameManager.instance.isGameOver);
        Assert.True(Find("GameOverPanel").activeSelf);

        // Respawning at the blacksmith writes the loss line, takes xp from 150 to 120 and gold
        // from 1000 to 950, and restores both heroes.
        string screen = Run("click RespawnAtBlacksmith\nwait 2\nshow Chat");
        Assert.Contains("50 experience and 20 gold is lost.", screen);
        Assert.False(GameManager.instance.isGameOver);
        Assert.Equal(120, Left.stat.xp);
        Assert.Equal(950, GameManager.instance.inventoryManager.inventory.goldAmount);
        Assert.Equal(Left.stat.maxHealthPoints, Left.stat.healthPoints);
        Assert.False(Right.IsDead());
    }

    [Fact]
    public void DeathInTheChallengeLevelRespawnsThereAndTheLeverResetsIt()
    {
        NewGame();
        // onload adds the reset lever when level_challenge loads; the teleport then takes the
        // party there.
        Run("onload level_challenge new Lever ChallengeResetLever,BoxCollider 0 2 9\n"
            + "call GameManager GameManager TeleportToLevel level_challenge false\nwait 2");
        Run("call PlayerPrefab/LeftPlayer LeftPlayer Hurt 5000 true\ncall PlayerPrefab/RightPlayer RightPlayer Hurt 5000 true\nwait 2");
        // With both heroes dead in the challenge level, its own game-over panel opens.
        Assert.True(GuiManager.instance.gameOverPanelAtChallengeLevel.activeSelf);

        // The respawn keeps the party in level_challenge with full health.
        Run("call Canvas GuiManager RespawnAfterChallengeLevelDead\nwait 2");
        Assert.False(GameManager.instance.isGameOver);
        Assert.False(GuiManager.instance.gameOverPanelAtChallengeLevel.activeSelf);
        Assert.Equal(Left.stat.maxHealthPoints, Left.stat.healthPoints);
        Assert.Equal("level_challenge", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // One step forward and then the lever: the party goes back to z 0.
        Run("click Forward\nwait 1\nclick Lever\nwait 2");
        Assert.Equal(0f, Find("PlayerPrefab").transform.position.z, 1);
    }
}
