/*
 * Sets three resistances, the translated name, an additionalDropsPercentage of 45 and one
 * additionalDrops entry.
 */
using I2.Loc;
using UnityEngine;

public class OgreWarriorHeavy : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 32;
        resistanceFire = 20;
        resistanceChaos = 10;
        fancyName = LocalizationManager.GetTranslation("Enemy/Ogre Warrior");
        additionalDropsPercentage = 45;
        additionalDrops.Add(30004, 100);
    }

}
