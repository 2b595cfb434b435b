/*
 * The notes. Each note id has its text under the term "Note/<id>"; the notes tab shows the found
 * (read) notes in the order of the list (GameManager puts the newest first), a blank line between
 * them.
 */
using System.Collections.Generic;
using I2.Loc;

public class NoteManager
{
    public string GetAllFound(List<int> foundNotes)
    {
        List<string> notes = new List<string>();
        foreach (int id in foundNotes)
        {
            notes.Add(LocalizationManager.GetTranslation("Note/" + id));
        }
        return string.Join("\n\n", notes);
    }
}
