using System.Collections.Generic;

/// <summary>
/// Chapters bought with tickets; replaying them is free. The list is the save's unlockedChapters.
/// </summary>
public class RalraniaUnlockedChapters
{
    public List<string> ids = new List<string>();

    public void UnlockChapter(string chapterID)
    {
        if (!ids.Contains(chapterID))
        {
            ids.Add(chapterID);
        }
    }

    public bool IsUnlocked(string chapterID)
    {
        return ids.Contains(chapterID);
    }
}
