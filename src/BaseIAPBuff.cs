/// <summary>
/// Timed purchasable buff whose remaining seconds drop by one per call.
/// </summary>
public abstract class BaseIAPBuff
{
    public string name;
    public string iconImage;
    public int secondsRemaining;
    public int cost;

    public void DecreaseRemainingSeconds()
    {
        secondsRemaining -= 1;
    }
}
