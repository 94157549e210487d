/*
 * A conditional node that picks children or elseChildren by a flag.
 */
using System.Collections.Generic;

namespace NightTools.NightDraft
{
    /// <summary>Plays children when the flag is set, else elseChildren.</summary>
    public class NightDraftIf : NightDraftNode
    {
        public NightDraftVariableReference variableReference;
        public List<NightDraftNode> elseChildren = new List<NightDraftNode>();

        /// <summary>
        /// Gives both branches, children first, so NightDraft numbers and finds nodes in that
        /// order.
        /// </summary>
        internal override IEnumerable<List<NightDraftNode>> Lists()
        {
            return new[] { this.children, this.elseChildren };
        }
    }
}
