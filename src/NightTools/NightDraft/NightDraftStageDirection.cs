/*
 * Node carrying one stage direction as free text.
 */
namespace NightTools.NightDraft
{
    public class NightDraftStageDirection : NightDraftNode
    {
        public string stageDirection;
    }
}
