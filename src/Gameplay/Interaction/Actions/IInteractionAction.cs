/*
 * Defines one interaction step, run asynchronously against the shared context and stopped through
 * the cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    public interface IInteractionAction
    {
        Task ExecuteAsync(InteractionContext context, CancellationToken cancellationToken);
    }
}
