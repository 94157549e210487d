using System.Collections.Generic;

namespace NightTools.NightDraft
{
    /// <summary>Plays children when the flag equals expected, else elseChildren.</summary>
    public class NightDraftIf : NightDraftNode
    {
        public NightDraftVariableReference variableReference;
        public bool expected = true;
        public List<NightDraftNode> elseChildren = new List<NightDraftNode>();

        internal override IEnumerable<List<NightDraftNode>> Lists()
        {
            return new[] { this.children, this.elseChildren };
        }
    }
}
