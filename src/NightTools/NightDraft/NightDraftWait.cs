/*
 * Node holding how long to wait, as a float.
 */
namespace NightTools.NightDraft
{
    public class NightDraftWait : NightDraftNode
    {
        public float waitTime;
    }
}
