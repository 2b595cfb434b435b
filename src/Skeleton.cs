/*
 * Sets the resistances, which match OgreWarrior's, along with the translated name, the SKELTON
 * race and one additionalDrops entry at an additionalDropsPercentage of 50.
 */
using I2.Loc;

public class Skeleton : BaseEnemy
{

    public override void SetUp()
    {
        resistancePhysical = 21;
        resistanceFire = 100;
        resistanceChaos = 90;
        fancyName = LocalizationManager.GetTranslation("Enemy/Skeleton Warrior");

        raceType = RaceType.SKELTON;
        additionalDropsPercentage = 50;
        additionalDrops.Add(10003,100);
    }
}
