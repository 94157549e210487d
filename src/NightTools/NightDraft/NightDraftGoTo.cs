/*
 * Node holding a tag, the kind of label NightDraftBasePlayer.GoToTag searches for.
 */
namespace NightTools.NightDraft
{
    public class NightDraftGoTo : NightDraftNode
    {
        public string tag;
    }
}
