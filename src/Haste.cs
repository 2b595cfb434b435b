using System;
using I2.Loc;

/*
 * Haste: the hero's skill cooldowns are divided by 1.3 (AttackButton).
 */
[Serializable]
public class Haste : BaseStatusEffect
{
    public Haste()
    {
        className = "Haste";
        name = LocalizationManager.GetTranslation("StatusEffect/Haste");
        type = Type.POSITIVE;
        remainingTime = 20;
        icon = "SpellBookPage09_39";
    }
}
