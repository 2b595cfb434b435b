/*
 * Poisons the player or enemy that the base status effect is attached to, dealing damage on a
 * fixed interval timed from Unity's game clock.
 */
using System;
using I2.Loc;

[Serializable]
public class Poisoned : BaseStatusEffect
{
	private float lastDamageTime;
	private float additionalDamagePercentagePerTick;
	private float additionalDamagePerTick;
	private int damagesEveryXSecond = 5;

	public Poisoned()
	{
		className = "Poisoned";
		name = LocalizationManager.GetTranslation("StatusEffect/Poisoned");
		remainingTime = 50;
		icon = "green_22";
	}

	public override void Begin()
	{
		base.Begin();
		lastDamageTime = 0;
	}

	public override void Tick()
	{
		base.Tick();

		// A hit lands once Time.time passes lastDamageTime plus 5. Begin resets lastDamageTime to
		// 0, so the first qualifying Tick normally hits at once: an effect started at time 100
		// hits at 100, then on the first Tick after 105.
		if (lastDamageTime + damagesEveryXSecond < UnityEngine.Time.time)
		{
			if (basePlayerManager != null)
			{
				// Flat damage takes precedence over percentage damage for players, and enemies
				// only ever take flat damage.
				if (damageAmount != 0)
				{
					basePlayerManager.Hurt(damageAmount, false);
				}
				else if (damageAmountPercentage != 0)
				{
					// The percentage grows by 0.7 after each hit, so a base of 2 deals 2, then
					// 2.7, then 3.4.
					basePlayerManager.HurtPercentage(damageAmountPercentage + additionalDamagePercentagePerTick, false);
					additionalDamagePercentagePerTick += 0.7f;
				}
			}

			if (baseEnemy != null && damageAmount != 0)
			{
				baseEnemy.Hurt(damageAmount, null, false, false, false);
			}

			lastDamageTime = UnityEngine.Time.time;
		}
	}
}
