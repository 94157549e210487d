/// <summary>
/// Title and message of one coming-soon banner, filled by JsonUtility from the episode list.
/// </summary>
[System.Serializable]
public class ComingSoonBannerInfo
{
    public string Title;
    public string Message;
}
