/*
 * Sets resistances of 21, 100 and 90, the translated name, an additionalDropsPercentage of 40 and
 * one additionalDrops entry.
 */
using I2.Loc;
using UnityEngine;

public class OgreWarrior : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 21;
        resistanceFire = 100;
        resistanceChaos = 90;
        fancyName = LocalizationManager.GetTranslation("Enemy/Ogre Brute");
        additionalDropsPercentage = 40;
        additionalDrops.Add(30004, 100);
    }

}
