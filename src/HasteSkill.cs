/*
 * Grants the caster a Haste status effect unless the caster is silenced, in which case it only
 * shows a floating message and logs it to chat. The effect lasts 20, 30 or 40 seconds by ability
 * level. It is appended to the matching player manager's active effects and then bound to that
 * player. Cast time is zero and StartCasting is empty, so nothing happens before DoRun.
 */
using System;
using UnityEngine;
[Serializable]
public class HasteSkill : Skill
{
    public HasteSkill(GameManager gameManager) : base(gameManager)
    {
        id = 21;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/HasteSkill");
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/HasteSkillDesc");
        image = "SpellBookPage09_39";
        cooldownInSeconds = 80f;
        type = "attack";
        manaCost = 23f;
        castTime = 0f;
        maxLevel = 3;
    }

    private int GetDurationForAbilityLevel()
    {
        // Levels 1 to 3 map to 20, 30 and 40 seconds; every other level, including 0, falls
        // through to 40.
        int abilityLevel = GetAbilityLevel();
        if (abilityLevel == 1) { return 20; }
        if (abilityLevel == 2) { return 30; }
        if (abilityLevel == 3) { return 40; }
        return 40;
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        // Display text for the duration; levels 0 and 1 read "20", and any level outside 0–3 also
        // reads "20".
        if (level == 0) { return "20"; }
        if (level == 1) { return "20"; }
        if (level == 2) { return "30"; }
        if (level == 3) { return "40"; }
        return "20";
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

            BaseStatusEffect statusEffect = new Haste();
            // The duration is set before the effect is handed to the player, so it is already in
            // place when SetToPlayer runs.
            statusEffect.remainingTime = GetDurationForAbilityLevel();

            if (playerPosition == "left") { gameManager.leftPlayerManager.activeStatusEffects.Add(statusEffect); statusEffect.SetToPlayer(gameManager.leftPlayerManager); }
            else { gameManager.rightPlayerManager.activeStatusEffects.Add(statusEffect); statusEffect.SetToPlayer(gameManager.rightPlayerManager); }
        }
    }

    /// <summary>
    /// Overridden with an empty body, so starting a cast does nothing for this skill.
    /// </summary>
    public override void StartCasting(string playerPosition)
    {
    }
}
