using System;
using I2.Loc;

/*
 * Drop chance: the chance that a killed enemy drops loot grows by damageAmountPercentage percent
 * (BasePlayerManager.GetAdditionalDropChance, read by BaseEnemy for the left hero).
 */
[Serializable]
public class DropChance : BaseStatusEffect
{
    public DropChance()
    {
        className = "DropChance";
        name = LocalizationManager.GetTranslation("StatusEffect/DropChance");
        type = Type.POSITIVE;
        remainingTime = 600;
        icon = "yellow_22";
    }
}
