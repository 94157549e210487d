/*
 * Node writing a fixed number: Set stores value under bank and the reference's variableID in the
 * given store.
 */
using NightTools.Variables;

namespace NightTools.NightDraft
{
    public class NightDraftSetValue : NightDraftNode
    {
        public NightDraftVariableReference variableReference;
        public GameVariableBank bank;
        public int value;

        public void Set(GameVariableStore variables)
        {
            variables.SetNumber(this.bank, this.variableReference.variableID, this.value);
        }
    }
}
