/// <summary>
/// Holds whether scene sound effects are on, as a plain settable flag.
/// </summary>
public class RalraniaAudioManager
{
    public bool SceneEffectsEnabled { get; set; }
}
