/*
 * Sets the cyclops warrior's resistances, the highest being fire at 80, and its localized display
 * name.
 */
using UnityEngine;
using I2.Loc;

public class CyclopsWarrior : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 40;
        resistanceFire = 80f;
        resistanceChaos = 20f;

        fancyName = LocalizationManager.GetTranslation("Enemy/Cyclops Warrior");
    }
}
