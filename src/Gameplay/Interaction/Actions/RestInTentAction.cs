/*
 * Lets the interactor rest at the nearest TentInteractable on this object or an ancestor. When no
 * tent is found or TryRest returns false, it throws InteractionRejectedException with a message
 * for the player.
 */
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using _Project.Develop.Runtime.Gameplay.Tents;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    public sealed class RestInTentAction : MonoBehaviour, IInteractionAction
    {
        public Task ExecuteAsync(InteractionContext context, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            TentInteractable tent = GetComponentInParent<TentInteractable>();

            // Short-circuit evaluation means TryRest is called only when a tent exists.
            if (tent == null || !tent.TryRest())
            {
                throw new InteractionRejectedException("Для отдыха нужна еда.");
            }

            return Task.CompletedTask;
        }
    }
}
