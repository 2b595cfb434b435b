/*
 * Sets the physical, fire and chaos resistances and the translated name shown for this enemy.
 */
using I2.Loc;
using UnityEngine;

public class Mutant : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 50;
        resistanceFire = 5;
        resistanceChaos = 10;
        fancyName = LocalizationManager.GetTranslation("Enemy/Eternal Howler");
    }
}
