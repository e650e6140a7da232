/*
 * Runs a fixed list of interaction actions one after another, awaiting each before the next and
 * checking for cancellation between them. CollectActions builds that list from a transform's
 * hierarchy and drops any action that a ParallelInteractionAction there reports through
 * CollectReferencedActions.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    public class InteractionActionsRunner
    {
        private readonly IInteractionAction[] _actions;

        public InteractionActionsRunner(IInteractionAction[] actions) => _actions = actions;

        internal static IInteractionAction[] CollectActions(Transform root)
        {
            // Includes the root's own components and inactive children, in hierarchy order, which
            // becomes the run order.
            var actions = new List<IInteractionAction>(root.GetComponentsInChildren<IInteractionAction>(true));
            var referenced = new HashSet<IInteractionAction>();
            foreach (var action in actions)
            {
                if (action is ParallelInteractionAction parallel) parallel.CollectReferencedActions(referenced);
            }

            actions.RemoveAll(referenced.Contains);
            return actions.ToArray();
        }

        public async Task ExecuteAsync(InteractionContext context, CancellationToken cancellationToken)
        {
            foreach (var action in _actions)
            {
                cancellationToken.ThrowIfCancellationRequested();
                await action.ExecuteAsync(context, cancellationToken);
            }

            // This final check makes cancellation during the last action surface as an exception
            // rather than as normal completion.
            cancellationToken.ThrowIfCancellationRequested();
        }
    }
}
