/*
 * Rath Highrock, the guard near the blacksmith in level1. He gives side quests 1, 2, 4, 8, 10 and 11.
 */
using I2.Loc;

public class GuardAtLevel1 : BaseNpc
{
    /// <summary>
    /// The quests below come from the sideQuestManager of the gameManager passed in, not from
    /// GameManager.instance.
    /// </summary>
    public GuardAtLevel1(GameManager gameManager) : base(gameManager)
    {
        fancyName = LocalizationManager.GetTranslation("UI/Rath Highrock");
        levelLocation = "Near the blacksmith";

        // Both rows are plain talk: this NPC adds no talkActions for any row key.
        talkRows.Add(1, LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel1/Line1"));
        talkRows.Add(2, LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel1/Line2"));

        // The list keeps the order in which the quests are added here: 1, 2, 4, 8, 10, 11.
        sideQuests.Add(gameManager.sideQuestManager.GetById(1));
        sideQuests.Add(gameManager.sideQuestManager.GetById(2));
        sideQuests.Add(gameManager.sideQuestManager.GetById(4));
        sideQuests.Add(gameManager.sideQuestManager.GetById(8));
        sideQuests.Add(gameManager.sideQuestManager.GetById(10));
        sideQuests.Add(gameManager.sideQuestManager.GetById(11));
    }
}
