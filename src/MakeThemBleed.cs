/*
 * Melee-style attack with a one-second cast time and no maxLevel set here. After the silence
 * check, DoRun deals direct damage to the closest enemy in range. It then looks up the closest
 * enemy to the caster in a separate call and tries to apply Bleeding to it. The bleed amount is
 * derived from the weapon's minimum damage. A refused effect produces a "Resisted" floating
 * message. Direct damage uses the weapon's maximum damage, a level multiplier, 6% of power and
 * active-buff bonuses.
 */
using System;
using UnityEngine;
[Serializable]
public class MakeThemBleed : Skill
{
    public MakeThemBleed(GameManager gameManager) : base(gameManager)
    {
        id = 10;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/MakeThemBleed");
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/MakeThemBleedDesc");
        image = "red_14";
        cooldownInSeconds = 55f;
        type = "attack";
        manaCost = 35f;
        castTime = 1f;
    }

    private float GetDamageModifierForAbilityLevel()
    {
        // Levels 1 to 4 map explicitly; every other level, including 0 and anything above 4, gets
        // 1.3.
        int abilityLevel = GetAbilityLevel();
        if (abilityLevel == 1) { return 0.9f; }
        if (abilityLevel == 2) { return 0.95f; }
        if (abilityLevel == 3) { return 1.1f; }
        if (abilityLevel == 4) { return 1.2f; }
        return 1.3f;
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        // Display strings for the multiplier; level 0 reads "90%" and any level from 5 up reads
        // "130%".
        if (level == 0) { return "90%"; }
        if (level == 1) { return "90%"; }
        if (level == 2) { return "95%"; }
        if (level == 3) { return "110%"; }
        if (level == 4) { return "120%"; }
        return "130%";
    }

    protected override void DoRun()
    {
        if (IsSilenced())
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
        }
        else
        {
            gameManager.audioManager.SkillSound(id, playerPosition);
            // Damage is dealt before the bleed lookup, and the bleed target comes from
            // GetClosestEnemy rather than from this call.
            gameManager.DealDamageToClosestEnemyInRange(GetDamage(), casterPlayerTransform, this, false);
            BaseEnemy closestEnemy = gameManager.GetClosestEnemy(casterPlayerTransform);
            if (closestEnemy != null)
            {
                Item weapon = GetEquippedWeapon();
                BaseStatusEffect statusEffect = new Bleeding();
                // Example: damageMin 13 gives a bleed amount of 2; without a weapon the effect is
                // still applied, with amount 0.
                statusEffect.damageAmount = weapon != null ? weapon.damageMin / 6.5f : 0f;
                var successfullyPlaced = closestEnemy.AddNegativeStatusEffect(statusEffect);
                // A false return means the enemy did not accept the effect, and the only feedback
                // is the floating text.
                if (!successfullyPlaced)
                {
                    FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Resisted") + ": " + I2.Loc.LocalizationManager.GetTranslation("Skill/MakeThemBleed"), 1.5f);
                }
            }
        }
    }
    public override float GetDamage()
    {

        Item weapon = GetEquippedWeapon();
        // Damage is based on weapon damage and ability level.
        if(weapon != null)
        {
            // Example: damageMax 20 at level 3 gives 22, and power 50 adds 3 for 25; buffs are
            // then computed from that 25. With no weapon the result is 0.
            float damage = weapon.damageMax;
            damage *= GetDamageModifierForAbilityLevel();
            damage += playerStat.power * 0.06f;
            float additionalDamage = gameManager.GetActiveBuffsAdditionalDamage(damage);

            return damage + additionalDamage;
        }
        return 0;
    }

    /// <summary>
    /// Empty override; nothing happens when casting starts.
    /// </summary>
    public override void StartCasting(string playerPosition)
    {
    }
}
