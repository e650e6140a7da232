/*
 * Exposes a UnityEvent as an interaction action. Invoke runs the listeners wired in the inspector
 * synchronously, and the method then returns a completed task.
 */
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;
using UnityEngine.Events;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    /// <summary>
    /// Action for triggering any state changes you want
    /// </summary>
    public sealed class UnityEventInteractionAction : MonoBehaviour, IInteractionAction
    {
        [SerializeField]
        private UnityEvent _onExecute = new();

        public Task ExecuteAsync(InteractionContext context, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Listeners run before the method returns. Anything they start asynchronously is not
            // awaited by the interaction.
            _onExecute.Invoke();
            return Task.CompletedTask;
        }
    }
}
