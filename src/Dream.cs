/*
 * A passive skill needing character level 3. Its statModifiers hold a 1.3 luck entry. Unless the
 * caster is silenced, DoRun hands the skill to the game manager's AddBuff for the caster's side,
 * with a buff length of 0.
 */
using UnityEngine;
using I2.Loc;
using System;

[System.Serializable]
public class Dream : Skill
{
    public Dream(GameManager gameManager) : base(gameManager)
    {
        id = 6;
        name = "Dream";
        description = "+30% to luck. Passive ability.";
        image = "skill_atlas_2";
        cooldownInSeconds = 0;
        manaCost = 0;
        castTime = 0;
        buffLengthInSeconds = 0;
        skillType = SkillType.Passive;
        // Written as the multiplier 1.3, whereas Defy writes its boosts as fractions such as 0.3.
        statModifiers["luck"] = 1.3f;
        requiredLevel = 3;
    } 


    protected override void DoRun()
    {
        if (IsSilenced())
        {
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
            return;
        }

        // Unlike Defy and DetectHidden, no skill sound is played before the buff is added.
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
