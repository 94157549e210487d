/*
 * Node that points at one variable through a NightDraftVariableReference.
 */
namespace NightTools.NightDraft
{
    public class NightDraftRemember : NightDraftNode
    {
        public NightDraftVariableReference variableReference;
    }
}
