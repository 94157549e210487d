/*
 * Node that carries one dialogue line as NightDraftLineData.
 */
namespace NightTools.NightDraft
{
    public class NightDraftLine : NightDraftNode
    {
        public NightDraftLineData line;
    }
}
