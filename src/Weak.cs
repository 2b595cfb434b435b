/*
 * Defines the weak status effect with its localized name, its icon key and a remaining time of
 * 120.
 */
using System;
using I2.Loc;

[Serializable]
public class Weak : BaseStatusEffect
{
	public Weak()
	{
		className = "Weak";
		name = LocalizationManager.GetTranslation("StatusEffect/Weak");
		remainingTime = 120;
		icon = "SpellBookPage09_32";
	}
}
