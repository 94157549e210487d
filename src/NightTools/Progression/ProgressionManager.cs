/*
 * Tracks passed node ids and derives the active node, the first id in the order not yet passed;
 * SetOrder and PassNode recompute it. With order [a, b, c] and passed [a] the active node is b,
 * and with all passed it is null.
 */
using System.Collections.Generic;

namespace NightTools.Progression
{
    /// <summary>
    /// Nodes in play order; the first node not yet passed is the active one.
    /// </summary>
    public class ProgressionManager
    {
        /// <summary>
        /// Assigning this list directly does not refresh activeNode until SetOrder or PassNode
        /// runs.
        /// </summary>
        public List<string> passed = new List<string>();
        private readonly List<string> _order = new List<string>();

        public ProgressNode activeNode { get; private set; }

        public void SetOrder(IEnumerable<string> nodeIds)
        {
            this._order.Clear();
            this._order.AddRange(nodeIds);
            this.UpdateActiveNode();
        }

        public void PassNode(ProgressNode node)
        {
            // Passing a node twice records it once.
            if (!this.passed.Contains(node.id))
            {
                this.passed.Add(node.id);
            }
            this.UpdateActiveNode();
        }

        public bool IsProgressNodePassedOrActive(ProgressNode node, bool includeActive)
        {
            return this.passed.Contains(node.id) || (includeActive && this.activeNode != null && this.activeNode.id == node.id);
        }

        private void UpdateActiveNode()
        {
            string next = this._order.Find(id => !this.passed.Contains(id));
            this.activeNode = next == null ? null : new ProgressNode(next);
        }
    }
}
