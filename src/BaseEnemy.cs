/*
 * Drives one enemy in a Unity scene: it rolls health, damage and XP from its EnemyData, wanders
 * between patrol points, turns aggressive when it can see the player, chases with a NavMeshAgent,
 * attacks on a randomized timer and applies or receives status effects. Awake clones the data and
 * calls the subclass SetUp before Start reads the player level and scales drop chances. After
 * that, Update runs each frame: it ticks status effects, updates the attack-range registration,
 * switches between peaceful and aggressive, and starts the Attack coroutine. Hurt applies
 * resistances and boss thresholds and calls Die. Die stops the animations, notifies listeners,
 * rolls drops and disables the agent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using I2.Loc;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Analytics;
using UnityEngine.Serialization;
using Weighted_Randomizer;
using Random = UnityEngine.Random;
using Crashlytics = Firebase.Crashlytics.Crashlytics;


/// <summary>
/// Base for every enemy type; subclasses must implement SetUp, which runs inside Awake and is where
/// attackType and resistances are expected to be set.
/// </summary>
public abstract class BaseEnemy : MonoBehaviour
{
    public enum AttackType
    {
        MELEE,
        MAGIC,
        RANGED,
        TRAINING_DUMMY
    }

    public enum RaceType
    {
        SKELTON,
        SPIDER,
        OGRE,
        GOBLIN,
        TROLL,
        GOLEM,
        ZOMBIE
    }

    /// <summary>
    /// Shared template data; Awake works on a clone of it so per-enemy changes stay on this
    /// instance.
    /// </summary>
    public EnemyData enemyData;
    /// <summary>
    /// Per-instance data that every roll (health, XP, damage, drop level, attack rate, status
    /// resistances) reads; it is replaced by SetForDailyDungeon and SetupAfterSpawn.
    /// </summary>
    public EnemyData localEnemyData;

    /// <summary>
    /// Inactive enemies that Die brings in through ActivateEnemies and Spawn.
    /// </summary>
    public List<GameObject> activateEnemiesOnDie = new List<GameObject>();

    public Transform[] patrolPoints;
    /// <summary>
    /// Index of the next patrol point to head for; GotoNextPoint wraps it with a modulo.
    /// </summary>
    int destPatrolPoint;
    protected bool isRangedAgentSearchingForPlayer;

    protected NavMeshAgent navMeshAgent;
    /// <summary>
    /// Stopping distance used while chasing as MELEE; SetToAggressive and SetStoppingDistanceToMax
    /// apply it.
    /// </summary>
    public float agentStoppingDistance = 3f;
    /// <summary>
    /// Stopping distance used while chasing as MAGIC, so casters hold back from the player.
    /// </summary>
    public float agentStoppingDistanceForRangedAttack = 10f;
    protected float originalAgentStoppingDistanceForRangedAttack = 10f;

    public Transform target;
    /// <summary>
    /// Child named "TargetForAgent" under the player object; it, rather than the player root, is
    /// the nav destination and the point the enemy turns to face.
    /// </summary>
    private Transform targetForAgent;

    private Animator animator;

    /// <summary>
    /// Aggro starts inside this distance and ends beyond endAggressiveDistance; the gap between the
    /// two keeps the enemy from flipping state at one boundary.
    /// </summary>
    public float startAggressiveDistance = 15f;
    public float endAggressiveDistance = 25f;

    /// <summary>
    /// Within this distance Update registers the enemy with the GameManager's attack-range list,
    /// and removes it outside.
    /// </summary>
    protected float attackableFromDistance = 5f;

    protected bool isAggressive;
    protected bool isFacingPlayer;
    /// <summary>
    /// True from the start of the Attack coroutine until its randomized wait ends; Update uses it
    /// so only one attack runs at a time.
    /// </summary>
    protected bool isAttacking;

    /// <summary>
    /// Found as a child named "Projectile" in Awake, and only for MAGIC enemies.
    /// </summary>
    protected GameObject projectileGO;
    protected EnemyProjectile enemyProjectile;

    /// <summary>
    /// Defaults to MELEE (the enum's first value) unless SetUp changes it.
    /// </summary>
    protected AttackType attackType;
    public RaceType raceType;

    protected bool isPatroling;
    protected GameManager gameManager;
    protected ItemManager itemManager;

    public bool isDead;

    /// <summary>
    /// Weighted picker for the extra drop; DieGenerateDrop fills it from additionalDrops and the
    /// race table just before it draws.
    /// </summary>
    protected IWeightedRandomizer<int> additionalDropsRandomizer = new DynamicWeightedRandomizer<int>();
    /// <summary>
    /// Item id mapped to a relative weight for the extra drop roll; DieGenerateDrop skips the extra
    /// roll while this is empty.
    /// </summary>
    protected Dictionary<int, int> additionalDrops = new Dictionary<int, int>();

    protected float resistancePhysical;
    protected float resistanceFire;
    protected float resistanceWater;
    protected float resistanceEarth;
    protected float resistanceAir;
    protected float resistanceChaos;

    /// <summary>
    /// Percent chances in the 0 to 100 range for the extra and main drop rolls; Start scales them
    /// down when the player outlevels a non-boss enemy.
    /// </summary>
    public int additionalDropsPercentage = 65;
    public int dropPercentage = 60;
    public string fancyName = string.Empty;
    public float healthPoints = 100;
    public float maxHealthPoints = 100;

    protected CapsuleCollider enemyCollider;

    private bool dissolve;
    private float dissolveSpeed = 0.4f;

    private float sliceAmount = 0;

    public AudioClip[] attackClips;
    public AudioClip[] skillClips;
    public AudioClip[] hurtClips;
    public AudioClip[] dieClips;
    public AudioClip[] bossScaleUpClips;

    // is this boss
    public bool isBoss = false;
    // trigger at half boss HP
    public bool isHalfHealthEventTriggered = false;
    /// <summary>
    /// Set once their thresholds are crossed, so each boss event fires at most once per enemy.
    /// </summary>
    public bool is75HealthEventTriggered = false;
    public bool is25HealthEventTriggered = false;

    /// <summary>
    /// Static, so each subscriber hears about every enemy's death and receives the instance that
    /// died.
    /// </summary>
    public static event Action<BaseEnemy> enemyDeadEvent;

    /// <summary>
    /// When set, the main drop is generated at forcedDropRarity instead of a rolled rarity.
    /// </summary>
    public bool forceDropRarity = false;
    public Item.Rarity forcedDropRarity;
    public bool disableDrop = false;
    private Coroutine attackCoroutine;

    // dynamic status effect attack
    public float statusEffectChance = 0f;
    /// <summary>
    /// Effect names PerformSkill can cast; the names it handles are Bleeding, Blind, Weak, Curse,
    /// Poisoned and Silence.
    /// </summary>
    public List<string> statusEffectsToCast = new List<string>();
    public float statusEffectBleedDamageAmountPercentage = 2f;
    public float statusEffectPoisionDamageAmountPercentage = 1f;
    public float lastStatusEffectUpdate = 0f;

    // active status effects
    public List<BaseStatusEffect> activeStatusEffects = new List<BaseStatusEffect>();

    public abstract void SetUp();

    /// <summary>
    /// Order matters here: localEnemyData must exist before SetMaxHealth, and SetUp must run before
    /// the MAGIC check because only SetUp can change attackType from its MELEE default. If
    /// enemyData is null, SetMaxHealth returns early and the 100 default health stays.
    /// </summary>
    public void Awake()
    {
        if (enemyData != null)
        {
            // Clones the data object so later changes to the local copy do not reach enemyData or
            // other enemies using it.
            localEnemyData = Instantiate(enemyData);
        }

        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        // left player is the default player
        target = GameObject.Find("PlayerPrefab").gameObject.transform;
        // The nav target is a named child of the player object, so the chase path ends at that
        // child's position.
        targetForAgent = target.Find("TargetForAgent");

        enemyCollider = GetComponent<CapsuleCollider>();

        // placeholder for addition text like Witch, Hag, Mammoth
        fancyName = transform.name;
        SetMaxHealth();
        SetUp();


        if (attackType == AttackType.MAGIC)
        {
            projectileGO = transform.Find("Projectile").gameObject;

            enemyProjectile = projectileGO.GetComponent<EnemyProjectile>();
            // Gives the projectile a back reference to this enemy.
            enemyProjectile.enemy = this;
        }
    }

    /// <summary>
    /// Swaps in the running daily dungeon's data and rerolls health from it; ActivateEnemies calls
    /// this before spawning an enemy while a dungeon is running.
    /// </summary>
    public void SetForDailyDungeon()
    {
        localEnemyData = GameManager.instance.dailyDungeonManager.GetStartedDungeonEnemyData();

        // add spider bleed
        if (raceType == RaceType.SPIDER)
        {
            // Spiders get a 60 percent Skill chance and a Bleeding entry, so their melee attacks
            // can inflict Bleeding.
            statusEffectChance = 60;
            statusEffectBleedDamageAmountPercentage = 2f;
            statusEffectsToCast.Add("Bleeding");
        }

        // this runs after assigned to localEnemyData
        SetMaxHealth();

        // A wide leash so dungeon enemies keep chasing far longer than the 25 default.
        endAggressiveDistance = 60f;
    }

    /// <summary>
    /// Used when an enemy is created at runtime with given data; health is rolled from that data
    /// straight away.
    /// </summary>
    public void SetupAfterSpawn(EnemyData _enemyData)
    {
        localEnemyData = _enemyData;

        SetMaxHealth();
    }

    /// <summary>
    /// Builds the race-specific extra drop table, item id to weight. Each of the seven races falls
    /// into exactly one of the three groups below, so every key is added only once. The three
    /// groups use the same ids with different weights. A higher weight makes an id more likely
    /// relative to the others in the merged picker, for example weight 6 versus 1.
    /// </summary>
    protected Dictionary<int, int> GetCommonAdditionalDrops()
    {
        Dictionary<int, int> common = new Dictionary<int, int>();

        if (raceType == RaceType.SKELTON ||raceType == RaceType.OGRE || raceType == RaceType.ZOMBIE)
        {
            common.Add(30001, 5);
            common.Add(30002, 4);
            common.Add(30003, 2);
            common.Add(30005, 2);
            common.Add(30006, 2);
            common.Add(30007, 2);
            common.Add(30008, 3);
            common.Add(30009, 4);
            common.Add(30011, 4);
            common.Add(30010, 1);
            common.Add(30015, 3);
            common.Add(30016, 2);
            common.Add(30017, 3);
            common.Add(30018, 3);
            common.Add(30019, 4);
            common.Add(30021, 3);
            common.Add(30022, 3);
            common.Add(30023, 2);
            common.Add(30024, 2);
            common.Add(30026, 2);
            common.Add(30027, 2);
            common.Add(30028, 2);
            common.Add(30012, 1);
            common.Add(30013, 1);
            common.Add(30014, 1);
            common.Add(30030, 2);
            common.Add(60000, 5);
            common.Add(60001, 3);
            common.Add(60002, 2);
            common.Add(60005, 3);
            common.Add(60006, 2);
            common.Add(60007, 1);
            common.Add(60010, 3);
            common.Add(60011, 2);
            common.Add(60012, 1);
        }

        if (raceType == RaceType.TROLL || raceType == RaceType.SPIDER)
        {
            common.Add(30001, 2);
            common.Add(30002, 1);
            common.Add(30003, 4);
            common.Add(30005, 4);
            common.Add(30006, 1);
            common.Add(30007, 1);
            common.Add(30008, 3);
            common.Add(30009, 4);
            common.Add(30011, 5);
            common.Add(30010, 4);
            common.Add(30015, 1);
            common.Add(30016, 1);
            common.Add(30017, 2);
            common.Add(30018, 5);
            common.Add(30019, 2);
            common.Add(30021, 5);
            common.Add(30022, 6);
            common.Add(30023, 1);
            common.Add(30024, 4);
            common.Add(30026, 1);
            common.Add(30027, 4);
            common.Add(30028, 1);
            common.Add(30012, 2);
            common.Add(30013, 1);
            common.Add(30014, 1);
            common.Add(30030, 5);
            common.Add(60000, 3);
            common.Add(60001, 2);
            common.Add(60002, 1);
            common.Add(60005, 5);
            common.Add(60006, 5);
            common.Add(60007, 4);
            common.Add(60010, 3);
            common.Add(60011, 2);
            common.Add(60012, 1);
        }

        if (raceType == RaceType.GOBLIN || raceType == RaceType.GOLEM)
        {
            common.Add(30001, 1);
            common.Add(30002, 6);
            common.Add(30003, 1);
            common.Add(30005, 1);
            common.Add(30006, 1);
            common.Add(30007, 3);
            common.Add(30008, 1);
            common.Add(30009, 6);
            common.Add(30011, 4);
            common.Add(30010, 2);
            common.Add(30015, 4);
            common.Add(30016, 3);
            common.Add(30017, 1);
            common.Add(30018, 5);
            common.Add(30019, 1);
            common.Add(30021, 3);
            common.Add(30022, 3);
            common.Add(30023, 2);
            common.Add(30024, 2);
            common.Add(30026, 1);
            common.Add(30027, 5);
            common.Add(30028, 1);
            common.Add(30012, 1);
            common.Add(30013, 3);
            common.Add(30014, 1);
            common.Add(30030, 5);
            common.Add(60000, 3);
            common.Add(60001, 2);
            common.Add(60002, 2);
            common.Add(60005, 3);
            common.Add(60006, 3);
            common.Add(60007, 2);
            common.Add(60010, 5);
            common.Add(60011, 5);
            common.Add(60012, 4);
        }

        return common;
    }

    /// <summary>
    /// Hook that runs at the end of Start, after drop chances are scaled; subclasses override it.
    /// </summary>
    public virtual void SetupAfterStart(){}

    public AttackType GetAttackType()
    {
        return attackType;
    }

    /// <summary>
    /// Only skeletons and spiders have localized names; every other race returns the raw enum name,
    /// e.g. "OGRE".
    /// </summary>
    public static string GetRaceTypeText(RaceType _raceType)
    {
        if (_raceType == RaceType.SKELTON)
        {
            return LocalizationManager.GetTranslation("Enemy/Skeletons");
        }

        if (_raceType == RaceType.SPIDER)
        {
            return LocalizationManager.GetTranslation("Enemy/Spiders");
        }

        return _raceType.ToString();
    }

    /// <summary>
    /// Builds two lines: the first lists positive resistances, the second negative ones, and zero
    /// values appear on neither. Example: physical 25 and fire -10 give "Resist: Physical:25%" then
    /// "Weak: Fire:-10%" with translated labels, and "None" is appended to a line with no entries.
    /// </summary>
    public string GetResistancesText()
    {
        String resistanceText = LocalizationManager.GetTranslation("Dynamic/Resist") + ":";

        if (resistancePhysical > 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/Physical") + ":" + resistancePhysical + "%";
        }

        if (resistanceFire > 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/Fire") + ":" + resistanceFire + "%";
        }

        if (resistanceWater > 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/Water") + ":" + resistanceWater + "%";
        }

        if (resistanceEarth > 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/Earth") + ":" + resistanceEarth + "%";
        }

        if (resistanceAir > 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/Air") + ":" + resistanceAir + "%";
        }

        if (resistanceChaos > 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/Chaos") + ":" + resistanceChaos + "%";
        }

        // Adds "None" only when no resistance is positive.
        if (resistancePhysical <= 0 && resistanceFire <= 0 && resistanceWater <= 0 && resistanceEarth <= 0 &&
            resistanceAir <= 0 && resistanceChaos <= 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/None");
        }

        // weakness
        resistanceText += "\n" + LocalizationManager.GetTranslation("Dynamic/Weak") + ":";

        if (resistancePhysical < 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/Physical") + ":" + resistancePhysical + "%";
        }

        if (resistanceFire < 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/Fire") + ":" + resistanceFire + "%";
        }

        if (resistanceWater < 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/Water") + ":" + resistanceWater + "%";
        }

        if (resistanceEarth < 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/Earth") + ":" + resistanceEarth + "%";
        }

        if (resistanceAir < 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/Air") + ":" + resistanceAir + "%";
        }

        if (resistanceChaos < 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/Chaos") + ":" + resistanceChaos + "%";
        }

        // Adds "None" only when no resistance is negative.
        if (resistancePhysical >= 0 && resistanceFire >= 0 && resistanceWater >= 0 && resistanceEarth >= 0 &&
            resistanceAir >= 0 && resistanceChaos >= 0)
        {
            resistanceText += " " + LocalizationManager.GetTranslation("Dynamic/None");
        }

        return resistanceText;
    }

    /// <summary>
    /// Unity calls this when the enemy's collider is clicked; clicks that land on UI are ignored so
    /// the panel under the pointer keeps focus.
    /// </summary>
    void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }

        DamageTextManager.instance.HideDamageText();
        gameManager.ShowEnemyInfoPanel(this);
    }

    /// <summary>
    /// Rolls XP within plus or minus 20 percent of baseXp and truncates it to int; baseXp 50 gives
    /// 40 up to just under 60, so 40 to 59 after the cast.
    /// </summary>
    int GetGivesXp()
    {
        return (int)Random.Range(localEnemyData.baseXp - (localEnemyData.baseXp * 0.2f),
            localEnemyData.baseXp + (localEnemyData.baseXp * 0.2f));
    }

    /// <summary>
    /// Rolls health within plus or minus 20 percent of baseHp and starts at full; baseHp 100 gives
    /// 80 to 120 for both fields. With no data it keeps the current values.
    /// </summary>
    protected void SetMaxHealth()
    {
        if (localEnemyData == null)
        {
            return;
        }

        maxHealthPoints = healthPoints = Random.Range(localEnemyData.baseHp - (localEnemyData.baseHp * 0.2f),
            localEnemyData.baseHp + (localEnemyData.baseHp * 0.2f));
    }

    /// <summary>
    /// Runs after every Awake, so gameManager is already found here; patrolling begins at once when
    /// points are assigned.
    /// </summary>
    public void Start()
    {
        itemManager = gameManager.itemManager;


        if (patrolPoints.Length > 0)
        {
            // Patrols flow through points without braking, and a stopping distance of 0 lets
            // remainingDistance drop under the 0.5 check in Update.
            navMeshAgent.autoBraking = false;
            navMeshAgent.stoppingDistance = 0f;
            isPatroling = true;
            animator.SetBool("Walk", true);
            GotoNextPoint();
        }

        // Non-boss enemies far below the player's level drop less. Enemy level 10: player 21 gives
        // 20 percent (60 becomes 12, 65 becomes 13); player 18 gives 40 percent (24, 26); player
        // 16 gives 50 percent (30, 32). The checks run from the widest gap down, so only the first
        // match applies.
        if(!isBoss && localEnemyData.level + 10 < GameManager.instance.leftPlayerManager.stat.level){
            dropPercentage = (int)(dropPercentage * 0.2f);
            additionalDropsPercentage = (int)(additionalDropsPercentage * 0.2f);
        }else if(!isBoss && localEnemyData.level + 7 < GameManager.instance.leftPlayerManager.stat.level){
            dropPercentage = (int)(dropPercentage * 0.4f);
            additionalDropsPercentage = (int)(additionalDropsPercentage * 0.4f);
        }else if(!isBoss && localEnemyData.level + 5 < GameManager.instance.leftPlayerManager.stat.level){
            dropPercentage = (int)(dropPercentage * 0.5f);
            additionalDropsPercentage = (int)(additionalDropsPercentage * 0.5f);
        }

        // overwriteable
        SetupAfterStart();
    }

    /*
     * decides if the attack will land base on percentage
     * chance is 80
     * between 0-100
     */
    public bool IsHit()
    {
        // The integer overload returns 0 to 99, so "<= 80" succeeds for 81 of 100 values and "<=
        // 40" for 41.
        float percentage = Random.Range(0, 100);

        if (percentage <= GetChanceToHit())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Blind halves the base 80 hit chance to 40.
    /// </summary>
    public float GetChanceToHit()
    {
        if(IsBlinded())
        {
            return 40;
        }

        return 80;
    }

    /// <summary>
    /// Sends the agent to the current point and advances the index cyclically; with three points
    /// the order is 0, 1, 2, 0.
    /// </summary>
    void GotoNextPoint()
    {
        if (patrolPoints.Length == 0)
        {
            // Returning when the patrolPoints is empty.  
            return;
        }

        navMeshAgent.destination = patrolPoints[destPatrolPoint].position;
        destPatrolPoint = (destPatrolPoint + 1) % patrolPoints.Length;
    }

    /// <summary>
    /// Central damage entry. It subtracts resistance and adds curse, then reports to chat, panel
    /// and floating text. It keeps a boss alive until its half-health event, counts stats and
    /// kills, and either calls Die or aggroes the enemy and plays the hurt reaction and boss
    /// events. Calls after death are ignored.
    /// </summary>
    public void Hurt(float damage, Skill skill, bool showInfoPanel = true, bool isCritical = false, bool isHurtAnimationNeeded = true)
    {
        if (isDead)
        {
            // this enemy is dead, do not hurt it
            return;
        }

        // Resistance is a signed percent of the incoming damage; 100 physical at resistance 25
        // resists 25 and deals 75, while resistance -20 gives resistDamage -20 and 120 dealt. Only
        // the physical, fire and air checks are made here, and with no skill the full damage goes
        // through.
        float resistDamage = 0f;
        float actualDamage = damage;

        if (skill != null)
        {
            if (skill.damageType == Skill.DamageType.PHYSICAL && resistancePhysical != 0)
            {
                resistDamage = damage * (resistancePhysical / 100);
            }

            if (skill.damageType == Skill.DamageType.FIRE && resistanceFire != 0)
            {
                resistDamage = damage * (resistanceFire / 100);
            }

            if (skill.damageType == Skill.DamageType.AIR && resistanceAir != 0)
            {
                resistDamage = damage * (resistanceAir / 100);
            }

            actualDamage = damage - resistDamage;
        }

        if (IsCursed())
        {
            // Curse raises the taken damage by 20 percent after resistance: 75 becomes 90.
            actualDamage += actualDamage * 0.2f;
        }

        if(attackType != AttackType.TRAINING_DUMMY)
        {
            // Training dummies keep their health but still report the damage below.
            healthPoints -= actualDamage;
        }

        string chatLine = String.Empty;

        if (isCritical)
        {
            chatLine = "<color=#00FFF2><size=+5>" + LocalizationManager.GetTranslation("Dynamic/Critical hit!") + "</size></color> ";
        }

        chatLine += String.Format(LocalizationManager.GetTranslation("Dynamic/x took y damage z resisted"),
            fancyName, actualDamage.ToString("0.0"), resistDamage.ToString("0.0"));

        gameManager.AddChatLine(chatLine);

        if (showInfoPanel)
        {
            gameManager.ShowEnemyInfoPanel(this);
        }
        else
        {
            gameManager.UpdateEnemyInfoPanel(this);
        }

        // Floating damage text appears only for the enemy the info panel is showing, which
        // ShowEnemyInfoPanel above may have just set.
        if (gameManager.enemyForInfoPanel == this)
        {
            string damageText = string.Empty;

            if (isCritical)
            {
                damageText = "<color=#00FFF2><size=+5>" + LocalizationManager.GetTranslation("Dynamic/Critical hit!") +
                       "</size></color>\n";
            }

            damageText = damageText + actualDamage.ToString("0.0") + " (" + resistDamage.ToString("0.0") +
                   " " + LocalizationManager.GetTranslation("Dynamic/Resisted") + ")";

            DamageTextManager.instance.ShowDamageText(damageText, transform);
        }

        // bosses never die without triggering half health event before
        if (isBoss &&
            isHalfHealthEventTriggered != true &&
            healthPoints <= 0)
        {
            // protect boss from dying without triggering events
            healthPoints = 1;
        }

        // Damage dealt is credited at its raw value before resistance and curse.
        if (skill != null)
        {
            skill.playerStat.DamageDealt(damage);
        }

        if (healthPoints <= 0)
        {
            if (skill != null)
            {
                skill.playerStat.EnemyKilled();
            }

            // Die runs before XP is handed out, so isDead is already true when the players gain
            // XP.
            Die();
            gameManager.giveXpToPlayers(GetGivesXp());
        }
        else
        {
            // if this enemy was attacked set it to aggressive and find the attacker
            if (!isAggressive && attackType != AttackType.TRAINING_DUMMY)
            {
                // Being hit widens the leash to 50 so the enemy chases an attacker who struck from
                // range.
                endAggressiveDistance = 50;
                SetToAggressive();
            }

            if (actualDamage > 0)
            {
                if (isHurtAnimationNeeded)
                {
                    gameManager.audioManager.EnemyHurt(hurtClips);
                }

                if (attackType != AttackType.TRAINING_DUMMY)
                {
                    // The Hit trigger is skipped while an attack or Skill state is playing or
                    // being entered, so a hit does not cut off an attack animation.
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsTag("attack"))
                    {
                        if (!animator.GetAnimatorTransitionInfo(0).IsUserName("attack"))
                        {
                            if (!animator.GetAnimatorTransitionInfo(0).IsName("AnyState -> attack1"))
                            {
                                if (!animator.GetAnimatorTransitionInfo(0).IsName("AnyState -> attack2"))
                                {
                                    if (!animator.GetAnimatorTransitionInfo(0).IsName("AnyState -> attack3"))
                                    {
                                        if (!animator.GetAnimatorTransitionInfo(0).IsName("AnyState -> Skill"))
                                        {
                                            if (isHurtAnimationNeeded)
                                            {
                                                animator.SetTrigger("Hit");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // boss event triggers on the half of her health
            if (isBoss)
            {
                // With the boss clamp above, a boss hit from full to below zero survives at 1
                // health and fires the half, 75 and 25 percent events in that order during the
                // same call.
                if (isHalfHealthEventTriggered != true &&
                    healthPoints <= (maxHealthPoints / 2))
                {
                    isHalfHealthEventTriggered = true;
                    HalfHealthEvent();
                }

                if (is75HealthEventTriggered != true &&
                    healthPoints <= (maxHealthPoints * 0.75f))
                {
                    is75HealthEventTriggered = true;
                    Health75Event();
                }

                if (is25HealthEventTriggered != true &&
                    healthPoints <= (maxHealthPoints * 0.25f))
                {
                    is25HealthEventTriggered = true;
                    Health25Event();
                }
            }
        }
    }

    /**
     * override it for bosses
     */
    public virtual void HalfHealthEvent()
    {
    }

    /**
     * override it for bosses
     */
    public virtual void Health75Event()
    {
    }

    /**
     * override it for bosses
     */
    public virtual void Health25Event()
    {
    }

    /**
     * override it for bosses
     */
    public virtual void Health0Event()
    {
    }

    /// <summary>
    /// Clears pending attack, skill and hit triggers and stops the attack coroutine before the
    /// death trigger, so no queued attack plays over the death animation.
    /// </summary>
    void DieSetAnimations()
    {
        animator.ResetTrigger("Attack01");
        animator.ResetTrigger("Attack02");
        animator.ResetTrigger("Attack03");
        // ResetTrigger on "Skill" is done only when a "Skill" state is present on layer 0.
        if (animator.HasState(0, Animator.StringToHash("Skill")))
        {
            animator.ResetTrigger("Skill");
        }
        animator.ResetTrigger("Hit");
        animator.SetBool("Walk", false);
        animator.SetBool("Idle", false);

        if (attackCoroutine != null)
        {
            StopCoroutine(attackCoroutine);
        }

        animator.SetTrigger("Die01");
    }

    void DieNotifySideQuest()
    {
        // notify side quest manager
        GameManager.instance.sideQuestManager.EnemyKilled(this);
    }

    /// <summary>
    /// Rolls a main drop and an extra drop on independent chances, then places one drop object
    /// holding both. Random.Range(0, 101) yields 0 to 100, so a chance of 60 succeeds for 61 of 101
    /// values.
    /// </summary>
    void DieGenerateDrop()
    {
        List<Item> drops = new List<Item>();

        int dropRandom = dropPercentage;
        // The player's bonus is applied as a percentage of the current chance, and the result is
        // capped at 90.
        if(GameManager.instance.leftPlayerManager.GetAdditionalDropChance() != 0)
        {
            dropRandom += (int)(dropRandom * (GameManager.instance.leftPlayerManager.GetAdditionalDropChance() / 100));
            if(dropRandom > 90){
                dropRandom = 90;
            }
        }

        // Crashlytics breadcrumbs that mark how far the drop roll got, shown with any later crash
        // report.
        Crashlytics.Log("Die DieGenerateDrop 1");
        if (Random.Range(0, 101) <= dropRandom && !disableDrop)
        {
            List<Item> itemsFromDrop;
            if (forceDropRarity)
            {
                itemsFromDrop = itemManager.GenerateRandomDropsForLevel(GetDropLevel(), forcedDropRarity);
            }
            else
            {
                itemsFromDrop = itemManager.GenerateRandomDropsForLevel(GetDropLevel());
            }
            foreach (Item item in itemsFromDrop)
            {
                drops.Add(item);
            }
        }

        Crashlytics.Log("Die DieGenerateDrop 2");
        int additionalDropRandom = additionalDropsPercentage;
        if(GameManager.instance.leftPlayerManager.GetAdditionalDropChance() != 0)
        {
            additionalDropRandom += (int)(additionalDropRandom * (GameManager.instance.leftPlayerManager.GetAdditionalDropChance() / 100));
            if(additionalDropRandom > 90){
                additionalDropRandom = 90;
            }
        }

        Crashlytics.Log("Die DieGenerateDrop 3");
        if (Random.Range(0, 101) <= additionalDropRandom && additionalDrops.Count > 0 && !disableDrop)
        {
            // Entries are added to the randomizer field itself, so the enemy's own weights and the
            // race table are drawn from together in one weighted pick.
            foreach (KeyValuePair<int, int> drop in additionalDrops)
            {
                additionalDropsRandomizer.Add(drop.Key, drop.Value);
            }

            Dictionary<int, int> common = GetCommonAdditionalDrops();
            foreach (KeyValuePair<int, int> drop in common)
            {
                additionalDropsRandomizer.Add(drop.Key, drop.Value);
            }

            // Draws one id in proportion to its weight; with replacement, the entry stays in the
            // randomizer.
            int idToAdd = additionalDropsRandomizer.NextWithReplacement();

            drops.Add(itemManager.GetItemById(idToAdd));
        }

        Crashlytics.Log("Die DieGenerateDrop 4");
        if (drops.Count > 0)
        {
            // Loaded from a Resources folder by name; the drop object carries every item rolled
            // above.
            UnityEngine.Object prefab = Resources.Load("DropPrefab");
            GameObject go = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;

            go.GetComponent<Drop>().items = drops;
        }
    }

    /// <summary>
    /// Marks the enemy dead first, so Hurt and the Perform methods return at once from then on. It
    /// then stops animations, notifies the side quest and listeners, spawns follow-up enemies, and
    /// takes the enemy out of nav, clicks and attack range. The boss hook runs next, then drops are
    /// rolled and an analytics event is logged.
    /// </summary>
    public void Die()
    {
        isDead = true;

        Crashlytics.Log("Die 1");
        DieSetAnimations();
        DieNotifySideQuest();

        Crashlytics.Log("Die 2");
        if (activateEnemiesOnDie.Count > 0)
        {
            ActivateEnemies();
        }

        Crashlytics.Log("Die 3");

        if (enemyDeadEvent != null)
        {
            enemyDeadEvent(this);
        }

        Crashlytics.Log("Die 4");
        navMeshAgent.enabled = false;
        gameManager.audioManager.EnemyDie(dieClips);

        gameManager.HideEnemyInfoPanel(this);

        // removes the collider from the enemy
        enemyCollider.center = new Vector3(0, -200, 0);

        Crashlytics.Log("Die 5");
        gameManager.AddChatLine(String.Format(LocalizationManager.GetTranslation("Dynamic/X is dead"), fancyName));
        gameManager.RemoveEnemyFromAttackRange(this);

        // The zero-health hook runs before drops are rolled.
        Health0Event();
        DieGenerateDrop();

        Crashlytics.Log("Die 6");

        Analytics.CustomEvent("EnemyDied", new Dictionary<string, object>
        {
            { "enemyName", gameObject.name }
        });

        Crashlytics.Log("Die 7");
    }

    /// <summary>
    /// Picks baseDropLevel minus 1 to plus 1 inclusive, since the int maximum is exclusive, and
    /// then clamps the result to at least 1; a base of 1 gives 0, 1 or 2, and 0 becomes 1.
    /// </summary>
    int GetDropLevel()
    {
        int _dropLevel = Random.Range(localEnemyData.baseDropLevel - 1, localEnemyData.baseDropLevel + 2);
        if (_dropLevel < 1)
        {
            _dropLevel = 1;
        }

        return _dropLevel;
    }

    /*
     * Sets enemy to that kind of state 
     * where it tries to follow the player
     */
    void SetToAggressive()
    {
        // A disabled agent, during death or the spawn rise, cannot be given orders, so the enemy
        // stays peaceful.
        if (!navMeshAgent.enabled)
        {
            return;
        }

        isAggressive = true;
        navMeshAgent.isStopped = false;
        animator.SetBool("Idle", false);
        animator.SetBool("Walk", true);

        // RANGED has no case here and keeps whatever stopping distance the agent already has.
        if (attackType == AttackType.MELEE)
        {
            navMeshAgent.stoppingDistance = agentStoppingDistance;
        }
        else if (attackType == AttackType.MAGIC)
        {
            navMeshAgent.stoppingDistance = agentStoppingDistanceForRangedAttack;
        }
    }

    /// <summary>
    /// Restores the attack-type stopping distance after Update has shrunk it while searching for a
    /// hidden player.
    /// </summary>
    void SetStoppingDistanceToMax()
    {
        if (attackType == AttackType.MELEE)
        {
            navMeshAgent.stoppingDistance = agentStoppingDistance;
        }
        else if (attackType == AttackType.MAGIC)
        {
            navMeshAgent.stoppingDistance = agentStoppingDistanceForRangedAttack;
        }
    }

    /// <summary>
    /// Drops aggro and either resumes patrolling or stands idle in place.
    /// </summary>
    void SetToPeaceful()
    {
        isAggressive = false;
        gameManager.HideEnemyInfoPanel(this);

        if (patrolPoints.Length > 0)
        {
            isPatroling = true;
            navMeshAgent.autoBraking = false;
            navMeshAgent.stoppingDistance = 0f;
            GotoNextPoint();

            animator.SetBool("Walk", true);
            animator.SetBool("Idle", false);
        }
        else
        {
            navMeshAgent.isStopped = true;
            animator.SetBool("Walk", false);
            animator.SetBool("Idle", true);
        }
    }

    /// <summary>
    /// Casts a ray toward the player against player and wall layers, up to startAggressiveDistance;
    /// the player counts as seen only when the first thing hit is the player's transform, so a wall
    /// in between blocks sight.
    /// </summary>
    protected bool CanSeeThePlayer()
    {
        RaycastHit hit;
        Vector3 direction = target.position - transform.position;

        Debug.DrawRay(transform.position, direction, Color.green);

        bool isPlayerDiscovered = false;

        if (Physics.Raycast(transform.position, direction, out hit, startAggressiveDistance, (int)gameManager.playerAndWallLayerMask))
        {
            if (hit.transform == target.transform)
            {
                isPlayerDiscovered = true;
            }
        }

        return isPlayerDiscovered;
    }

    /**
     * remove finished status effects
     * tick still active effects
     */
    void UpdateRemoveStatusEffects()
    {
        // Ended indices are collected first and removed from last to first so earlier removals do
        // not shift later ones; ended A and C in [A, B, C] give [0, 2], removed as 2 then 0.
        List<int> toRemove = new List<int>();

        for (int i = 0; i < activeStatusEffects.Count; i++)
        {
            activeStatusEffects[i].Tick();

            if(activeStatusEffects[i].isEnded)
            {
                toRemove.Add(i);
            }
        }

        for (int j = toRemove.Count - 1; j >= 0; j--)
        {
            activeStatusEffects.RemoveAt(toRemove[j]);
        }
    }

    /// <summary>
    /// Per-frame state machine. Status effects tick before the death check, so they still run on a
    /// dead enemy.
    /// </summary>
    void Update()
    {
        UpdateRemoveStatusEffects();

        if (attackType != AttackType.TRAINING_DUMMY && navMeshAgent == null)
        {
            return;
        }

        if(isDead)
        {
            // dead enemies do not do nothing
            return;
        }

        if (gameManager.isGameOver)
        {
            navMeshAgent.isStopped = true;
            animator.SetBool("Idle", true);
            return;
        }

        // Attack range is based on the straight-line distance to the player root, not the nav
        // path.
        float distance = Vector3.Distance(transform.position, target.transform.position);
        if (distance <= attackableFromDistance)
        {
            gameManager.AddEnemyToAttackRange(this);
        }
        else
        {
            gameManager.RemoveEnemyFromAttackRange(this);
        }

        if (attackType == AttackType.TRAINING_DUMMY)
        {
            if (distance > attackableFromDistance)
            {
                gameManager.HideEnemyInfoPanel(this);
            }

            return;
        }

        // check if the enemy should go to attack mode or back to peaceful mode
        if (!isAggressive)
        {
            // Aggro needs both distance and a clear line of sight, which is the same test
            // CanSeeThePlayer makes.
            if (distance <= startAggressiveDistance)
            {
                RaycastHit hit;
                Vector3 dir = target.transform.position - transform.position;
                if (Physics.Raycast(transform.position, dir, out hit, startAggressiveDistance, (int)GameManager.instance.playerAndWallLayerMask))
                {
                    if (hit.transform == target.transform)
                    {
                        SetToAggressive();
                    }
                }
            }
        }
        else
        {
            if (distance >= endAggressiveDistance)
            {
                SetToPeaceful();
            }
        }

        if (isAggressive)
        {
            navMeshAgent.SetDestination(targetForAgent.transform.position);
        }
        else
        {
            // Peaceful enemies return here, so the chase and attack logic below only runs while
            // aggressive.
            if (isPatroling)
            {
                // Advances once the agent is within half a unit of the current patrol point.
                if (navMeshAgent.remainingDistance < 0.5f)
                {
                    GotoNextPoint();
                }

                return;
            }
            else
            {
                return;
            }
        }

        if (isAggressive && !navMeshAgent.pathPending)
        {
            // The 0.1 slack treats an agent just past its stopping distance as arrived.
            if (navMeshAgent.remainingDistance - 0.1f <= navMeshAgent.stoppingDistance)
            {
                animator.SetBool("Walk", false);
                animator.SetBool("Idle", true);

                if (isAttacking)
                {
                    // do nothing while attacking
                }
                else
                {
                    if (!CanSeeThePlayer() && !isAttacking)
                    {
                        // When the player is out of sight, the stopping distance shrinks by 0.05
                        // each frame so the enemy edges closer to regain line of sight. From 10
                        // that takes about 180 frames to reach 1, after which the enemy gives up
                        // and turns peaceful.
                        if (navMeshAgent.stoppingDistance > 1)
                        {
                            navMeshAgent.autoBraking = false;
                            navMeshAgent.stoppingDistance -= 0.05f;
                            navMeshAgent.isStopped = false;
                            return;
                        }
                        else
                        {
                            SetToPeaceful();
                        }   
                    }
                    else
                    {
                        SetStoppingDistanceToMax();
                    }
                }

                // An attack starts only once the agent has stopped or has no path, after turning
                // to face the player once.
                if (!navMeshAgent.hasPath || navMeshAgent.velocity.sqrMagnitude == 0f)
                {
                    // look at target
                    if (!isFacingPlayer)
                    {
                        transform.DOLookAt(targetForAgent.transform.position, 0.5f, AxisConstraint.Y);
                        isFacingPlayer = true;
                    }

                    // attack if not attacked yet

                    if (!isAttacking && isDead != true)
                    {
                        // Started by name, and the handle is kept so DieSetAnimations can stop it.
                        attackCoroutine = StartCoroutine("Attack");
                    }
                }
            }
            else
            {
                animator.SetBool("Walk", true);
                animator.SetBool("Idle", false);
                isFacingPlayer = false;
            }
        }
    }

    IEnumerator DieAnim()
    {
        animator.SetTrigger("Die01");

        Debug.Log("inside DieAnim");

        yield return null;
    }

    /// <summary>
    /// Rolls damage within plus or minus 20 percent of baseDamage, cuts it by 20 percent under Weak
    /// and clamps it at 0; base 10 gives 8 to 12, or 6.4 to 9.6 when weakened.
    /// </summary>
    float GetDamage()
    {
        float damage = Random.Range(localEnemyData.baseDamage - (localEnemyData.baseDamage * 0.2f),
            localEnemyData.baseDamage + (localEnemyData.baseDamage * 0.2f));

        // apply weak
        if (IsWeaked())
        {
            damage -= (damage * 0.2f);
        }

        if(damage < 0)
        {
            damage = 0;
        }

        return damage;
    }

    /*
     * selects the left or right player and performs
     * a status effect attack on it
     */
    public void PerformSkill()
    {
        if(isDead)
        {
            // do nothing, enemy is dead
            return;
        }

        if (statusEffectsToCast.Count > 0 )
        {
            // random select player
            string selectedPlayerString = "left";
            int random = UnityEngine.Random.Range(1, 3);
            if(random == 2)
            {
                selectedPlayerString = "right";
            }
            List<string> newStatusEffectsToCast = new List<string>();

            // filter selected player and options to a new list
            foreach(string str in statusEffectsToCast)
            {
                bool isStatusSkipped = false;

                // Only Weak, Curse, Blind and Poisoned are checked against the player here;
                // Bleeding and Silence always stay in the list.
                if (str == "Weak")
                {
                    if (selectedPlayerString == "left" &&
                        GameManager.instance.leftPlayerManager.IsWeaked())
                    {
                        isStatusSkipped = true;
                    }

                    if (selectedPlayerString == "right" &&
                        GameManager.instance.rightPlayerManager.IsWeaked())
                    {
                        isStatusSkipped = true;
                    }
                }

                if (str == "Curse")
                {
                    if (selectedPlayerString == "left" &&
                        GameManager.instance.leftPlayerManager.IsCursed())
                    {
                        isStatusSkipped = true;
                    }

                    if (selectedPlayerString == "right" &&
                        GameManager.instance.rightPlayerManager.IsCursed())
                    {
                        isStatusSkipped = true;
                    }
                }

                if (str == "Blind")
                {
                    if (selectedPlayerString == "left" &&
                        GameManager.instance.leftPlayerManager.IsBlinded())
                    {
                        isStatusSkipped = true;
                    }

                    if (selectedPlayerString == "right" &&
                        GameManager.instance.rightPlayerManager.IsBlinded())
                    {
                        isStatusSkipped = true;
                    }
                }

                if (str == "Poisoned")
                {
                    if (selectedPlayerString == "left" &&
                        GameManager.instance.leftPlayerManager.IsPoisoned())
                    {
                        isStatusSkipped = true;
                    }

                    if (selectedPlayerString == "right" &&
                        GameManager.instance.rightPlayerManager.IsPoisoned())
                    {
                        isStatusSkipped = true;
                    }
                }

                if(isStatusSkipped == false)
                {
                    newStatusEffectsToCast.Add(str);
                }
            }

            // if no option is left after filtering, fall back to a normal melee attack
            if(newStatusEffectsToCast.Count == 0)
            {
                if(attackType == AttackType.MELEE)
                {
                    PerformAttack();
                }
                return;
            }

            // apply effect
            int randomEffectIndex = UnityEngine.Random.Range(0, newStatusEffectsToCast.Count);

            string effectName = newStatusEffectsToCast[randomEffectIndex];

            // An unrecognized name keeps this initial Bleeding instance, without its damage
            // percentage set.
            BaseStatusEffect statusEffect = new Bleeding();

            // get skill
            if (effectName == "Bleeding")
            {
                statusEffect = new Bleeding();
                statusEffect.damageAmountPercentage = statusEffectBleedDamageAmountPercentage;
            }
            else if (effectName == "Blind")
            {
                statusEffect = new Blind();
            }
            else if (effectName == "Weak")
            {
                statusEffect = new Weak();
            }
            else if (effectName == "Curse")
            {
                statusEffect = new Curse();
            }
            else if (effectName == "Poisoned")
            {
                statusEffect = new Poisoned();
                statusEffect.damageAmountPercentage = statusEffectPoisionDamageAmountPercentage;
            }
            else if (effectName == "Silence")
            {
                statusEffect = new Silence();
            }

            // apply skill to player
            if (selectedPlayerString == "left")
            {
                // SetToPlayer runs before the effect joins the player's list.
                statusEffect.SetToPlayer(GameManager.instance.leftPlayerManager);
                GameManager.instance.leftPlayerManager.activeStatusEffects.Add(statusEffect);
            }
            else
            {
                statusEffect.SetToPlayer(GameManager.instance.rightPlayerManager);
                GameManager.instance.rightPlayerManager.activeStatusEffects.Add(statusEffect);
            }

            gameManager.audioManager.EnemyAttack(skillClips);
        }
        else if(attackType == AttackType.MELEE)
        {
            PerformAttack();
        }
    }

    /*
     * perform an attack to the closer player
     */
    void PerformAttack()
    {
        if(isDead)
        {
            // do nothing, enemy is dead
            return;
        }

        if (IsHit())
        {
            bool success = gameManager.DamageClosestPlayer(GetDamage(), transform);

            if (success)
            {
                gameManager.audioManager.EnemyAttack(attackClips);
            }
        }
        else
        {
            gameManager.audioManager.EnemyAttackMiss();
            gameManager.AddChatLine(String.Format(LocalizationManager.GetTranslation("Dynamic/X missed"),
                fancyName));
        }
    }

    /// <summary>
    /// Sets the projectile's damage before launching it, so the roll is fixed at launch;
    /// enemyProjectile is assigned in Awake only for MAGIC enemies.
    /// </summary>
    void PerformRangedAttack()
    {
        enemyProjectile.baseDamage = GetDamage();
        enemyProjectile.StartMove();
    }

    /// <summary>
    /// Starts one attack animation and keeps isAttacking set for a randomized cooldown. Hit
    /// resolution lives in PerformAttack, PerformSkill and PerformRangedAttack, not here. It stops
    /// early when the game is over or the enemy is dead.
    /// </summary>
    IEnumerator Attack()
    {
        // if the battle ended do not attack
        if(gameManager.isGameOver)
        {
            yield break;
        }

        // do not attack, dead enemy
        if (isDead)
        {
            yield break;
        }

        transform.DOLookAt(targetForAgent.transform.position, 0.5f, AxisConstraint.Y);
        isAttacking = true;
        animator.SetBool("Walk", false);
        animator.SetBool("Idle", true);

        if (attackType == AttackType.MELEE)
        {
            // perform a random skill
            if (Random.Range(1, 101) < statusEffectChance && statusEffectsToCast.Count > 0 && animator.HasState(0, Animator.StringToHash("Skill")) && IsSilenced() == false)
            {
                animator.SetTrigger("Skill");
            }
            else
            {
                // Chooses 1, 2 or 3; the third option falls back to Attack01 when no "attack3"
                // state is present.
                int random = Random.Range(1, 4);
                if (random == 1)
                {
                    animator.SetTrigger("Attack01");
                }
                else if (random == 2)
                {
                    animator.SetTrigger("Attack02");
                }
                else
                {
                    if (animator.HasState(0, Animator.StringToHash("attack3")))
                    {
                        animator.SetTrigger("Attack03");
                    }
                    else
                    {
                        animator.SetTrigger("Attack01");
                    }
                }
            }
        }
        else if (attackType == AttackType.MAGIC)
        {
            animator.SetTrigger("Cast01");
        }
        else if (attackType == AttackType.RANGED)
        {
            animator.SetTrigger("Ranged01");
        }

        float randAttackRate;

        // The cooldown spans a third below to a half above attackRate; a rate of 3 gives 2 to 4.5
        // seconds.
        randAttackRate = Random.Range(localEnemyData.attackRate - (localEnemyData.attackRate / 3f),
            localEnemyData.attackRate + (localEnemyData.attackRate / 2f));

        yield return new WaitForSeconds(randAttackRate);
        isAttacking = false;
    }

    /// <summary>
    /// Spawns each linked object that has a BaseEnemy, using dungeon data while a daily dungeon
    /// runs, and hands the new enemies to the reward door for the current route so that door can
    /// track them.
    /// </summary>
    void ActivateEnemies()
    {
        if (activateEnemiesOnDie.Count > 0)
        {
            List<BaseEnemy> newSpawns = new List<BaseEnemy>();

            foreach (GameObject go in activateEnemiesOnDie)
            {
                BaseEnemy be = go.GetComponent<BaseEnemy>();
                if (be != null)
                {
                    // if started a dungeon apply
                    if (GameManager.instance.dailyDungeonManager.startedDungeon != null)
                    {
                        be.SetForDailyDungeon();
                    }

                    be.Spawn(go.transform.position);
                    newSpawns.Add(be);
                }
            }

            // if started a dungeon apply
            if (GameManager.instance.dailyDungeonManager.startedDungeon != null)
            {
                // find corresponding rewardDoorRoute for the new enemies
                GameObject gameObj =
                    GameObject.Find("RewardDoorRoute" + GameManager.instance.dailyDungeonManager.startedDungeonRoute);
                if (gameObj != null)
                {
                    gameObj.GetComponent<Door>().AddEnemies(newSpawns);
                }
            }
        }
    }

    /// <summary>
    /// Rises the enemy out of the ground at the given x and z. The agent stays disabled during the
    /// tween so it does not snap the body back onto the navmesh, and a pooled particle emitter
    /// plays above the spot until the rise completes.
    /// </summary>
    public void Spawn(Vector3 positionToSpawnAt)
    {
        Transform particleSpawnerTransform = null;
        GameObject spawnParticlePool = GameObject.Find("SpawnParticlePool");
        Transform spawnParticlePoolTransform = spawnParticlePool != null ? spawnParticlePool.transform : null;

        if(spawnParticlePoolTransform != null)
        {
            // The loop has no break, so it ends on the last inactive child in hierarchy order.
            foreach (Transform trans in spawnParticlePoolTransform)
            {
                if(!trans.gameObject.activeSelf)
                {
                    // set to first inactived particle emitter in pool
                    particleSpawnerTransform = trans;
                }
            }
        }

        // spawn above enemy height
        transform.position = new Vector3(positionToSpawnAt.x, transform.position.y, positionToSpawnAt.z);
        // The agent is re-enabled in OnComplete, once the tween is done.
        GetComponent<NavMeshAgent>().enabled = false;
        
        if(particleSpawnerTransform != null)
        {
            particleSpawnerTransform.position = transform.position + new Vector3(0f, 2f, 0f);
            particleSpawnerTransform.gameObject.SetActive(true);
            particleSpawnerTransform.GetComponent<ParticleSystem>().Play();
        }

        // Spawn under the ground
        transform.position += new Vector3(0, -3, 0);

        gameObject.SetActive(true);
        // After a 0.8 second delay the body moves over 0.6 seconds to local y 0, and OutBack
        // overshoots slightly before settling.
        transform.DOLocalMoveY(0, 0.6f, false).SetEase(Ease.OutBack).SetDelay(0.8f).OnComplete(() =>
        {
            AudioManager.instance.PlayLocalTeleport();
            GetComponent<NavMeshAgent>().enabled = true;

            if(particleSpawnerTransform != null)
            {
                particleSpawnerTransform.GetComponent<ParticleSystem>().Stop();
                particleSpawnerTransform.gameObject.SetActive(false);
            }

        });
    }

    /// <summary>
    /// Deals 10 damage with no skill, so no resistance, stats or kill credit apply.
    /// </summary>
    void TestDie()
    {
        Hurt(10, null);
    }

    /**
     * Returns true if the player is resisted or false if affected
     */
    public bool AddNegativeStatusEffect(BaseStatusEffect _statusEffect)
    {
        int chance = Random.Range(0, 101);

        if(_statusEffect.className == "Bleeding")
        {
            if(chance <= localEnemyData.statusResistBleeding)
            {
                return false;
            }
        }

        if (_statusEffect.className == "Blind")
        {
            if (chance <= localEnemyData.statusResistBlind)
            {
                return false;
            }
        }

        if (_statusEffect.className == "Curse")
        {
            if (chance <= localEnemyData.statusResistCurse)
            {
                return false;
            }
        }

        if (_statusEffect.className == "Silence")
        {
            if (chance <= localEnemyData.statusResistSilence)
            {
                return false;
            }
        }

        if (_statusEffect.className == "Weak")
        {
            if (chance <= localEnemyData.statusResistWeak)
            {
                return false;
            }
        }

        _statusEffect.SetToEnemy(this);
        activeStatusEffects.Add(_statusEffect);

        return true;
    }

    public bool IsSilenced()
    {
        // Each of these checks looks for any active effect whose className matches.
        return activeStatusEffects.Exists(x => x.className == "Silence");
    }

    public bool IsBlinded()
    {
        return activeStatusEffects.Exists(x => x.className == "Blind");
    }

    public bool IsWeaked()
    {
        return activeStatusEffects.Exists(x => x.className == "Weak");
    }

    public bool IsCursed()
    {
        return activeStatusEffects.Exists(x => x.className == "Curse");
    }

    public bool IsPoisoned()
    {
        return activeStatusEffects.Exists(x => x.className == "Poisoned");
    }
}
