using System;
using I2.Loc;

/*
 * Blind: a blinded hero hits only 10% of its melee attacks (BasicMeleeAttack) and the screen is darkened;
 * a blinded enemy hits 40% instead of 80% (BaseEnemy).
 */
[Serializable]
public class Blind : BaseStatusEffect
{
    public Blind()
    {
        className = "Blind";
        name = LocalizationManager.GetTranslation("StatusEffect/Blind");
        remainingTime = 15;
        icon = "SpellBook07_04";
    }

    public override void Begin()
    {
        base.Begin();

        if (basePlayerManager != null)
        {
            GuiManager.instance.ShowPlayerBlindedOverlay();
        }
    }

    public override void Dispel()
    {
        base.Dispel();

        // The overlay covers the screen of both heroes: it goes away when no other hero's blindness is left
        if (basePlayerManager != null
            && !GameManager.instance.leftPlayerManager.activeStatusEffects.Exists(x => x.className == "Blind" && x != this)
            && !GameManager.instance.rightPlayerManager.activeStatusEffects.Exists(x => x.className == "Blind" && x != this))
        {
            GuiManager.instance.HidePlayerBlindedOverlay();
        }
    }
}
