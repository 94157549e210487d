/*
 * Plays a draft through one queue, _pending, taking nodes from its front. Children that a handler
 * queues go ahead of the node's later siblings. A handler can also make the walk wait on a
 * coroutine, jump to a label or end the draft.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NightTools.Core;
using NightTools.Core.GameInstancing;
using UnityEngine;

namespace NightTools.NightDraft
{
    /// <summary>Plays a draft's nodes in order on the "game" coroutine host, each through the function registered for its type.</summary>
    public abstract class NightDraftBasePlayer
    {
        private readonly Dictionary<Type, Action<NightDraftNode>> _functions = new Dictionary<Type, Action<NightDraftNode>>();
        private readonly LinkedList<NightDraftNode> _pending = new LinkedList<NightDraftNode>();
        private readonly Action<string> _onEnd;
        private Coroutine _wait;
        private bool _ended;

        public NightDraft draft { get; private set; }

        protected NightDraftBasePlayer(NightDraft nDraft, NightDraftDirector director, Action<string> onEnd)
        {
            this.draft = nDraft;
            NightDraft.NumberNodes(nDraft.nodes, 0);
            this._onEnd = onEnd;
        }

        public void Play()
        {
            this.Push(this.draft.nodes);
            AsyncHelper.StartCoroutine(this.Walk(), "game");
        }

        private IEnumerator Walk()
        {
            while (!this._ended && this._pending.Count > 0)
            {
                var node = this._pending.First.Value;
                this._pending.RemoveFirst();
                Action<NightDraftNode> function;
                // Lookup is by exact runtime type, so a node whose own type has no handler is
                // passed over, even if its base type has one.
                if (this._functions.TryGetValue(node.GetType(), out function))
                {
                    function(node);
                }
                // Cleared before the yield so the same coroutine is not waited on twice; the loop
                // also waits for any coroutine registered while waiting.
                while (this._wait != null)
                {
                    var wait = this._wait;
                    this._wait = null;
                    yield return wait;
                }
            }
            // After End the end callback has already run, so OnReachedEnd is skipped.
            if (!this._ended)
            {
                this.OnReachedEnd();
            }
        }

        protected void RegisterNodeTypeFunction<T>(Action<T> function) where T : NightDraftNode
        {
            // A second registration for the same type replaces the first.
            this._functions[typeof(T)] = node => function((T)node);
        }

        protected virtual void OnReachedEnd()
        {
        }

        /// <summary>The next node waits until this coroutine ends.</summary>
        protected void RunCoroutine(Coroutine coroutine)
        {
            // One slot: a second call in the same handler replaces the first, and only the last
            // coroutine is waited on.
            this._wait = coroutine;
        }

        /// <summary>Continues from the node labelled tag and the nodes after it in its list.</summary>
        protected void GoToTag(string tag)
        {
            // Everything queued is dropped, including the rest of any enclosing lists; if Find
            // returns null, nothing is queued and the walk ends.
            this._pending.Clear();
            for (var n = NightDraft.Find(this.draft.nodes, x => x.label == tag); n != null; n = n.Next)
            {
                this._pending.AddLast(n.Value);
            }
        }

        protected void PushChildrenOf(NightDraftNode node)
        {
            this.Push(node.children);
        }

        protected void PushIfObject(NightDraftIf ifObject)
        {
            var reference = ifObject.variableReference;
            // A bank ID with no dependency falls back to the draft's own variable bank.
            var bank = this.draft.GetVariableBankDependency(reference.bankID);
            bool state = GameInstance.current.variables.GetState(bank == null ? this.draft.variableBank : bank, reference.variableID);
            this.Push(state ? ifObject.children : ifObject.elseChildren);
        }

        private void Push(List<NightDraftNode> nodes)
        {
            // Added back to front so the list keeps its order ahead of what was queued: pending
            // [X] with [A, B] gives [A, B, X].
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                this._pending.AddFirst(nodes[i]);
            }
        }

        protected void End(NightDraftEndpoint endpoint)
        {
            // Set before the callback so Walk stops taking nodes after the current one.
            this._ended = true;
            ActionHelper.FireAction(this._onEnd, endpoint.name);
        }
    }
}
