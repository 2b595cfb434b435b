/*
 * Configures the black skeleton warrior enemy in SetUp: three resistances, a localized display
 * name, skeleton race, and additionalDropsPercentage 70 with one additionalDrops entry.
 */
using UnityEngine;
using static BaseEnemy;
using I2.Loc;

public class BlackSkeleton : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 31f;
        resistanceFire = 30f;
        resistanceChaos = 20f;

        fancyName = LocalizationManager.GetTranslation("Enemy/Black Skeleton Warrior");
        raceType = RaceType.SKELTON;

        additionalDropsPercentage = 70;
        additionalDrops.Add(10003, 100);
    }
}
