/// <summary>
/// Camera singleton that gives access to the environment's hint message.
/// </summary>
public class RalraniaEnvironmentRig : CameraSingleton<RalraniaEnvironmentRig>
{
    public EnvironmentHintMessage HintMessage;
}
