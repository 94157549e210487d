/*
 * Node that ends a draft; NightDraftBasePlayer.End hands its name to the end callback.
 */
namespace NightTools.NightDraft
{
    public class NightDraftEndpoint : NightDraftNode
    {
        public string name;
    }
}
