/*
 * Kikdrad Greyflayer, the blacksmith of level1. He trades, tells why he works down here (diary
 * entry 2), hands over the first artifact (diary entry 6) and gives side quests 5, 6 and 7.
 */
using I2.Loc;

public class Blacksmith : BaseNpc
{
    public Blacksmith(GameManager gameManager) : base(gameManager)
    {
        fancyName = LocalizationManager.GetTranslation("UI/Kikdrad Greyflayer");
        levelLocation = "Blacksmith";
        canTrade = true;

        talkRows.Add(1, ScriptLocalization.NpcTalk_Blacksmith.Line1);
        talkRows.Add(2, LocalizationManager.GetTranslation("NpcTalk/Blacksmith/Line2"));
        talkRows.Add(3, LocalizationManager.GetTranslation("NpcTalk/Blacksmith/Line3"));
        talkRows.Add(4, LocalizationManager.GetTranslation("NpcTalk/Blacksmith/Line4"));

        talkActions.Add(2, new TalkAction(gameManager, TalkAction.Type.TALK_BLACKSMITH_WHY_ARE_YOU_HERE));
        talkActions.Add(3, new TalkAction(gameManager, TalkAction.Type.GIVE_ARTIFACT_BLACKSMITH, artifactId: 1));

        sideQuests.Add(gameManager.sideQuestManager.GetById(5));
        sideQuests.Add(gameManager.sideQuestManager.GetById(6));
        sideQuests.Add(gameManager.sideQuestManager.GetById(7));
    }
}
