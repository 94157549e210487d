using System.Collections.Generic;

namespace NightTools.NightDraft
{
    public abstract class NightDraftNode
    {
        /// <summary>Numbered by its draft in node order unless set.</summary>
        public int id;
        /// <summary>The tag a NightDraftGoTo jumps to.</summary>
        public string label;
        public List<NightDraftNode> children = new List<NightDraftNode>();

        internal virtual IEnumerable<List<NightDraftNode>> Lists()
        {
            yield return this.children;
        }
    }
}
