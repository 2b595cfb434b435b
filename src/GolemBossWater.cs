/*
 * Defines a second golem boss that follows the same pattern as GolemBoss with different numbers.
 * Base HP is 60 times the best player weapon's damageMax, and damage is one fiftieth of the left
 * player's max health. Its status effect chance is 40, and Curse is added to its effect list. The
 * 75, half and 25 health events spawn the preset enemies and record them. The half-health event
 * also reduces damage and attackRate and enlarges the boss, and Health0Event shrinks it and kills
 * surviving minions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using I2.Loc;

public class GolemBossWater : BaseEnemy
{
    public GameObject halfTimeParticleGo;

    /// <summary>
    /// Holds every enemy spawned by the health events, so Health0Event can kill those still alive.
    /// </summary>
    public List<BaseEnemy> activatedEnemies = new List<BaseEnemy>();

    /// <summary>
    /// These hold scene objects, and each one is spawned at its own current position.
    /// </summary>
    public List<GameObject> activateEnemiesOnHealth75 = new List<GameObject>();
    public List<GameObject> activateEnemiesOnHealth50 = new List<GameObject>();
    public List<GameObject> activateEnemiesOnHealth25 = new List<GameObject>();

    public override void SetUp()
    {
        resistancePhysical = 40f;
        resistanceFire = 0f;
        resistanceChaos = 0f;
        resistanceEarth = 0f;
        resistanceWater = 0f;

        fancyName = LocalizationManager.GetTranslation("Enemy/The Hollow Presence");
        raceType = RaceType.GOLEM;

        additionalDropsPercentage = 100;
        additionalDrops.Add(10004, 50);
        additionalDrops.Add(10005, 50);

        // This chance is higher than GolemBoss's 30, and the list below has one more entry, Curse.
        statusEffectChance = 40;
        statusEffectsToCast.Add("Bleeding");
        statusEffectsToCast.Add("Blind");
        statusEffectsToCast.Add("Weak");
        statusEffectsToCast.Add("Silence");
        statusEffectsToCast.Add("Curse");
    }

    public override void SetupAfterStart()
    {
        List<Item> playerWeapons = new List<Item>();

        Item rightEquippedWeapon = GameManager.instance.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.RIGHT);

        Item leftEquippedWeapon = GameManager.instance.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.LEFT);

        if (rightEquippedWeapon != null)
        {
            playerWeapons.Add(rightEquippedWeapon);
        }

        if (leftEquippedWeapon != null)
        {
            playerWeapons.Add(leftEquippedWeapon);
        }

        // Inventory weapons are added only when the inventory has entries. A weapon that is both
        // equipped and listed there appears twice, which does not change the maximum.
        if (GameManager.instance.inventoryManager.inventory.itemsDictionary.Count > 0)
        {
            playerWeapons.AddRange(GameManager.instance.inventoryManager.GetAllWeaponsAsList());
        }

        float highestDmg = 0;
        if (playerWeapons.Count > 0)
        {
            highestDmg = playerWeapons.Max(w => w.damageMax);
        }
        // Falls back to 100 when no weapon is found or every damageMax is 0, which gives a base HP
        // of 6000.
        if (highestDmg == 0) highestDmg = 100;
        // Example: a best weapon with damageMax 40 gives baseHp 2400, compared with 2000 for
        // GolemBoss.
        localEnemyData.baseHp = highestDmg * 60f;
        // Damage is one fiftieth of the left player's max health; for example, 300 max HP gives 6.
        localEnemyData.baseDamage = GameManager.instance.leftPlayerManager.stat.maxHealthPoints / 50f;

        localEnemyData.baseDropLevel = GameManager.instance.leftPlayerManager.stat.level;
        // Called last so it works from the new baseHp.
        SetMaxHealth();
    }

    public override void HalfHealthEvent()
    {
        gameManager.audioManager.EnemyHurt(bossScaleUpClips);

        // Both values multiply their current values, so each further call of this event compounds
        // the change.
        localEnemyData.baseDamage *= 0.6f;
        localEnemyData.attackRate *= 0.5f;

        // Scales to an absolute 1.7 over 2 seconds; the OnComplete callback is empty.
        transform.DOScale(new Vector3(1.7f, 1.7f, 1.7f), 2f).OnComplete(() => { });
        ActivateHealthEventEnemies(activateEnemiesOnHealth50);
    }

    public override void Health75Event()
    {
        ActivateHealthEventEnemies(activateEnemiesOnHealth75);
    }

    public override void Health25Event()
    {
        ActivateHealthEventEnemies(activateEnemiesOnHealth25);
    }

    public override void Health0Event()
    {
        // Shrinks to an absolute scale of 0.8 over 2 seconds.
        transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 2.0f).OnComplete(() => { });

        foreach (BaseEnemy enemy in activatedEnemies)
        {
            // The isDead check keeps Die from being called on minions that are already dead.
            if (!enemy.isDead)
            {
                enemy.Die();
            }
        }
    }


    /// <summary>
    /// Spawns each pooled object where it stands and records it. An empty pool does nothing, and an
    /// object without a BaseEnemy component makes Spawn throw.
    /// </summary>
    private void ActivateHealthEventEnemies(List<GameObject> pool)
    {
        if (pool.Count > 0)
        {
            foreach (var enemy in pool)
            {
                BaseEnemy e = enemy.GetComponent<BaseEnemy>();
                e.Spawn(enemy.transform.position);
                activatedEnemies.Add(e);
            }
        }
    }


}
