/*
 * One option of a NightDraftChoice: a text ID plus the children list that NightDraftChoice.Lists
 * returns.
 */
namespace NightTools.NightDraft
{
    public class NightDraftChoiceOption : NightDraftNode
    {
        public string choiceTextID;
    }
}
