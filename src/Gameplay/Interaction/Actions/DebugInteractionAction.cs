/*
 * Logs a configurable message, with this component as the log context, when run as an interaction
 * action, and completes at once.
 */
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    public class DebugInteractionAction : MonoBehaviour, IInteractionAction
    {
        [SerializeField] private string _message = "Interaction Action executed";

        public Task ExecuteAsync(InteractionContext context, CancellationToken cancellationToken)
        {
            // A cancelled interaction throws here, so nothing is logged.
            cancellationToken.ThrowIfCancellationRequested();
            Debug.Log(_message, this);
            return Task.CompletedTask;
        }
    }
}
