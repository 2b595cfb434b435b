/*
 * Defense buff that casts instantly and lasts 30 seconds. DoRun has no silence check: it always
 * plays the sound and registers the buff. GetStatModifier records the current multiplier under
 * "defense" in statModifiers. It then overwrites the passed stat's defense with calculated defense
 * times that multiplier and returns the same object.
 */
using System;
using UnityEngine;
[Serializable]
public class StoneSkin : Skill
{
    public StoneSkin(GameManager gameManager) : base(gameManager)
    {
        id = 17;
        name = "TODO!!! Stone Skin";
        description = "Buff. +<color=#ff3300ff>{0}</color>% defense for 30 seconds.";
        image = "skill_atlas_125";
        cooldownInSeconds = 120f;
        type = "buff";
        manaCost = 30f;
        castTime = 0f;
        buffLengthInSeconds = 30f;
        skillType = SkillType.Buff;
        requiredLevel = 1;
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        // Display strings; levels 0, 4 and every other unlisted level read "150%".
        if (level == 1) { return "70%"; }
        if (level == 2) { return "90%"; }
        if (level == 3) { return "120%"; }
        if (level == 4) { return "150%"; }
        return "150%";
    }

    protected override void DoRun()
    {
        gameManager.audioManager.SkillSound(id, playerPosition);
        gameManager.AddBuff(this, playerPosition);
    }

    private float GetDefenseModifierForLevel()
    {
        // Levels 1 to 3 map explicitly; any other level, including 0, uses 1.5.
        int abilityLevel = GetAbilityLevel();
        if (abilityLevel == 1) { return 0.7f; }
        if (abilityLevel == 2) { return 0.9f; }
        if (abilityLevel == 3) { return 1.2f; }
        return 1.5f;
    }
    public override float GetDamage()
    {
        return 0f;
    }
    public override Stat GetStatModifier(Stat baseStat)
    {
        statModifiers["defense"] = GetDefenseModifierForLevel();
        // The integer cast truncates toward zero; for example, calculated defense 45 at level 2
        // gives 40.5, stored as 40.
        baseStat.defense = (int)(baseStat.calculatedDefense * GetDefenseModifierForLevel());
        return baseStat;
    }
}
