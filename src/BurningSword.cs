/*
 * A fire-typed instant strike. It plays the skill sound and passes GetDamage's value to the game
 * manager's closest-enemy damage call, with no critical.
 */
using UnityEngine;
using I2.Loc;
using System;

[System.Serializable]
public class BurningSword : Skill
{
    public BurningSword(GameManager gameManager) : base(gameManager)
    {
        id = 10;
        name = "Burning Sword";
        description = "Deals fire damage";
        image = "skill_atlas_51";
        cooldownInSeconds = 6;
        type = "attack";
        manaCost = 10;
        castTime = 0;
        damageType = DamageType.FIRE;
    }


    protected override void DoRun()
    {
        gameManager.audioManager.SkillSound(id, playerPosition);
        gameManager.DealDamageToClosestEnemyInRange(GetDamage(), casterPlayerTransform, this, false);
    }


    public override float GetDamage()
    {
        // Scales by currentLevel instead of a level table, so a currentLevel of 0 gives 0 damage.
        // Example: power 10 at level 2 gives 15 * 10 * 2 = 300.
        return 15 * playerStat.power * currentLevel;
    }

    public override float GetDamageModifier(float baseDamage)
    {
        throw new NotImplementedException();
    }

    public override void StartCasting(string playerPosition)
    {
    }
}
