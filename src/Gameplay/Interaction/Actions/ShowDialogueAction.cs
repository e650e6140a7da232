/*
 * Plays the lines of an assigned DialogueDefinition through the context's dialogue service and
 * returns that playback task directly. The action therefore finishes, fails or cancels exactly
 * when playback does. _blockGameplay is passed through and defaults to on.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    public sealed class ShowDialogueAction : MonoBehaviour, IInteractionAction
    {
        [SerializeField]
        private DialogueDefinition _dialogue;

        [SerializeField]
        private bool _blockGameplay = true;

        public Task ExecuteAsync(InteractionContext context, CancellationToken cancellationToken)
        {
            if (_dialogue == null)
            {
                throw new InvalidOperationException("Assign a DialogueDefinition.");
            }

            // The dialogue is anchored at the InteractionPoint of the nearest Interactable on this
            // object or an ancestor. Without one, it falls back to this component's own transform.
            Interactable interactable = GetComponentInParent<Interactable>();
            return context.Dialogue.PlayAsync(
                _dialogue.Lines,
                _blockGameplay,
                interactable != null ? interactable.InteractionPoint : transform,
                cancellationToken);
        }
    }
}
