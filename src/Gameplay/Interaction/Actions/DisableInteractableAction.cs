/*
 * Switches off a chosen Interactable as an interaction action. The target's running operation is
 * also cancelled, unless the target is the nearest Interactable above this component.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    public class DisableInteractableAction : MonoBehaviour, IInteractionAction
    {
        [SerializeField] private Core.Interactable _interactable;

        public Task ExecuteAsync(InteractionContext context, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (_interactable == null)
                throw new InvalidOperationException("DisableInteractableAction requires a target.");

            // The Interactable above may be the one running this action, so it is only marked
            // disabled. Any other target also has its running operation cancelled.
            _interactable.Disable(!ReferenceEquals(
                _interactable,
                GetComponentInParent<Core.Interactable>()));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, which prefills the
        /// target from the parents.
        /// </summary>
        private void Reset()
        {
            if (_interactable == null) _interactable = GetComponentInParent<Core.Interactable>();
        }
    }
}
