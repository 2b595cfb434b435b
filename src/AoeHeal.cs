/*
 * Heals through the game manager's HealAllPlayer. DoRun plays the skill sound, heals by the
 * caster's calculated power times a per-level multiplier, then stops the heal particle effect on
 * the caster's side. The constructor finds both side effect objects in the scene once. It also
 * fills the level table that both the heal amount and the level description read.
 */
using UnityEngine;
using I2.Loc;
using System;
using System.Collections.Generic;

[System.Serializable]
public class AoeHeal : Skill
{
    /// <summary>
    /// Maps ability levels 0 to 8 to a heal multiplier. Reading a level outside that range throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();


    public AoeHeal(GameManager gameManager) : base(gameManager)
    {
        id = 2;
        name = LocalizationManager.GetTranslation("Skill/AoeHeal");
        image = "icon_64x64_137";
        cooldownInSeconds = 55;
        type = "aoe_heal";
        manaCost = 20;
        castTime = 3.5f;
        requiredLevel = 1;
        description = LocalizationManager.GetTranslation("Skill/AoeHealDesc");
        effectObjectLeft = GameObject.Find("SubShield01_heal_globe_left");
        effectObjectParticleSystemLeft = effectObjectLeft.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileLeft = effectObjectLeft.GetComponent<SpellProjectile>();

        effectObjectRight = GameObject.Find("SubShield01_heal_globe_right");
        effectObjectParticleSystemRight = effectObjectRight.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileRight = effectObjectRight.GetComponent<SpellProjectile>();

        maxLevel = 8;
        // Level 0 shares level 1's value, so an unlevelled skill still heals at the base rate.
        modifiersForLevel.Add(0, 0.5f);
        modifiersForLevel.Add(1, 0.5f);
        modifiersForLevel.Add(2, 0.55f);
        modifiersForLevel.Add(3, 0.6f);
        modifiersForLevel.Add(4, 0.65f);
        modifiersForLevel.Add(5, 0.7f);
        modifiersForLevel.Add(6, 0.73f);
        modifiersForLevel.Add(7, 0.76f);
        modifiersForLevel.Add(8, 0.8f);
    }


    public override string GetModifierDescriptionForLevel(int level)
    {
        // Scales the fraction for display, so level 3's 0.6 reads as 60 followed by a percent
        // sign.
        return (modifiersForLevel[level] * 100) + "%";
    }


    protected override void DoRun()
    {
        gameManager.audioManager.SkillSound(id, this.playerPosition);
        // For example, a calculatedPower of 100 at level 4 (0.65) heals by 65.
        gameManager.HealAllPlayer(playerStat.calculatedPower * GetHealAmountForLevel(GetAbilityLevel()));

        // Any position other than "left" is treated as the right side.
        if (playerPosition == "left")
        {
            effectObjectParticleSystemLeft.Stop();
        }
        else
        {
            effectObjectParticleSystemRight.Stop();
        }
    }


    private float GetHealAmountForLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }


    public override float GetDamage()
    {
        return 0;
    }

    public override float GetDamageModifier(float baseDamage)
    {
        throw new NotImplementedException();
    }
}
