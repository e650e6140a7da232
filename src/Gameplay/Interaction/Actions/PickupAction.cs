/*
 * Collects the nearest PickupInteractable on this object or an ancestor into the interactor's
 * inventory. It asks the context to destroy that pickup's object after success. The work is
 * synchronous and returns a completed task, and it throws InvalidOperationException when the
 * pickup or the inventory is missing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using _Project.Develop.Runtime.Gameplay.World;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    public sealed class PickupAction : MonoBehaviour, IInteractionAction
    {
        public Task ExecuteAsync(InteractionContext context, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            PickupInteractable pickup = GetComponentInParent<PickupInteractable>();

            if (pickup == null || context.Interactor.Inventory == null)
            {
                throw new InvalidOperationException("Pickup requires PickupInteractable and an inventory.");
            }

            context.Interactor.Inventory.Add(pickup.Item);
            // The destruction is handed to the context instead of being done here, so the object
            // goes away only as part of a successful interaction.
            context.DestroyAfterSuccess(pickup.gameObject);
            return Task.CompletedTask;
        }
    }
}
