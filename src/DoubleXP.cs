/// <summary>
/// Buff preset lasting thirty seconds and costing one gem.
/// </summary>
public class DoubleXP : BaseIAPBuff
{
    public DoubleXP()
    {
        name = "Double experience";
        iconImage = "image1";
        secondsRemaining = 30;
        cost = 1;
    }
}
