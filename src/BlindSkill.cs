/*
 * Puts a Blind status effect on the enemy closest to the caster, unless the caster is silenced.
 * The duration comes from the ability level: 25, 35 or 45. The enemy's AddNegativeStatusEffect
 * decides whether the effect lands, and a refusal shows a "Resisted" floating text.
 * GetModifierDescriptionForLevel returns the same durations as text.
 */
using UnityEngine;
using I2.Loc;
using System;

[System.Serializable]
public class BlindSkill : Skill
{
    public BlindSkill(GameManager gameManager) : base(gameManager)
    {
        id = 20;
        name = LocalizationManager.GetTranslation("Skill/BlindSkill");
        description = LocalizationManager.GetTranslation("Skill/BlindSkillDesc");
        image = "SpellBook07_04";
        cooldownInSeconds = 75;
        type = "attack";
        manaCost = 35;
        castTime = 1f;

        maxLevel = 3;
    }


    /// <summary>
    /// Any level other than 1 to 3, including 0, falls back to 25.
    /// </summary>
    private int GetDurationForAbilityLevel()
    {
        int abilityLevel = GetAbilityLevel();

        if (abilityLevel == 1) return 25;
        if (abilityLevel == 2) return 35;
        if (abilityLevel == 3) return 45;

        return 25;
    }


    public override string GetModifierDescriptionForLevel(int level)
    {
        if (level == 0) return "25";
        if (level == 1) return "25";
        if (level == 2) return "35";
        if (level == 3) return "45";

        return "25";
    }


    protected override void DoRun()
    {
        // Silence ends the cast before any sound plays.
        if (IsSilenced())
        {
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
            return;
        }

        gameManager.audioManager.SkillSound(id, playerPosition);

        BaseEnemy enemy = gameManager.GetClosestEnemy(this.casterPlayerTransform);
        // With no enemy found, the cast produces only the sound.
        if (enemy != null)
        {
            BaseStatusEffect blind = new Blind();
            // The duration is set before the effect is handed over, so the enemy receives it
            // already filled in.
            blind.remainingTime = GetDurationForAbilityLevel();

            bool successfullyPlaced = enemy.AddNegativeStatusEffect(blind);
            if (!successfullyPlaced)
            {
                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/Resisted") + ": " + LocalizationManager.GetTranslation("Skill/BlindSkill"), 1.5f);
            }
        }
    }


    public override float GetDamage()
    {
        throw new NotImplementedException();
    }

    public override float GetDamageModifier(float baseDamage)
    {
        throw new NotImplementedException();
    }

    public override void StartCasting(string playerPosition)
    {
    }
}
