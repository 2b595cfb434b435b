/*
 * Uses Zombie1's resistances, race and drops, but puts Blind, Weak and Silence in
 * statusEffectsToCast at a statusEffectChance of 50. No poison percentage is set here.
 */
using I2.Loc;
using UnityEngine;

public class Zombie2 : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 0;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 50;
        resistanceWater = 50;

        fancyName = LocalizationManager.GetTranslation("Enemy/Zombie");
        raceType = RaceType.ZOMBIE;
        additionalDropsPercentage = 50;
        additionalDrops.Add(10008, 100);

        statusEffectChance = 50;
        statusEffectsToCast.Add("Blind");        
        statusEffectsToCast.Add("Weak");
        statusEffectsToCast.Add("Silence");
    }

}
