/*
 * Configures this golem enemy with physical resistance 40 and the other four resistances at zero,
 * the GOLEM race, two additionalDrops entries, and a statusEffectChance of 40 for Silence and
 * Weak.
 */
using I2.Loc;
using UnityEngine;

public class GolemWater : BaseEnemy
{ 
    public override void SetUp()
    {
        resistancePhysical = 40;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 0;
        resistanceWater = 0;
        fancyName = LocalizationManager.GetTranslation("Enemy/Golem");
        raceType = RaceType.GOLEM;
        additionalDropsPercentage = 50;
        additionalDrops.Add(10004, 100);
        additionalDrops.Add(10005, 20);

        statusEffectChance = 40;
        statusEffectsToCast.Add("Silence");       
        statusEffectsToCast.Add("Weak");
    }
}
