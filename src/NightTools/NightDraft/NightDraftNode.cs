using System.Collections.Generic;

namespace NightTools.NightDraft
{
    public abstract class NightDraftNode
    {
        private static int _lastID;

        /// <summary>Unique by default; may be set.</summary>
        public int id = ++_lastID;
        /// <summary>The tag a NightDraftGoTo jumps to.</summary>
        public string label;
        public List<NightDraftNode> children = new List<NightDraftNode>();

        internal virtual IEnumerable<List<NightDraftNode>> Lists()
        {
            yield return this.children;
        }
    }
}
