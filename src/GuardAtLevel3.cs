/*
 * Orazio, the guard in level3 (Tombs of the Cruel Wolf Level 2). He gives a health potion (item
 * 7004) on the second row; with a full inventory the row stays until there is room. He gives side
 * quest 3.
 */
using I2.Loc;

public class GuardAtLevel3 : BaseNpc
{
    public GuardAtLevel3(GameManager gameManager) : base(gameManager)
    {
        fancyName = LocalizationManager.GetTranslation("UI/Orazio");
        levelLocation = "Tombs of the Cruel Wolf Level 2";

        talkRows.Add(1, LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel3/Line1"));
        talkRows.Add(2, LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel3/Line2"));
        talkRows.Add(3, LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel3/Line3"));

        talkActions.Add(2, new TalkAction(gameManager, TalkAction.Type.GIVE_ITEM_GUARD_AT_LEVEL_3, itemId: 7004));

        sideQuests.Add(gameManager.sideQuestManager.GetById(3));
    }
}
