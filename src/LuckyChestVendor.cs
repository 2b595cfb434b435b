/*
 * Kizmuri Greyflayer, who sells lucky chests. The vendor only talks and trades.
 */
using I2.Loc;

public class LuckyChestVendor : BaseNpc
{
    public LuckyChestVendor(GameManager gameManager) : base(gameManager)
    {
        fancyName = LocalizationManager.GetTranslation("UI/Kizmuri Greyflayer");
        canTrade = true;

        talkRows.Add(1, LocalizationManager.GetTranslation("NpcTalk/LuckyChestVendor/Line1"));
        talkRows.Add(2, LocalizationManager.GetTranslation("NpcTalk/LuckyChestVendor/Line2"));
    }
}
