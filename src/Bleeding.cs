/*
 * A damage-over-time status effect whose Tick first runs the base countdown and then deals one hit
 * whenever more than damagesEveryXSecond seconds have passed since the last hit. Begin starts that
 * clock, and each hit moves it forward.
 */
using System;
using I2.Loc;

/*
 * Bleeding: every 2 seconds a hero loses damageAmount, or damageAmountPercentage of its maximum health;
 * an enemy loses damageAmount.
 */
[Serializable]
public class Bleeding : BaseStatusEffect
{
    private float lastDamageTime;
    private int damagesEveryXSecond = 2;

    public Bleeding()
    {
        className = "Bleeding";
        name = LocalizationManager.GetTranslation("StatusEffect/Bleeding");
        remainingTime = 20;
        icon = "red_14";
    }

    public override void Begin()
    {
        base.Begin();
        // Starting the clock here instead of at zero means the first hit comes about 2 seconds
        // after the effect is applied, not on the first frame.
        lastDamageTime = UnityEngine.Time.time;
    }

    public override void Tick()
    {
        base.Tick();

        // The comparison is strict: with lastDamageTime 10, a frame at exactly 12 deals nothing
        // and the next frame after 12 deals the hit.
        if (lastDamageTime + damagesEveryXSecond < UnityEngine.Time.time)
        {
            if (basePlayerManager != null)
            {
                // A flat amount wins, so damageAmountPercentage is read only when damageAmount is
                // 0.
                if (damageAmount != 0)
                {
                    basePlayerManager.Hurt(damageAmount, false);
                }
                else if (damageAmountPercentage != 0)
                {
                    basePlayerManager.HurtPercentage(damageAmountPercentage, false);
                }
            }

            // Enemies take only the flat amount, so an effect with only a percentage never hurts
            // an enemy.
            if (baseEnemy != null && damageAmount != 0)
            {
                baseEnemy.Hurt(damageAmount, null, false, false, false);
            }

            lastDamageTime = UnityEngine.Time.time;
        }
    }
}
