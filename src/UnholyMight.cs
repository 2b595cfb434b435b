/*
 * Damage buff that casts instantly and lasts 15 seconds. After the silence check, DoRun plays the
 * sound and registers the buff with the game manager. GetDamageModifier returns a per-level
 * fraction of the damage it is given, between 0.5 and 0.8. GetDamage itself is 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class UnholyMight : Skill
{
    /// <summary>
    /// Ability level to damage fraction, with keys 0 through 8 only; other levels throw
    /// KeyNotFoundException in both the description and the modifier.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();
    public UnholyMight(GameManager gameManager) : base(gameManager)
    {
        id = 11;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/UnholyMight");
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/UnholyMightDesc");
        image = "icon_64x64_56";
        cooldownInSeconds = 55f;
        type = "buff";
        manaCost = 16f;
        castTime = 0f;
        buffLengthInSeconds = 15f;
        skillType = SkillType.Buff;
        requiredLevel = 1;
        maxLevel = 8;
        modifiersForLevel.Add(0, 0.5f);
        modifiersForLevel.Add(1, 0.5f);
        modifiersForLevel.Add(2, 0.55f);
        modifiersForLevel.Add(3, 0.6f);
        modifiersForLevel.Add(4, 0.65f);
        modifiersForLevel.Add(5, 0.7f);
        modifiersForLevel.Add(6, 0.74f);
        modifiersForLevel.Add(7, 0.76f);
        modifiersForLevel.Add(8, 0.8f);
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        // Example: level 3 yields 0.6 × 100 followed by "%".
        return modifiersForLevel[level] * 100 + "%";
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
            gameManager.AddBuff(this, playerPosition);
        }
    }

    private float GetDamageModifierForLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }
    public override float GetDamageModifier(float baseDamage)
    {
        // The result is the fraction of the base, not base plus fraction; for example, base 100 at
        // level 3 returns 60.
        return baseDamage * GetDamageModifierForLevel(GetAbilityLevel());
    }
    public override float GetDamage()
    {
        // Returns 0 because the buff deals no damage itself.
        return 0f;
    }
}
