/*
 * Sets physical and fire resistances, the translated name and drops, and a statusEffectChance of
 * 20 with Bleeding as the only effect in statusEffectsToCast.
 */
using I2.Loc;
using UnityEngine;

public class OgreWarriorAxe : BaseEnemy
{
    public override void SetUp()
    {

        resistancePhysical = 20;
        resistanceFire = 15;
        fancyName = LocalizationManager.GetTranslation("Enemy/Heavy Ogre");
        additionalDropsPercentage = 55;
        additionalDrops.Add(30004, 100);

        statusEffectChance = 20;
        statusEffectsToCast.Add("Bleeding");
    }

}
