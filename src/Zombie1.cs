/*
 * Gives earth and water resistance 50 and the others zero, plus the ZOMBIE race and drops. It sets
 * a statusEffectChance of 50 with only Poisoned to cast and
 * statusEffectPoisionDamageAmountPercentage at 1.
 */
using I2.Loc;
using UnityEngine;

public class Zombie1 : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 0;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 50;
        resistanceWater = 50;

        fancyName = LocalizationManager.GetTranslation("Enemy/Infected zombie");
        raceType = RaceType.ZOMBIE;
        additionalDropsPercentage = 50;
        additionalDrops.Add(10008, 100);

        statusEffectPoisionDamageAmountPercentage = 1f;
        statusEffectChance = 50f;
        statusEffectsToCast.Add("Poisoned");

    }

}
