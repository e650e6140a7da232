/*
 * Runs several interaction actions at the same time and treats the group as one action. The
 * component list is first validated as a tree: each entry must implement IInteractionAction, and
 * the walk goes down into nested groups with a single visited set. Each child then receives the
 * same linked cancellation token. A failure in any child cancels that token, so its siblings stop,
 * and the group's task fails.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    [DisallowMultipleComponent]
    public sealed class ParallelInteractionAction : MonoBehaviour, IInteractionAction
    {
        [SerializeField, Tooltip("Drag components implementing IInteractionAction here. All listed actions run together.")]
        private List<MonoBehaviour> _actions = new();

        public async Task ExecuteAsync(InteractionContext context, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // The group adds itself to the visited set first, so a nested group that refers back
            // to it is reported as a cycle.
            HashSet<IInteractionAction> visited = new();
            visited.Add(this);
            ValidateActions(visited);

            // The cast loop below depends on the validation above, which has already rejected a
            // null list and entries that are not actions.
            IInteractionAction[] actions = new IInteractionAction[_actions.Count];

            for (int i = 0; i < actions.Length; i++)
            {
                actions[i] = (IInteractionAction)_actions[i];
            }

            using CancellationTokenSource operation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            Task[] tasks = new Task[actions.Length];

            for (int i = 0; i < actions.Length; i++)
            {
                tasks[i] = ExecuteChildAsync(actions[i], context, operation);
            }

            // WhenAll waits for every child, including the ones being cancelled, before the error
            // is rethrown. Awaiting it surfaces the first exception of the combined task.
            await Task.WhenAll(tasks);
            // The caller's token is checked again here, so a caller who cancels still sees
            // OperationCanceledException even when every child finished.
            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Validates the whole tree and then adds every action reachable from this group to the
        /// caller's set. The group itself is not added.
        /// </summary>
        internal void CollectReferencedActions(HashSet<IInteractionAction> referenced)
        {
            HashSet<IInteractionAction> visited = new();
            visited.Add(this);
            ValidateActions(visited);
            CollectReferences(referenced);
        }

        private void CollectReferences(HashSet<IInteractionAction> referenced)
        {
            foreach (IInteractionAction action in _actions)
            {
                // When an action is already in the set, its subtree is not walked again. This
                // skips groups already collected into the same set earlier.
                if (!referenced.Add(action))
                {
                    continue;
                }

                if (action is ParallelInteractionAction nestedGroup)
                {
                    nestedGroup.CollectReferences(referenced);
                }
            }
        }

        private void ValidateActions(HashSet<IInteractionAction> visited)
        {
            if (_actions == null)
            {
                throw new InvalidOperationException(
                    "ParallelInteractionAction requires an actions list.");
            }

            foreach (MonoBehaviour component in _actions)
            {
                if (component == null || component is not IInteractionAction action)
                {
                    throw new InvalidOperationException(
                        "ParallelInteractionAction entries must be components implementing IInteractionAction.");
                }

                // A single set is shared across all nesting levels, so duplicates are caught
                // across groups too. If group A lists B and X, and B also lists X, the second X
                // throws.
                if (!visited.Add(action))
                {
                    throw new InvalidOperationException(
                        "ParallelInteractionAction cannot contain duplicate actions or cyclic group references.");
                }

                if (action is ParallelInteractionAction nestedGroup)
                {
                    nestedGroup.ValidateActions(visited);
                }
            }
        }

        private static async Task ExecuteChildAsync(
            IInteractionAction action,
            InteractionContext context,
            CancellationTokenSource operation)
        {
            try
            {
                operation.Token.ThrowIfCancellationRequested();
                await action.ExecuteAsync(context, operation.Token);
            }
            catch
            {
                // Any exception from a child, including its own cancellation, cancels the linked
                // source so the other children stop. The exception is then rethrown so WhenAll
                // records it.
                operation.Cancel();
                throw;
            }
        }
    }
}
