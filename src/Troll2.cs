/*
 * Sets all five resistances to zero, along with the translated name, the TROLL race and one
 * additionalDrops entry. It matches Troll4 except for the name.
 */
using I2.Loc;
using UnityEngine;

public class Troll2 : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 0;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 0;
        resistanceWater = 0;
        fancyName = LocalizationManager.GetTranslation("Enemy/Green Troll");
        raceType = RaceType.TROLL;
        additionalDropsPercentage = 40;
        additionalDrops.Add(10007, 100);
    }

}
