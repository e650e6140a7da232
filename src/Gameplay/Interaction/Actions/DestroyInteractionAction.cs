/*
 * Queues a GameObject to be destroyed when the whole interaction succeeds, instead of destroying
 * it at once. The context holds the list that InteractAsync empties after success.
 */
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    public class DestroyInteractionAction : MonoBehaviour, IInteractionAction
    {
        [SerializeField] private GameObject _target;

        public Task ExecuteAsync(InteractionContext context, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var interactable = GetComponentInParent<Interactable>();
            // Uses the serialized target if set, otherwise the nearest Interactable above,
            // otherwise this component's own object.
            var target = _target != null ? _target :
                interactable != null ? interactable.gameObject : gameObject;
            context.DestroyAfterSuccess(target);
            return Task.CompletedTask;
        }
    }
}
