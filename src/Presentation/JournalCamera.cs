public class JournalCamera : CameraSingleton<JournalCamera>
{
    public JournalTransitionMask TransitionMask;
}
