/// <summary>
/// Serializable class without fields, so an instance carries no data.
/// </summary>
[System.Serializable]
public class NextChapterInfo
{
}
