/*
 * Defines a fire area-of-effect skill. The constructor finds one projectile object per side in the
 * scene, and DoRun launches the caster's one. On impact, SpellReachedWall breaks a wooden wall if
 * one was hit and then hands off to SpellReachedTarget. That method stops the side's particles and
 * damages every enemy within range 4 of the impact point. Damage is the weapon's minimum damage
 * scaled by a per-level multiplier, plus 5% of spirit, plus whatever active buffs add. A side is
 * treated as left only when the string equals "left"; any other value takes the right-hand path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class Fireball : Skill
{
    private Transform baseTransform;
    /// <summary>
    /// Maps ability level to a weapon-damage multiplier, with keys 0 through 8 only; looking up any
    /// other level throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();

    public Fireball(GameManager gameManager) : base(gameManager)
    {
        id = 7;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/Fireball");
        image = "red_16";
        cooldownInSeconds = 35f;
        type = "aoe_attack";
        manaCost = 40f;
        castTime = 2.1f;
        damageType = DamageType.FIRE;
        requiredLevel = 5;
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/FireballDesc");

        // Unity's GameObject.Find returns null when no active object has the name, so building
        // this skill needs both projectile objects active in the scene; otherwise the GetComponent
        // calls that follow throw.
        effectObjectLeft = GameObject.Find("Proj01_fire_left");
        effectObjectParticleSystemLeft = effectObjectLeft.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileLeft = effectObjectLeft.GetComponent<SpellProjectile>();

        effectObjectRight = GameObject.Find("Proj01_fire_right");
        effectObjectParticleSystemRight = effectObjectRight.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileRight = effectObjectRight.GetComponent<SpellProjectile>();

        // Each projectile is marked with its side, matching the strings that the impact handlers
        // compare against.
        effectObjectSpellProjectileLeft.playerPosition = "left";
        effectObjectSpellProjectileRight.playerPosition = "right";
        this.maxLevel = 8;

        // Levels 0 and 1 share 2.3, and the values rise to 4.5 at level 8; for example, level 3
        // multiplies weapon damage by 2.9.
        modifiersForLevel.Add(0, 2.3f);
        modifiersForLevel.Add(1, 2.3f);
        modifiersForLevel.Add(2, 2.6f);
        modifiersForLevel.Add(3, 2.9f);
        modifiersForLevel.Add(4, 3.2f);
        modifiersForLevel.Add(5, 3.5f);
        modifiersForLevel.Add(6, 3.8f);
        modifiersForLevel.Add(7, 4.0f);
        modifiersForLevel.Add(8, 4.5f);
    }

    protected override void DoRun()
    {
        gameManager.audioManager.SkillSound(id, playerPosition);
        // The particle system is stopped before it is repositioned and replayed, so a projectile
        // still in flight restarts from its parent's origin instead of continuing.
        if (this.playerPosition == "left")
        {
            effectObjectParticleSystemLeft.Stop(true);
            effectObjectLeft.transform.localPosition = new Vector3(0f, 0f, 0f);
            effectObjectParticleSystemLeft.Play(true);
            effectObjectSpellProjectileLeft.StartMove();
        }
        else
        {
            effectObjectParticleSystemRight.Stop(true);
            effectObjectRight.transform.localPosition = new Vector3(0f, 0f, 0f);
            effectObjectParticleSystemRight.Play(true);
            effectObjectSpellProjectileRight.StartMove();
        }
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        // Converts the multiplier to a percentage string, for example level 2 gives 2.6 × 100; it
        // throws for levels outside 0–8, like the damage lookup.
        return modifiersForLevel[level] * 100f + "%";
    }

    private float GetDamageModifierForAbilityLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }

    public override void SpellReachedWall(GameObject impactObject, string _playerPosition)
    {
        // Only a wooden wall reacts here; any other wall simply falls through to the area damage.
        if (impactObject.GetComponent<BreakableWoodWall>() != null)
        {
            impactObject.GetComponent<BreakableWoodWall>().Break();
        }
        
        // A wall hit still explodes, so area damage happens at the wall's position as well.
        SpellReachedTarget(impactObject, _playerPosition);
    }

    public override void SpellReachedTarget(GameObject impactObject, string _playerPosition)
    {
        if (_playerPosition == "left")
        {
            effectObjectParticleSystemLeft.Stop(true);
        }
        else
        {
            effectObjectParticleSystemRight.Stop(true);
        }
        // Damage is computed at impact time, not at cast time, so changes to level, stats or buffs
        // during flight count; 4 is the radius passed to the area search.
        gameManager.DealDamageToAllEnemiesInRangeFromPosition(impactObject.transform.position, GetDamage(), this, 4);
    }

    public override float GetDamage()
    {
        // Worked example: damageMin 10 at level 2 gives 26, and spirit 40 adds 2 for 28 before
        // buffs. With no weapon the result is 0 and buffs add nothing.
        Item item = GetEquippedWeapon();

        if(item != null)
        {
            float damage = item.damageMin;
            damage *= GetDamageModifierForAbilityLevel(GetAbilityLevel());
            damage += playerStat.spirit * 0.05f;

            float additionalDamage = gameManager.GetActiveBuffsAdditionalDamage(damage);

            return damage + additionalDamage;
        }
        return 0;
    }
}
