/*
 * Sets the resistances, the translated Spider name, the SPIDER race, and an
 * additionalDropsPercentage of 75 with one additionalDrops entry.
 */
using I2.Loc;
using UnityEngine;

public class Spider : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 25;
        resistanceFire = 0;
        resistanceChaos = 40;
        fancyName = LocalizationManager.GetTranslation("Enemy/Spider");
        raceType = RaceType.SPIDER;
        additionalDropsPercentage = 75;
        additionalDrops.Add(10002,100);

    }

}
