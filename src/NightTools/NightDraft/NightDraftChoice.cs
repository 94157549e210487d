/*
 * A choice node: GenerateChoice copies each option's text ID in choice order, so an option's index
 * matches its index in choices, and Lists exposes each option's children list.
 */
using System.Collections.Generic;
using NightTools.NightDraft.Interactive;

namespace NightTools.NightDraft
{
    public class NightDraftChoice : NightDraftNode
    {
        public string description;
        public List<NightDraftChoiceOption> choices = new List<NightDraftChoiceOption>();

        public InteractiveChoice GenerateChoice()
        {
            return new InteractiveChoice { options = this.choices.ConvertAll(o => o.choiceTextID) };
        }

        internal override IEnumerable<List<NightDraftNode>> Lists()
        {
            return this.choices.ConvertAll(o => o.children);
        }
    }
}
