/// <summary>
/// Serializable class without fields, so it carries no data.
/// </summary>
[System.Serializable]
public class RalraniaBustOverrides
{
}
