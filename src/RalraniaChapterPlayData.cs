/// <summary>
/// A chapter as chosen in the menu; indexes are zero-based positions in the episode list.
/// </summary>
public class RalraniaChapterPlayData
{
    public int episodeIndex;
    public int chapterIndex;
    public RalraniaEpisode episodeObject;
    public RalraniaChapter chapterObject;
    public bool isResuming;
    public bool isLocked;

    public bool IsAchievementUnlocked(int achievementIndex)
    {
        return RalraniaGameController.tempMain.achievementManager.IsUnlocked(chapterObject.Achievements[achievementIndex].id);
    }
}
