/*
 * An air-typed projectile spell that hits an area. DoRun resets the caster side's lightning
 * projectile to its local origin, restarts its particles and starts it moving. SpellReachedTarget
 * and SpellReachedWall both stop that side's particles and damage all enemies in range of the
 * impact position. Damage uses the weapon's maximum instead of a roll, scaled per level, plus 5%
 * of spirit and any buff bonus. It is 0 with no weapon.
 */
using UnityEngine;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
public class ChainLightning : Skill
{
    /// <summary>
    /// Maps ability levels 0 to 8 to a damage multiplier. Any other level throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();


    public ChainLightning(GameManager gameManager) : base(gameManager)
    {
        id = 4;
        name = LocalizationManager.GetTranslation("Skill/ChainLightning");
        image = "icon_64x64_101";
        cooldownInSeconds = 18;
        type = "aoe_attack";
        manaCost = 29;
        castTime = 1.3f;
        this.damageType = DamageType.AIR;
        description = LocalizationManager.GetTranslation("Skill/ChainLightningDesc");

        effectObjectLeft = GameObject.Find("Proj01_lightning_left");
        effectObjectParticleSystemLeft = effectObjectLeft.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileLeft = effectObjectLeft.GetComponent<SpellProjectile>();

        effectObjectRight = GameObject.Find("Proj01_lightning_right");
        effectObjectParticleSystemRight = effectObjectRight.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileRight = effectObjectRight.GetComponent<SpellProjectile>();
        // Each projectile's playerPosition is fixed here once, matching the side it was found for.
        effectObjectSpellProjectileLeft.playerPosition = "left";
        effectObjectSpellProjectileRight.playerPosition = "right";

        maxLevel = 8;
        modifiersForLevel.Add(0, 1.6f);
        modifiersForLevel.Add(1, 1.6f);
        modifiersForLevel.Add(2, 1.7f);
        modifiersForLevel.Add(3, 1.8f);
        modifiersForLevel.Add(4, 1.95f);
        modifiersForLevel.Add(5, 2.05f);
        modifiersForLevel.Add(6, 2.15f);
        modifiersForLevel.Add(7, 2.2f);
        modifiersForLevel.Add(8, 2.25f);
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        return (modifiersForLevel[level] * 100) + "%";
    }


    /// <summary>
    /// Waits one second, then finds the object named Blast01_lightning and stops its particles. As
    /// an iterator it does nothing unless run as a coroutine.
    /// </summary>
    IEnumerator StopSpell()
    {
        yield return new WaitForSeconds(1);
        GameObject.Find("Blast01_lightning").GetComponent<ParticleSystem>().Stop();
    }


    protected override void DoRun()
    {
        gameManager.audioManager.SkillSound(id, playerPosition);

        if (playerPosition == "left")
        {
            // Stopping, moving to the origin and playing again, in this order, restarts the effect
            // from the caster instead of continuing the previous cast.
            effectObjectParticleSystemLeft.Stop();
            effectObjectLeft.transform.localPosition = new Vector3(0, 0, 0);
            effectObjectParticleSystemLeft.Play();
            effectObjectSpellProjectileLeft.StartMove();

        } else
        {
            effectObjectParticleSystemRight.Stop();
            effectObjectRight.transform.localPosition = new Vector3(0, 0, 0);
            effectObjectParticleSystemRight.Play();
            effectObjectSpellProjectileRight.StartMove();
        }
    }


    public override void SpellReachedWall(GameObject impactObject, string _playerPosition)
    {
        // A wall impact is treated exactly like a target impact, so the area damage still lands at
        // the wall.
        SpellReachedTarget(impactObject, _playerPosition);
    }


    public override void SpellReachedTarget(GameObject impactObject, string _playerPosition)
    {
        // Uses the side passed in with the impact, not the playerPosition field.
        if (_playerPosition == "left")
        {
            effectObjectParticleSystemLeft.Stop();
        }
        else
        {
            effectObjectParticleSystemRight.Stop();
        }

        // GetDamage is evaluated at impact, so the weapon, level and buffs at that moment decide
        // the damage.
        gameManager.DealDamageToAllEnemiesInRangeFromPosition(impactObject.transform.position, GetDamage(), this, 4);
    }


    public override float GetDamage()
    {
        Item equippedWeapon = GetEquippedWeapon();
    
        if (equippedWeapon != null)
        {
            // Example: a maximum of 30 at level 4 (1.95) gives 58.5. Spirit 40 adds 2, for 60.5
            // before buffs.
            float damage = equippedWeapon.damageMax;
            damage *= this.GetDamageModifierForAbilityLevel(GetAbilityLevel());
            damage += playerStat.spirit * 0.05f;

            float itemDamage = gameManager.GetActiveBuffsAdditionalDamage(damage);

            return damage + itemDamage;
        } else
        {
            // With no weapon the projectile still flies, but it deals 0 damage.
            return 0;
        }
    }

    public override float GetDamageModifier(float baseDamage)
    {
        throw new NotImplementedException();
    }

    private float GetDamageModifierForAbilityLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }
}
