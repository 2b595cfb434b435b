/*
 * A physical melee attack that needs an equipped weapon. DoRun restarts that side's arc effect and
 * then rolls to hit; blindness drops the chance from 100 to 10. On a hit it rolls a critical from
 * the side's player manager and asks the game manager to damage the closest enemy in range. The
 * returned flag picks the hit or no-hit sound. GetDamage rolls between the weapon's minimum and
 * maximum, scales the roll by the level table and adds 8% of power. It then halves that base when
 * the side is weakened, and adds buff bonus damage last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

[System.Serializable]
public class BasicMeleeAttack : Skill
{
    /// <summary>
    /// Maps ability levels 0 to 8 to a damage multiplier. Any other level throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();


    public BasicMeleeAttack(GameManager gameManager) : base(gameManager)
    {
        id = 1;
        name = LocalizationManager.GetTranslation("Skill/BasicMeleeAttack");
        image = "SpellBookPage09_38";
        cooldownInSeconds = 2.2f;
        type = "attack";
        manaCost = 0;
        damageType = DamageType.PHYSICAL;
        requiredLevel = 1;
        description = LocalizationManager.GetTranslation("Skill/BasicMeleeAttackDesc");

        maxLevel = 8;
        modifiersForLevel.Add(0, 1);
        modifiersForLevel.Add(1, 1);
        modifiersForLevel.Add(2, 1.05f);
        modifiersForLevel.Add(3, 1.1f);
        modifiersForLevel.Add(4, 1.2f);
        modifiersForLevel.Add(5, 1.25f);
        modifiersForLevel.Add(6, 1.28f);
        modifiersForLevel.Add(7, 1.31f);
        modifiersForLevel.Add(8, 1.35f);
    }


    public override string GetModifierDescriptionForLevel(int level)
    {
        return (modifiersForLevel[level] * 100) + "%";
    }


    private float GetDamageModifierForAbilityLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }


    protected override void DoRun()
    {
        // Checked first because GetDamage reads the weapon's damage range with no null check.
        if (this.GetEquippedWeapon() == null)
        {
            gameManager.AddChatLine("No weapon equipped!");
            return;
        }

        GameObject meleeArcEffect;
        if (playerPosition == "left")
        {
            meleeArcEffect = GameObject.Find("Arc_180Left").gameObject;
        }
        else
        {
            meleeArcEffect = GameObject.Find("Arc_180Right").gameObject;
        }

        // The arc plays before the hit roll, so it also shows on misses.
        meleeArcEffect.GetComponent<BasicMeleeAttackEffect>().Restart();

        if (this.IsHit())
        {
            float damage = GetDamage();
            bool critical = this.IsCritical();
            
            if (critical)
            {
                // The percentage is a share of normal damage: 150 turns 20 damage into 30, and a
                // value under 100 would lower it.
                damage = damage * (this.GetCriticalHitDamageInPercentage() / 100);
            }

            bool hit = gameManager.DealDamageToClosestEnemyInRange(damage, this.casterPlayerTransform, this, critical);
            if (hit){
                gameManager.audioManager.PlayerBasicAttack(playerPosition);
            } else {
                gameManager.audioManager.PlayerBasicAttackNoHit(playerPosition);
            }
        } else {
            gameManager.audioManager.PlayerBasicAttackNoHit(playerPosition);
            // A failed hit roll never reaches the game manager, so no enemy is touched.
            gameManager.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/X missed"), playerStat.name));
        }
    }


    private float GetCriticalHitDamageInPercentage()
    {
        float percentage = 0;

        if (this.playerPosition == "left")
        {
            percentage = gameManager.leftPlayerManager.GetCriticalHitDamageInPercentage();
        } else {
            percentage = gameManager.rightPlayerManager.GetCriticalHitDamageInPercentage();
        }

        return percentage;
    }

    
    private bool IsCritical()
    {
        float chance = 0;

        if (this.playerPosition == "left")
        {
            chance = gameManager.leftPlayerManager.GetCriticalHitChance();
        }
        else
        {
            chance = gameManager.rightPlayerManager.GetCriticalHitChance();
        }
      
        // With int arguments Random.Range excludes the maximum, so the roll is 1 to 100. A chance
        // of 25 succeeds on 25 of 100 values, and a chance of 0 never succeeds.
        if (UnityEngine.Random.Range(1, 101) <= chance)
        {
            return true;
        }

        return false;
    }


    public bool IsHit()
    {
        // Both arguments are ints, so the roll is a whole number from 0 to 99. With the normal
        // chance of 100 every roll hits. A blinded chance of 10 hits on 0 through 10, which is 11
        // of the 100 values.
        float chanceRoll = UnityEngine.Random.Range(0, 100);

        if (chanceRoll <= this.GetChanceToHit())
        {
            return true;
        }

        return false;
    }


    public float GetChanceToHit()
    {
        if (this.playerPosition == "left")
        {
            if (GameManager.instance.leftPlayerManager.IsBlinded())
            {
                return 10;
            }
            else
            {
                return 100;
            }
        }
        else
        {
            if (GameManager.instance.rightPlayerManager.IsBlinded())
            {
                return 10;
            }
            else
            {
                return 100;
            }
        }
    }


    public override float GetDamage()
    {
        Item equippedWeapon = GetEquippedWeapon();
        // A null weapon here would throw, so callers check for one first.
        float damage = UnityEngine.Random.Range(equippedWeapon.damageMin, equippedWeapon.damageMax);
        damage *= this.GetDamageModifierForAbilityLevel(GetAbilityLevel());
        // Example: a weapon roll of 20 at level 4 (1.2) gives 24, and power 50 adds 4, for 28.
        damage += playerStat.power * 0.08f;

        // The buff bonus is computed from the unweakened base, so the halving below does not
        // reduce it.
        float itemDamage = gameManager.GetActiveBuffsAdditionalDamage(damage);

        if (this.playerPosition == "left" && GameManager.instance.leftPlayerManager.IsWeaked() || this.playerPosition == "right" && GameManager.instance.rightPlayerManager.IsWeaked())
        {
            // Continuing the example, 28 halves to 14, and the buff bonus is then added in full.
            damage = damage - (damage * 0.5f);
        }

        return damage + itemDamage;
    }

    public override float GetDamageModifier(float baseDamage)
    {
        throw new NotImplementedException();
    }

    public override void StartCasting(string playerPosition)
    {
        throw new NotImplementedException();
    }
}
