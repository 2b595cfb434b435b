/*
 * Defines the silence status effect with its localized name, its icon key and a remaining time of
 * 8.
 */
using System;
using I2.Loc;

[Serializable]
public class Silence : BaseStatusEffect
{
	public Silence()
	{
		className = "Silence";
		name = LocalizationManager.GetTranslation("StatusEffect/Silence");
		remainingTime = 8f;
		icon = "SGI_38";
	}
}
