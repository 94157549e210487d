using System.Collections.Generic;

/// <summary>
/// Unlocked achievement ids; the list is the save's achievements.
/// </summary>
public class RalraniaAchievementManager
{
    public List<string> ids = new List<string>();

    public void SetAchievement(string id)
    {
        if (!ids.Contains(id))
        {
            ids.Add(id);
        }
    }

    public bool IsUnlocked(string id)
    {
        return ids.Contains(id);
    }
}
