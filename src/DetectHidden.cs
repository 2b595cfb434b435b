/*
 * A self buff that needs character level 7. Unless the caster is silenced, it plays its sound and
 * registers itself with the game manager's AddBuff. Its length comes from the ability level
 * through GetBuffLengthInSeconds instead of the fixed buffLengthInSeconds of 70.
 * GetModifierDescriptionForLevel shows the lengths as text.
 */
using System;
using I2.Loc;

[Serializable]
public class DetectHidden : Skill
{
    public DetectHidden(GameManager gameManager) : base(gameManager)
    {
        id = 16;
        name = LocalizationManager.GetTranslation("Skill/DetectHidden");
        description = LocalizationManager.GetTranslation("Skill/DetectHiddenDesc");
        image = "SpellBook01_01";
        cooldownInSeconds = 150;
        type = "buff";
        manaCost = 60;
        castTime = 0;
        buffLengthInSeconds = 70;
        skillType = SkillType.Buff;

        requiredLevel = 7;
    }


    protected override void DoRun()
    {
        if (this.IsSilenced()) {
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
            return;
        }

        this.gameManager.audioManager.SkillSound(this.id, this.playerPosition);
        this.gameManager.AddBuff(this, this.playerPosition);
    }


    /// <summary>
    /// Callers of this override get the per-level length, not the 70 set in the constructor.
    /// </summary>
    public override float GetBuffLengthInSeconds()
    {
        return GetBuffLength();
    }


    public override string GetModifierDescriptionForLevel(int level)
    {
        // Level 0 shows 70, although GetBuffLength returns 150 for level 0.
        if (level == 0) return "70";
        if (level == 1) return "70";
        if (level == 2) return "90";
        if (level == 3) return "130";
        if (level == 4) return "150";
        return "150";
    }


    /// <summary>
    /// Levels 1 to 4 give 70, 90, 130 and 150 seconds. Any other level, 0 included, gives 150.
    /// </summary>
    private float GetBuffLength()
    {
        int abilityLevel = this.GetAbilityLevel();

        if (abilityLevel == 1) return 70;
        if (abilityLevel == 2) return 90;
        if (abilityLevel == 3) return 130;
        if (abilityLevel == 4) return 150;

        return 150;
    }


    public override float GetDamage()
    {
        return 0;
    }

    public override void StartCasting(string playerPosition)
    {
        throw new NotImplementedException();
    }

    public override float GetDamageModifier(float baseDamage)
    {
        return 0;
    }
}
