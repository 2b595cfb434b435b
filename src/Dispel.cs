/*
 * Unless the caster is silenced, plays the skill sound and calls DispelCasted on the caster side's
 * player manager. It passes a count of 1 to 3 taken from the ability level.
 * GetModifierDescriptionForLevel shows the same counts as text.
 */
using UnityEngine;
using I2.Loc;
using System;

[System.Serializable]
public class Dispel : Skill
{
    public Dispel(GameManager gameManager) : base(gameManager)
    {
        id = 18;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/Dispel");
        image = "violet_21";
        cooldownInSeconds = 15;
        type = "attack";
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/DispelDesc");
        manaCost = 30;

        maxLevel = 3;
    }


    protected override void DoRun()
    {
        if (IsSilenced())
        {
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
            return;
        }

        gameManager.audioManager.SkillSound(id, playerPosition);

        // Any position other than "left" goes to the right player manager.
        if (playerPosition == "left")
        {
            gameManager.leftPlayerManager.DispelCasted(GetRemoveAmountForLevel());
        }
        else
        {
            gameManager.rightPlayerManager.DispelCasted(GetRemoveAmountForLevel());
        }
    }


    public override string GetModifierDescriptionForLevel(int level)
    {
        if (level == 0) return "1";
        if (level == 1) return "1";
        if (level == 2) return "2";
        if (level == 3) return "3";

        return "3";
    }


    /// <summary>
    /// Levels 1 to 3 return their own number. Any other level, 0 included, returns 3, while the
    /// description shows 1 for level 0.
    /// </summary>
    private int GetRemoveAmountForLevel()
    {
        int abilityLevel = GetAbilityLevel();

        if (abilityLevel == 1) return 1;
        if (abilityLevel == 2) return 2;
        if (abilityLevel == 3) return 3;

        return 3;
    }


    public override float GetDamageModifier(float baseDamage)
    {
        throw new NotImplementedException();
    }

    public override void StartCasting(string playerPosition)
    {
    }

    public override float GetDamage()
    {
        throw new NotImplementedException();
    }
}
