/*
 * Checks grid movement, the heroes' HUD and enemy behaviour, either in a bare level1 or in a new
 * game. Walls, doors, pads, traps and enemies are built at run time with the new command, and
 * their fields are written with set. Party, Facing, Left and Right read live state each time they
 * are used, so they stay valid after scene loads. A grid step is 6 units. Enemy builds each enemy
 * the way a level holds it, so its sight, pathing and collider counts behave as in play. Most
 * tests run a script of clicks, keys, swipes and waits, then compare positions, facings, stats or
 * the screen dump.
 */
using UnityEngine;
using Xunit;

// Moving on the grid, the heroes' HUD and the enemies (issue 4, W1-W5, W8, W9).
public class MovementAndEnemyTests : GameTest
{
    static Vector3 Party => Find("PlayerPrefab").transform.position;

    /// <summary>
    /// Facing is GridMovement's index. Traced through the tests: 0 is +Z at the start, 3 moves
    /// along +X, and 1 has a yaw of 270 degrees (−X).
    /// </summary>
    static int Facing => Find("PlayerPrefab").GetComponent<GridMovement>().GetFacing();

    static BasePlayerManager Left => GameManager.instance.leftPlayerManager;

    static BasePlayerManager Right => GameManager.instance.rightPlayerManager;

    // A level with nothing in it but the party at the origin, facing +Z.
    void Level()
    {
        // Half a second lets the scene load and the party settle before the test builds anything.
        Run("scene level1\nwait 0.5");
    }

    // An enemy as a level scene holds it: its class, agent, animator and body on the monster layer, and its data.
    void Enemy(string name, string type, float x, float z, float hp, float damage = 10)
    {
        // The enemy is placed at (x, 0, z) on layer 10 with the enemy tag. baseHp and baseDamage
        // are written into enemyData, and one frame passes before the caller continues.
        Run("new " + name + " " + type + ",NavMeshAgent,Animator,CapsuleCollider " + x + " 0 " + z + " tag=enemy layer=10\n"
            + "set " + name + " " + type + " enemyData.baseHp " + hp + "\n"
            + "set " + name + " " + type + " enemyData.baseDamage " + damage + "\nframes 1");
    }

    [Fact]
    public void ButtonsKeysAndSwipesStepStrafeAndTurnTheParty()
    {
        Level();
        // One forward step from the origin, facing +Z, lands at (0, 0, 6).
        Run("click Forward\nwait 1");
        Assert.Equal(new Vector3(0, 0, 6), Party);
        // S steps back to the origin, then Right strafes to (6, 0, 0); A below strafes back to
        // zero.
        Run("key S 0.1\nwait 1\nclick Right\nwait 1");
        Assert.Equal(new Vector3(6, 0, 0), Party);
        Run("key A 0.1\nwait 1");
        Assert.Equal(Vector3.zero, Party);

        // E changes the facing from 0 to 3; a forward step then moves along +X to (6, 0, 0).
        Run("key E 0.1\nwait 1");
        Assert.Equal(3, Facing);
        Run("click Forward\nwait 1");
        Assert.Equal(new Vector3(6, 0, 0), Party);
        // Two turns from facing 3 pass through 0 and end at 1, whose yaw is 270 degrees.
        Run("click TurnLeft\nwait 1\nkey Q 0.1\nwait 1");
        Assert.Equal(1, Facing);
        Assert.Equal(270f, Find("PlayerPrefab").transform.eulerAngles.y, 1);
        // A swipe to the left turns right, unless the swipe is inverted in the settings.
        Run("swipe left\nwait 1");
        // Traced: a left swipe takes the facing from 1 to 2, and a right swipe takes it back to 1.
        Assert.Equal(2, Facing);
        Run("swipe right\nwait 1");
        Assert.Equal(1, Facing);
        // With the inverted setting on, the same left swipe takes the facing from 1 to 0.
        Run("select DropdownSwipeInverted 1\nswipe left\nwait 1");
        Assert.Equal(0, Facing);

        // LookDown tilts the camera to 30 degrees about x; an upward swipe brings it to 4.
        Run("click LookDown\nwait 1");
        Assert.Equal(30f, Find("PlayerPrefab/Main Camera").transform.localEulerAngles.x, 1);
        Run("swipe up\nwait 1");
        Assert.Equal(4f, Find("PlayerPrefab/Main Camera").transform.localEulerAngles.x, 1);
    }

    [Fact]
    public void WallClosedDoorAndEnemyOnTheNextTileStopTheStep()
    {
        Level();
        // The wall 3 units ahead and the door 3 units to the right sit halfway to the next tiles,
        // sized to cover a 6-unit tile face. The goblin stands on the tile behind.
        Run("new Wall BoxCollider 0 0 3 tag=wall\nset Wall BoxCollider size 6,6,0.5\n"
            + "new Door BoxCollider 3 0 0 tag=door\nset Door BoxCollider size 0.5,6,6");
        Enemy("Goblin", "GoblinWarrior", 0, -6, 100);
        Run("wait 1");
        // After a second the goblin is counted in the party's back collider.
        Assert.Equal(1, Find("PlayerPrefab").GetComponent<GridMovement>().enemiesInBackCollider);

        // Forward, the right strafe and the backward step are all blocked, so the party stays at
        // the origin. The left side is the only open one, and the strafe there lands at (−6, 0,
        // 0).
        Run("click Forward\nwait 1\nclick Right\nwait 1\nkey S 0.1\nwait 1");
        Assert.Equal(Vector3.zero, Party);
        Run("click Left\nwait 1");
        Assert.Equal(new Vector3(-6, 0, 0), Party);
    }

    [Fact]
    public void DeadEnemyNoLongerBlocksTheStep()
    {
        Level();
        Enemy("Goblin", "GoblinWarrior", 0, 6, 50);
        // 100 damage on a 50-health goblin kills it. Half a second later the tile ahead is free
        // and the step goes through.
        Run("wait 1\ncall Goblin GoblinWarrior Hurt 100 null\nwait 0.5\nclick Forward\nwait 1");
        Assert.Equal(new Vector3(0, 0, 6), Party);
    }

    [Fact]
    public void AfterAStepHiddenDoorIsHintedTeleportPadMovesAndRotateTrapTurnsTheParty()
    {
        NewGame();
        // The secret door is beside the first tile ahead and the teleport pad two tiles ahead. The
        // destination is at (30, 0, 30), turned 90 degrees, and the rotate trap sits one tile
        // further along +X from it.
        Run("new Secret BoxCollider,SecretDoor,AudioSource 2 0 6\n"
            + "new Pad BoxCollider,LocalTeleport 0 0 12 tag=localTeleport\nnew Destination AudioSource 30 0 30\n"
            + "set Destination Transform eulerAngles 0,90,0\nset Pad LocalTeleport destination Destination\n"
            + "new Trap BoxCollider,RotateTrap 36 0 30 tag=rotateTrap");
        // Without Detect Hidden, stepping next to the secret door gives no hint.
        Assert.DoesNotContain("You feel something...", Run("click Forward\nwait 1\nshow FloatingText"));

        // The left hero casts Detect Hidden: the next step near the secret door gives the hint.
        Run("key S 0.1\nwait 1\ncall GameManager GameManager ReplaceSkillAtSlot 16 3 left\nclick AttackButtonSlot3Left");
        Assert.Contains("FloatingTextManagerTextGo: You feel something...", Run("click Forward\nwait 1\nshow FloatingText"));

        // The second tile ahead is the pad. The party lands on the destination and takes its
        // 90-degree yaw, which is facing 3.
        Run("click Forward\nwait 1");
        Assert.Equal(new Vector3(30, 0, 30), Party);
        Assert.Equal(3, Facing);
        // Facing 3 steps along +X onto the trap at (36, 0, 30). The trap turns the party to facing
        // 1, at yaw 270.
        Assert.Contains("Something strange happened...", Run("click Forward\nwait 1\nshow FloatingText"));
        Assert.Equal(new Vector3(36, 0, 30), Party);
        Assert.Equal(1, Facing);
        Assert.Equal(270f, Find("PlayerPrefab").transform.eulerAngles.y, 1);
    }

    [Fact]
    public void HeroHudShowsBarsRegeneratesManaShowsDamageAndDeath()
    {
        Level();
        // At full health neither the death overlay nor the blood overlay is shown.
        Assert.False(Find("Hero1Dead").GetComponent<UnityEngine.UI.Image>().enabled);
        Assert.False(Find("Hero2Blood").GetComponent<UnityEngine.UI.Image>().enabled);
        // Spending 30 of 100 mana shows 70/100 and a 0.7 fill. Five seconds of regeneration then
        // add between 1 and 10.
        Run("call LeftPlayer LeftPlayer UseMana 30");
        Assert.Contains("Hero1ManaText: 70/100", Run("show Hero1"));
        Assert.Equal(0.7f, Find("Hero1ManaBar").GetComponent<UnityEngine.UI.Image>().fillAmount, 2);
        Run("wait 5");
        Assert.InRange(Left.stat.manaPoints, 71f, 80f);

        // 30 damage shows 70/100, the amount with one decimal and the blood overlay. A second
        // later the overlay and the damage text are both gone.
        string screen = Run("call LeftPlayer LeftPlayer Hurt 30\nshow Hero1");
        Assert.Contains("Hero1HpText: 70/100", screen);
        Assert.Contains("Hero1DamageAmountText: 30.0", screen);
        Assert.True(Find("Hero1Blood").GetComponent<UnityEngine.UI.Image>().enabled);
        Run("wait 1");
        Assert.False(Find("Hero1Blood").GetComponent<UnityEngine.UI.Image>().enabled);
        Assert.DoesNotContain("Hero1DamageAmountText", Run("show Hero1"));

        // 500 damage stops health at 0/100 and shows the death overlay. One dead hero on its own
        // is not game over.
        Assert.Contains("Hero1HpText: 0/100", Run("call LeftPlayer LeftPlayer Hurt 500\nshow Hero1"));
        Assert.True(Find("Hero1Dead").GetComponent<UnityEngine.UI.Image>().enabled);
        Assert.True(Left.IsDead());
        Assert.False(GameManager.instance.isGameOver);
        // A dead hero takes no more damage and no mana comes back to it.
        float mana = Left.stat.manaPoints;
        // The dump must contain False for the call on the dead hero, and over three seconds its
        // mana stays where it was.
        Assert.Contains("False", Run("call LeftPlayer LeftPlayer Hurt 10\nwait 3"));
        Assert.Equal(mana, Left.stat.manaPoints);
    }

    [Fact]
    public void ResurrectedHeroRegeneratesManaAtItsOwnPace()
    {
        Level();
        // The baseline is the mana regained in ten seconds after spending 60.
        Run("call LeftPlayer LeftPlayer UseMana 60");
        float before = Left.stat.manaPoints;
        Run("wait 10");
        float gain = Left.stat.manaPoints - before;
        Assert.True(gain > 0);

        // After two seconds dead and a resurrect, the hero must regain within one point of the
        // baseline in the next ten seconds, so regeneration neither stalls nor speeds up.
        Run("call LeftPlayer LeftPlayer Hurt 500\nwait 2\ncall LeftPlayer LeftPlayer Resurrect");
        before = Left.stat.manaPoints;
        Run("wait 10");
        Assert.InRange(Left.stat.manaPoints - before, gain - 1f, gain + 1f);

        // Raised at once, within the same regeneration tick.
        Run("call LeftPlayer LeftPlayer Hurt 500\ncall LeftPlayer LeftPlayer Resurrect");
        before = Left.stat.manaPoints;
        Run("wait 10");
        Assert.InRange(Left.stat.manaPoints - before, gain - 1f, gain + 1f);
    }

    [Fact]
    public void EnemySeesThePartyClosesInAndItsAttacksHurtTheHeroes()
    {
        Level();
        // The goblin starts 15 units ahead. Within five seconds it comes to the tile next to the
        // party (z between 2 and 4) and idles there.
        Enemy("Goblin", "GoblinWarrior", 0, 15, 100, 10);
        Run("wait 5");
        Assert.InRange(Find("Goblin").transform.position.z, 2f, 4f);
        Assert.True(Find("Goblin").GetComponent<Animator>().GetBool("Idle"));

        // Ten attacks at base damage 10 against 200 combined health. The range requires that some
        // damage landed and that no more than 140 did.
        for (int i = 0; i < 10; i++)
            Run("call Goblin GoblinWarrior PerformAttack");
        Assert.InRange(Left.stat.healthPoints + Right.stat.healthPoints, 60f, 195f);

        // Its skill lays a status effect on a hero.
        Run("set Goblin GoblinWarrior statusEffectsToCast Weak\ncall Goblin GoblinWarrior PerformSkill");
        // Either hero can receive Weak, so both are accepted.
        Assert.True(Left.IsWeaked() || Right.IsWeaked());
    }

    [Fact]
    public void MageShootsAProjectileThatHurtsBothHeroes()
    {
        Level();
        // The projectile is a trigger child of the mage, one unit in front of it.
        Run("new Mage SkeletonFireMage,NavMeshAgent,Animator,CapsuleCollider 0 0 20 tag=enemy layer=10\n"
            + "new Projectile EnemyProjectile,SphereCollider,AudioSource 0 0 19 parent=Mage\n"
            + "set Mage SkeletonFireMage enemyData.baseHp 100\nset Mage SkeletonFireMage enemyData.baseDamage 10\n"
            + "set Mage/Projectile SphereCollider isTrigger True\nwait 3");
        // It keeps its distance to cast.
        Assert.InRange(Find("Mage").transform.position.z, 14f, 16f);
        // The ranged attack hurts both heroes equally, by 5 to 15 each. The HUD shows the right
        // hero's health rounded to a whole number.
        string screen = Run("call Mage SkeletonFireMage PerformRangedAttack\nwait 2\nshow Hero");
        Assert.InRange(Left.stat.healthPoints, 85f, 95f);
        Assert.Equal(Left.stat.healthPoints, Right.stat.healthPoints);
        Assert.Contains("Hero2HpText: " + Right.stat.healthPoints.ToString("0") + "/100", screen);
    }

    [Fact]
    public void EnemyBehindAWallDoesNotNoticeTheParty()
    {
        Level();
        // A wall 6 units ahead stands between the party and the goblin, so the goblin stays
        // exactly at z 12.
        Run("new Wall BoxCollider 0 0 6 tag=wall\nset Wall BoxCollider size 6,6,0.5");
        Enemy("Goblin", "GoblinWarrior", 0, 12, 100);
        Run("wait 2");
        Assert.Equal(12f, Find("Goblin").transform.position.z);
    }

    [Fact]
    public void TappingAnEnemyShowsItsNameHealthAndResistances()
    {
        Level();
        Enemy("Goblin", "GoblinWarrior", 0, 30, 100);
        // Clicking an enemy fills the info panel with its display name and its resist and weakness
        // lines.
        string screen = Run("click Goblin\nshow EnemyInfoPanel");
        Assert.Contains("EnemyInfoPanel/EnemyName: Goblin Warrior", screen);
        Assert.Contains("EnemyInfoPanel/AdditionalInfo: Resist: Water:50% Earth:50%\nWeak: None", screen);
        GoblinWarrior goblin = Find("Goblin").GetComponent<GoblinWarrior>();
        // With health set to a quarter, a second click refreshes the bar to a 0.25 fill.
        goblin.healthPoints = goblin.maxHealthPoints / 4;
        Run("click Goblin");
        Assert.Equal(0.25f, Find("EnemyInfoPanel/EnemyHpBarBg/EnemyHpBar").GetComponent<UnityEngine.UI.Image>().fillAmount, 2);
    }

    [Fact]
    public void BossChangesAtThreeQuartersHalfAndQuarterHealthAndTakesItsAddsAlongWhenItDies()
    {
        Level();
        // baseHp 0 is passed because the golem works out its own health. The two adds stand 10
        // units to either side of it.
        Enemy("Boss", "GolemBoss", 0, 40, 0);
        Enemy("Add75", "GoblinWarrior", 10, 40, 100);
        Enemy("Add25", "GoblinWarrior", -10, 40, 100);
        // The adds wait unseen until the boss calls them.
        GameObject add75 = Find("Add75"), add25 = Find("Add25");
        // The boss holds the adds by name for its 75 % and 25 % events, and both adds start
        // deactivated.
        Run("set Boss GolemBoss isBoss True\nset Boss GolemBoss activateEnemiesOnHealth75 Add75\n"
            + "set Boss GolemBoss activateEnemiesOnHealth25 Add25\ncall Add75 GameObject SetActive False\ncall Add25 GameObject SetActive False");
        GolemBoss boss = Find("Boss").GetComponent<GolemBoss>();
        // With no weapon owned the golem's health is 50 x 100 (+-20 %), its damage a twentieth of the left hero's health.
        Assert.InRange(boss.maxHealthPoints, 4000f, 6000f);
        // The starting damage is kept for comparison with the half-health change.
        float damage = boss.localEnemyData.baseDamage;
        Assert.Equal(Left.stat.maxHealthPoints / 20f, damage);

        // 30 % damage leaves about 70 %, below 75 % but above half. Only the first event fires,
        // and only its add appears, on the ground at y 0.
        Run("call Boss GolemBoss Hurt " + (int)(boss.maxHealthPoints * 0.3f) + " null\nwait 2");
        Assert.True(boss.is75HealthEventTriggered);
        Assert.False(boss.isHalfHealthEventTriggered);
        Assert.True(add75.activeSelf);
        Assert.Equal(0f, add75.transform.position.y, 1);
        Assert.False(add25.activeSelf);

        // Another 25 % leaves about 45 %, past half. The boss's damage becomes 0.6 of the starting
        // value and its scale 1.7.
        Run("call Boss GolemBoss Hurt " + (int)(boss.maxHealthPoints * 0.25f) + " null\nwait 2.5");
        Assert.Equal(damage * 0.6f, boss.localEnemyData.baseDamage, 2);
        Assert.Equal(1.7f, Find("Boss").transform.localScale.x, 2);

        // A third 25 % hit leaves about 20 % and fires the quarter event with its add.
        Run("call Boss GolemBoss Hurt " + (int)(boss.maxHealthPoints * 0.25f) + " null\nwait 2");
        Assert.True(boss.is25HealthEventTriggered);
        Assert.True(add25.activeSelf);
        // A hit of full health kills the boss, and both adds die with it.
        string chat = Run("call Boss GolemBoss Hurt " + (int)boss.maxHealthPoints + " null\nshow ChatWindowText");
        Assert.Contains("Obsidian Golem is dead", chat);
        Assert.True(add75.GetComponent<BaseEnemy>().isDead);
        Assert.True(add25.GetComponent<BaseEnemy>().isDead);
    }

    [Fact]
    public void SpiderBossCallsItsAddsAtHalfHealth()
    {
        Level();
        // 1000 health less 600 leaves 400, which is under half, so the boss calls its one add.
        Enemy("Boss", "SpiderBoss", 0, 40, 1000);
        Enemy("Add50", "Spider", 10, 40, 100);
        GameObject add50 = Find("Add50");
        Run("set Boss SpiderBoss isBoss True\nset Boss SpiderBoss activateEnemiesOnHealth50 Add50\ncall Add50 GameObject SetActive False");
        Run("call Boss SpiderBoss Hurt 600 null\nwait 2.5");
        Assert.True(Find("Boss").GetComponent<SpiderBoss>().isHalfHealthEventTriggered);
        Assert.True(add50.activeSelf);
    }

    [Fact]
    public void GolemBossHealthFollowsTheRightHerosWeaponToo()
    {
        NewGame();
        // The right hero, at level 2, takes up a blade stronger than both starter weapons (damage up to 8).
        Run(@"new Loot ItemOnFloor,BoxCollider 0 0 1
            set Loot ItemOnFloor itemIds 20001
            click Loot
            set RightPlayer RightPlayer stat.level 2
            click ButtonInventory
            wait 1
            drag InventorySlots/InventoryElement(Clone)#2/Image RightSheet/WeaponSlot
            click CloseInventoryButton
            wait 1");
        // The picked-up item 20001 is now the right hero's weapon.
        Assert.Equal(20001, GameManager.instance.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.RIGHT).id);
        Enemy("Boss", "GolemBoss", 0, 40, 0);
        // The range is 400 ± 20 %, far from the no-weapon range, so the right hero's weapon
        // changes the golem's health.
        Assert.InRange(Find("Boss").GetComponent<GolemBoss>().maxHealthPoints, 320f, 480f);
    }

    [Fact]
    public void BossCannotDieBeforeItsHalfHealthChange()
    {
        Level();
        Enemy("Boss", "GolemBoss", 0, 40, 0);
        // One huge hit before the half-health change leaves the boss at exactly 1 health. The hit
        // fires the change and the boss stays alive.
        Run("set Boss GolemBoss isBoss True\ncall Boss GolemBoss Hurt 100000 null");
        GolemBoss boss = Find("Boss").GetComponent<GolemBoss>();
        Assert.False(boss.isDead);
        Assert.Equal(1f, boss.healthPoints);
        Assert.True(boss.isHalfHealthEventTriggered);
    }

    [Fact]
    public void TrainingDummyTakesHitsShowsThemAndNeverDies()
    {
        NewGame();
        // The dummy has only a collider, with no agent or animator; two frames pass before the
        // test reads it.
        Run("new Dummy TrainingDummy,CapsuleCollider 0 0 4 tag=enemy layer=10\nset Dummy TrainingDummy enemyData.baseHp 100\nframes 2");
        TrainingDummy dummy = Find("Dummy").GetComponent<TrainingDummy>();
        float health = dummy.healthPoints;
        string screen = "";
        // Four basic attacks, 2.5 seconds apart. Their screen dumps are joined so the test can
        // search them for the hit line and the info panel.
        for (int i = 0; i < 4; i++)
            screen += Run("click AttackButtonSlot2Left\nwait 2.5\nshow");
        Assert.Contains("Training Dummy took", screen);
        Assert.Contains("EnemyInfoPanel/EnemyName: Training Dummy", screen);
        // After all four hits the dummy's health is the same as before.
        Assert.Equal(health, dummy.healthPoints);
        Assert.False(dummy.isDead);
        // The dummy never attacks and is not counted as an enemy on the next tile.
        Assert.Equal(Left.stat.maxHealthPoints, Left.stat.healthPoints);
        Assert.Equal(0, Find("PlayerPrefab").GetComponent<GridMovement>().enemiesInFrontCollider);
    }
}
