/*
 * Sets the TRAINING_DUMMY attack type, which EnemyCollisionCheck skips when it counts nearby
 * enemies, and a start aggressive distance of zero.
 */
using I2.Loc;

/// <summary>
/// TrainingDummy behaviour
/// </summary>
public class TrainingDummy : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 10;
        resistanceFire = 10;
        resistanceChaos = 10;
        fancyName = LocalizationManager.GetTranslation("Enemy/Training Dummy");
        attackType = AttackType.TRAINING_DUMMY;
        startAggressiveDistance = 0f;
    }

}
