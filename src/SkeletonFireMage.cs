/*
 * Configures a MAGIC attacker with a stopping distance of 15, aggressive distances of 20 and 25,
 * and an attackable distance of 6.5. Only its translated name differs from SkeletonFrostMage.
 */
using I2.Loc;
using UnityEngine;

public class SkeletonFireMage : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 31;
        resistanceFire = 30;
        resistanceChaos = 20;
        attackType = AttackType.MAGIC;
        originalAgentStoppingDistanceForRangedAttack = agentStoppingDistanceForRangedAttack = 15;
        startAggressiveDistance = 20;
        endAggressiveDistance = 25;
        attackableFromDistance = 6.5f;

        fancyName = LocalizationManager.GetTranslation("Enemy/Skeleton Fire Mage");
        raceType = RaceType.SKELTON;
        additionalDropsPercentage = 40;
        additionalDrops.Add(10003,100);
    }

}
