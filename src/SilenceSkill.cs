/*
 * Applies a Silence status effect to the enemy closest to the caster, for 25, 30 or 45 seconds by
 * ability level. A silenced caster only gets a floating message and a chat line. When no enemy is
 * found, the cast plays its sound and does nothing else. When the enemy refuses the effect, a
 * "Resisted" message is shown.
 */
using System;
using UnityEngine;
[Serializable]
public class SilenceSkill : Skill
{
    public SilenceSkill(GameManager gameManager) : base(gameManager)
    {
        id = 19;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/SilenceSkill");
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/SilenceSkillDesc");
        image = "SGI_38";
        cooldownInSeconds = 65f;
        type = "attack";
        manaCost = 15f;
        castTime = 1f;
        maxLevel = 3;
    }

    private int GetDurationForAbilityLevel()
    {
        // Levels 1 to 3 map explicitly; any other level, including 0, gets 25 seconds.
        int abilityLevel = GetAbilityLevel();
        if (abilityLevel == 1) { return 25; }
        if (abilityLevel == 2) { return 30; }
        if (abilityLevel == 3) { return 45; }
        return 25;
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        // Display text for the duration; levels 0, 1 and anything outside 0–3 read "25".
        if (level == 0) { return "25"; }
        if (level == 1) { return "25"; }
        if (level == 2) { return "30"; }
        if (level == 3) { return "45"; }
        return "25";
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
            // The sound has already played, so it is heard even when this lookup finds no enemy.
            BaseEnemy closestEnemy = gameManager.GetClosestEnemy(casterPlayerTransform);
            if (closestEnemy != null)
            {                
                BaseStatusEffect statusEffect = new Silence();
                // The duration is set before the effect is offered to the enemy.
                statusEffect.remainingTime = GetDurationForAbilityLevel();

                var successfullyPlaced = closestEnemy.AddNegativeStatusEffect(statusEffect);
                if (!successfullyPlaced)
                {
                    FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Resisted") + ": " + I2.Loc.LocalizationManager.GetTranslation("Skill/SilenceSkill"), 1.5f);
                }
            }
        }
    }

    /// <summary>
    /// Empty override; starting a cast has no effect.
    /// </summary>
    public override void StartCasting(string playerPosition)
    {
    }
}
