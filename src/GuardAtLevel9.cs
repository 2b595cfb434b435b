/*
 * Rodmund, the guard in level9 (Forsaken Tunnels). He gives side quest 9.
 */
using I2.Loc;

public class GuardAtLevel9 : BaseNpc
{
    public GuardAtLevel9(GameManager gameManager) : base(gameManager)
    {
        fancyName = LocalizationManager.GetTranslation("UI/Rodmund");
        levelLocation = "Forsaken Tunnels";

        talkRows.Add(1, LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel9/Line1"));
        talkRows.Add(2, LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel9/Line2"));

        sideQuests.Add(gameManager.sideQuestManager.GetById(9));
    }
}
