/*
 * A self buff. Unless the caster is silenced, it plays the skill sound and hands itself to the
 * game manager's AddBuff for the caster's side. It carries a 10-second length and the power and
 * dexterity entries set in its constructor.
 */
using UnityEngine;
using I2.Loc;
using System;

[System.Serializable]
public class Defy : Skill
{
    public Defy(GameManager gameManager) : base(gameManager)
    {
        id = 5;
        name = "Defy";
        description = "+30% power, +20% dexterity";
        image = "skill_atlas_72";
        cooldownInSeconds = 30;
        manaCost = 10;
        castTime = 0;
        buffLengthInSeconds = 10;
        skillType = SkillType.Buff;
        // Stored as fractions (0.3 for the described 30%), unlike Dream, which writes its luck
        // boost as the multiplier 1.3.
        statModifiers["power"] = 0.3f;
        statModifiers["dexterity"] = 0.2f;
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
        gameManager.AddBuff(this, playerPosition);
    }


    public override float GetDamage()
    {
        return 0;
    }

    public override float GetDamageModifier(float baseDamage)
    {
        return 0;
    }

    public override void StartCasting(string playerPosition)
    {
        throw new NotImplementedException();
    }
}
