using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Dialogue;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    /// <summary>
    /// Shows one monologue line in the shared interaction dialogue panel.
    /// </summary>
    public sealed class ShowMonologueAction : MonoBehaviour, IInteractionAction
    {
        [SerializeField, TextArea(3, 8)]
        private string _text = "Текст монолога";

        [SerializeField]
        private bool _blockGameplay;

        /// <summary>
        /// Wraps the text in one line with an empty speaker. It blocks gameplay only when the flag is
        /// set, which, unlike in ShowDialogueAction, is off by default.
        /// </summary>
        public Task ExecuteAsync(InteractionContext context, CancellationToken cancellationToken)
        {
            Interactable interactable = GetComponentInParent<Interactable>();
            DialogueLine line = new("", _text);

            // The anchor falls back to this transform when no Interactable is found in the
            // parents.
            return context.Dialogue.PlayAsync(
                new[] { line },
                _blockGameplay,
                interactable != null ? interactable.InteractionPoint : transform,
                cancellationToken);
        }
    }
}
