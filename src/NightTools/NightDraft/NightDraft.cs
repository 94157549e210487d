/*
 * Holds a chapter's script as a tree of nodes, plus the variable banks it depends on, keyed by
 * bank id. NumberNodes fills unset ids in depth-first order. GetObjectForID searches that tree
 * through Find, which reaches inner lists through each node's Lists.
 */
using System;
using System.Collections.Generic;
using NightTools.Variables;

namespace NightTools.NightDraft
{
    public class NightDraft
    {
        public string name;
        public GameVariableBank variableBank;
        public List<NightDraftNode> nodes = new List<NightDraftNode>();
        public Dictionary<string, GameVariableBank> dependencies = new Dictionary<string, GameVariableBank>();

        /// <summary>The node's place in its own list (top level, option or branch), so Next is the node after it.</summary>
        public LinkedListNode<NightDraftNode> GetObjectForID(int id)
        {
            return Find(this.nodes, n => n.id == id);
        }

        /// <summary>Numbers the nodes whose id is not set by their place in node order: each after its parent, a choice's options after the choice.</summary>
        internal static int NumberNodes(IEnumerable<NightDraftNode> list, int last)
        {
            foreach (var node in list)
            {
                // The counter advances for every node, even one with a preset id, so a preset id
                // never shifts the others. In FirstChapterDraft the lines get 1 to 3, the choice
                // 4, its options 5 and 6, and the endpoint 7.
                last++;
                if (node.id == 0)
                {
                    node.id = last;
                }
                var choice = node as NightDraftChoice;
                // A choice numbers only its options, not its own Lists.
                if (choice != null)
                {
                    last = NumberNodes(choice.choices, last);
                    continue;
                }
                foreach (var inner in node.Lists())
                {
                    last = NumberNodes(inner, last);
                }
            }
            return last;
        }

        public GameVariableBank GetVariableBankDependency(string bankID)
        {
            GameVariableBank bank;
            // A null id returns null without a lookup, since Dictionary rejects null keys.
            return bankID != null && this.dependencies.TryGetValue(bankID, out bank) ? bank : null;
        }

        internal static LinkedListNode<NightDraftNode> Find(List<NightDraftNode> list, Predicate<NightDraftNode> match)
        {
            // The returned node belongs to a LinkedList built for this one list, so its Next stays
            // within that list.
            for (var n = new LinkedList<NightDraftNode>(list).First; n != null; n = n.Next)
            {
                if (match(n.Value))
                {
                    return n;
                }
                foreach (var inner in n.Value.Lists())
                {
                    var found = Find(inner, match);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}
