/// <summary>
/// Combine this class with GPSR to create the GPS plugin
/// </summary>
public static class GPSIDs
{
    /// <summary>
    /// Callers embed a const at compile time, so rebuild them after changing it.
    /// </summary>
    public const string achievement_testing = "ACHIEVEMENT_TESTING_ID";
}
