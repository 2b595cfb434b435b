/*
 * Configures a MAGIC attacker that uses the same distances, resistance layout and drops as the
 * fire and frost mages. It adds five effects to statusEffectsToCast at a statusEffectChance of 50.
 */
using I2.Loc;
using UnityEngine;

public class SkeletonDebuffMage : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 25;
        resistanceFire = 50;
        resistanceChaos = 30;
        attackType = AttackType.MAGIC;
        // The chained assignment sets both stopping distances to 15, so the original value starts
        // out equal to the current one.
        originalAgentStoppingDistanceForRangedAttack = agentStoppingDistanceForRangedAttack = 15;
        startAggressiveDistance = 20;
        endAggressiveDistance = 25;
        attackableFromDistance = 6.5f;

        statusEffectChance = 50f;
        statusEffectBleedDamageAmountPercentage = 2f;
        statusEffectsToCast.Add("Bleeding");
        statusEffectsToCast.Add("Blind");
        statusEffectsToCast.Add("Silence");        
        statusEffectsToCast.Add("Weak");
        statusEffectsToCast.Add("Curse");

        fancyName = LocalizationManager.GetTranslation("Enemy/Skeleton Debuff Mage");
        raceType = RaceType.SKELTON;
        additionalDropsPercentage = 40;
        additionalDrops.Add(10003,100);
    }

}
