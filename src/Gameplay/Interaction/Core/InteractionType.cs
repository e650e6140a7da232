/*
 * Lists the kinds of interaction and defines objects that offer a second action. Such an object
 * supplies a label to show and an asynchronous handler that takes the context and a cancellation
 * token and returns an InteractionResult.
 */
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Dialogue;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Interaction.Actions;
using _Project.Develop.Runtime.Gameplay.Interaction.Requirements;
using _Project.Develop.Runtime.Gameplay.Resources;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Core
{
    public enum InteractionType
    {
        Default,
        Door,
        Dialogue,
        Inspect,
        Pickup
    }

    public interface ISecondaryInteractable
    {
        string SecondaryActionText { get; }

        Task<InteractionResult> InteractSecondaryAsync(InteractionContext context, CancellationToken cancellationToken);
    }
}
