/// <summary>
/// Camera singleton holding the journal's transition mask, its page shot and its title page shot.
/// </summary>
public class JournalCamera : CameraSingleton<JournalCamera>
{
    public JournalTransitionMask TransitionMask;
    public RalraniaShot Page;
    public RalraniaShot TitlePage;
}
