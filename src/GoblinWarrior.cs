/*
 * Configures the Goblin Warrior enemy: earth and water resistance 50, the other three resistances
 * 0, goblin race, and additionalDropsPercentage 50 with one drop entry.
 */
using UnityEngine;
using I2.Loc;
using static BaseEnemy;

public class GoblinWarrior : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 0f;
        resistanceFire = 0f;
        resistanceChaos = 0f;
        resistanceEarth = 50f;
        resistanceWater = 50f;

        fancyName = LocalizationManager.GetTranslation("Enemy/Goblin Warrior");
        raceType = RaceType.GOBLIN;

        additionalDropsPercentage = 50;
        additionalDrops.Add(10006, 100);
    }
}
