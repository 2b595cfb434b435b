using System;
using I2.Loc;

/*
 * Mana regeneration: the hero's mana regeneration grows by damageAmountPercentage percent
 * (BasePlayerManager.GetManaRegenPerSecond).
 */
[Serializable]
public class ManaRegen : BaseStatusEffect
{
    public ManaRegen()
    {
        className = "ManaRegen";
        name = LocalizationManager.GetTranslation("StatusEffect/ManaRegen");
        type = Type.POSITIVE;
        remainingTime = 600;
        icon = "blue_14";
    }
}
