/*
 * Configures the Goblin Guard enemy: physical resistance 10, all other resistances 0, goblin race,
 * and additionalDropsPercentage 50 with one additionalDrops entry.
 */
using UnityEngine;
using I2.Loc;
using static BaseEnemy;

public class GoblinWarrior2 : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 10f;
        resistanceFire = 0f;
        resistanceChaos = 0f;
        resistanceEarth = 0f;
        resistanceWater = 0f;

        fancyName = LocalizationManager.GetTranslation("Enemy/Goblin Guard");
        raceType = RaceType.GOBLIN;

        additionalDropsPercentage = 50;
        additionalDrops.Add(10006, 100);
    }
}
