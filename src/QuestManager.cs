/*
 * The diary. Each entry id has its text under the term "Diary/<id>"; the diary shows the found
 * entries in the order of the list (GameManager puts the newest first), a blank line between them.
 */
using System.Collections.Generic;
using I2.Loc;

public class QuestManager
{
    public QuestManager(GameManager gameManager)
    {
    }

    public string GetFullDiaryUntilId(List<int> foundDiaryEntries)
    {
        List<string> entries = new List<string>();
        foreach (int id in foundDiaryEntries)
        {
            entries.Add(LocalizationManager.GetTranslation("Diary/" + id));
        }
        return string.Join("\n\n", entries);
    }
}
