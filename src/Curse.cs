using System;
using I2.Loc;

/*
 * Curse: a cursed hero takes 10% more damage and its defense does not count (BasePlayerManager.Hurt);
 * a cursed enemy takes 20% more damage (BaseEnemy.Hurt).
 */
[Serializable]
public class Curse : BaseStatusEffect
{
    public Curse()
    {
        className = "Curse";
        name = LocalizationManager.GetTranslation("StatusEffect/Curse");
        remainingTime = 60;
        icon = "SGI_40";
    }
}
