/*
 * Configures an obsidian golem enemy: physical resistance 40 and all other resistances 0, golem
 * race, additionalDropsPercentage 60 with two drop entries, and status effect chance 30 with
 * Bleeding and Blind in its list.
 */
using UnityEngine;
using I2.Loc;
using static BaseEnemy;

public class GolemObsidian : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 40f;
        resistanceFire = 0f;
        resistanceChaos = 0f;
        resistanceEarth = 0f;
        resistanceWater = 0f;

        fancyName = LocalizationManager.GetTranslation("Enemy/Obsidian Golem");
        raceType = RaceType.GOLEM;

        additionalDropsPercentage = 60;
        additionalDrops.Add(10004, 20);
        additionalDrops.Add(10005, 100);

        statusEffectChance = 30;
        statusEffectsToCast.Add("Bleeding");
        statusEffectsToCast.Add("Blind");
    }
}
