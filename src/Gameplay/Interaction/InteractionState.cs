/*
 * Holds the current interaction prompt. The controller writes the target and its info each frame.
 * Changed fires only when something actually differs, and Resolved fires when the controller
 * reports a finished interaction.
 */
using System;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction
{
    public class InteractionState
    {
        public InteractionInfo CurrentInfo { get; private set; }
        public Transform CurrentTarget { get; private set; }
        public IInteractable CurrentInteractable { get; private set; }
        public bool HasInteraction => CurrentTarget != null;

        public event Action Changed;
        public event Action<InteractionResult, Transform> Resolved;

        public void ReportResult(InteractionResult result, Transform point)
            => Resolved?.Invoke(result, point);

        public void SetInteraction(InteractionInfo info, Transform target, IInteractable interactable = null)
        {
            // InteractionInfo is compared field by field, so a prompt that is rebuilt every frame
            // with the same values does not raise Changed.
            if (ReferenceEquals(CurrentTarget, target)
                && ReferenceEquals(CurrentInteractable, interactable)
                && CurrentInfo.ActionText == info.ActionText
                && CurrentInfo.IsAvailable == info.IsAvailable
                && CurrentInfo.Type == info.Type
                && CurrentInfo.CanExecute == info.CanExecute
                && CurrentInfo.SecondaryActionText == info.SecondaryActionText
                && CurrentInfo.PrimaryKey == info.PrimaryKey) return;

            CurrentInfo = info;
            CurrentTarget = target;
            CurrentInteractable = interactable;
            Changed?.Invoke();
        }

        public void ClearInteraction()
        {
            // ReferenceEquals makes a destroyed target, which Unity reports as equal to null,
            // still get cleared and announced. An empty state raises no event.
            if (ReferenceEquals(CurrentTarget, null) && CurrentInteractable == null) return;

            CurrentTarget = null;
            CurrentInteractable = null;
            CurrentInfo = default;
            Changed?.Invoke();
        }
    }
}
