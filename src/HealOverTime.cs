/*
 * Heal-over-time buff. After the silence check, DoRun registers the buff with the game manager and
 * starts a coroutine hosted on that manager. The coroutine heals all players once per second for
 * 30 ticks. Each tick heals the caster's calculated spirit times a per-level fraction. The skill
 * deals no damage and adds no damage modifier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HealOverTime : Skill
{
    /// <summary>
    /// Per-level fraction of calculated spirit healed per tick, with keys 0 through 8 only; any
    /// other level throws when the coroutine looks it up.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();
    public HealOverTime(GameManager gameManager) : base(gameManager)
    {
        id = 8;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/HealOverTime");
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/HealOverTimeDesc");
        image = "SpellBook01_40";
        cooldownInSeconds = 240f;
        type = "buff";
        manaCost = 45f;
        castTime = 1.2f;
        buffLengthInSeconds = 30f;
        skillType = SkillType.Buff;
        requiredLevel = 7;
        this.maxLevel = 8;

        modifiersForLevel.Add(0, 0.01f);
        modifiersForLevel.Add(1, 0.01f);
        modifiersForLevel.Add(2, 0.02f);
        modifiersForLevel.Add(3, 0.03f);
        modifiersForLevel.Add(4, 0.04f);
        modifiersForLevel.Add(5, 0.045f);
        modifiersForLevel.Add(6, 0.05f);
        modifiersForLevel.Add(7, 0.055f);
        modifiersForLevel.Add(8, 0.06f);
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
            // The coroutine runs on the game manager independently of the buff entry, so each cast
            // starts its own 30-tick loop.
            gameManager.StartCoroutine(HealTick());
        }
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        return modifiersForLevel[level] * 100 + "%";
    }

    private float GetHealAmountForLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }

    public IEnumerator HealTick()
    {
        // The first heal happens immediately and each later one a second apart, so 30 heals span
        // about 29 seconds. The tick count is fixed at 30 and does not read buffLengthInSeconds.
        for (int second = 1; second <= 30; second++)
        {
            // Spirit and level are read on every tick, so changes mid-effect apply to later ticks.
            // Example: calculated spirit 200 at level 4 heals 8 per tick, 240 in total.
            gameManager.HealAllPlayer(playerStat.calculatedSpirit * GetHealAmountForLevel(GetAbilityLevel()));
            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// Returns 0 so this buff contributes no damage change.
    /// </summary>
    public override float GetDamageModifier(float baseDamage)
    {
        return 0f;
    }

    public override float GetDamage()
    {
        return 0f;
    }

    public override void StartCasting(string playerPosition)
    {
    }
}
