/*
 * Names a variable by bank ID and variable ID; PushIfObject resolves the bank from bankID.
 */
namespace NightTools.NightDraft
{
    public class NightDraftVariableReference
    {
        public string bankID, variableID, text;
    }
}
