using System;
using I2.Loc;

/*
 * Critical hit chance: damageAmountPercentage is added to the hero's critical hit chance
 * (BasePlayerManager.GetCriticalHitChance).
 */
[Serializable]
public class CriticalHitChance : BaseStatusEffect
{
    public CriticalHitChance()
    {
        className = "CriticalHitChance";
        name = LocalizationManager.GetTranslation("StatusEffect/CriticalHitChance");
        type = Type.POSITIVE;
        remainingTime = 600;
        icon = "yellow_14";
    }
}
