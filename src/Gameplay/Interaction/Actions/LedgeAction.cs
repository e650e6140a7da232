/*
 * Hands the interaction to the nearest LedgeInteractable above this component and returns its
 * PerformAsync task, so the runner waits for the ledge to finish before it starts the next action.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using _Project.Develop.Runtime.Gameplay.World;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    public sealed class LedgeAction : MonoBehaviour, IInteractionAction
    {
        public Task ExecuteAsync(InteractionContext context, CancellationToken cancellationToken)
        {
            var ledge = GetComponentInParent<LedgeInteractable>();
            if (ledge == null) throw new InvalidOperationException("LedgeAction requires LedgeInteractable.");

            return ledge.PerformAsync(cancellationToken);
        }
    }
}
