/*
 * Each update, finds the nearest available interactable for the character, publishes its prompt
 * into the shared InteractionState and starts an interaction when the matching input arrives.
 * Outside gameplay input, while busy, in dialogue, while fast-forwarding or while the character is
 * scripted, the prompt is cleared and nothing is scanned. Run executes one interaction at a time
 * and reports its result through the state.
 */
using System;
using System.Threading;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using _Project.Develop.Runtime.Gameplay.Interaction.Scanning;
using _Project.Develop.Runtime.Gameplay.Dialogue;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Utilities.Controllers;
using _Project.Develop.Runtime.Utilities.Input.Common;
using _Project.Develop.Runtime.Utilities.Input.Contracts;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction
{
    public sealed class InteractionController : Controller
    {
        private readonly ICharacterInput _input;
        private readonly CircleInteractionScanner _scanner;
        private readonly InteractionContext _context;
        private readonly InteractionState _state;
        private readonly DialogueState _dialogue;
        private readonly GameTimeService _time;
        private readonly _Project.Develop.Runtime.Gameplay.Characters.Core.Character _character;
        private CancellationTokenSource _operation;
        private bool _busy;

        public InteractionController(
            ICharacterInput input,
            CircleInteractionScanner scanner,
            IInteractor interactor,
            InteractionState state,
            DialogueState dialogue,
            GameTimeService time)
        {
            _input = input;
            _scanner = scanner;
            _context = new InteractionContext(interactor);
            // This can be null when the body has no Character component, and the scripted check is
            // then skipped.
            _character = interactor.BodyTransform
                .GetComponent<_Project.Develop.Runtime.Gameplay.Characters.Core.Character>();
            _state = state;
            _dialogue = dialogue;
            _time = time;
        }

        protected override void UpdateLogic(float deltaTime)
        {
            if (_input.CurrentMode != CommonInputMode.Gameplay || _busy || _dialogue.IsActive ||
                _time.IsFastForwarding || (_character != null && _character.IsScripted))
            {
                // Interact presses made while busy or fast-forwarding are consumed and thrown
                // away, so a pending press cannot start an interaction later.
                if (_input.CurrentMode == CommonInputMode.Gameplay && (_busy || _time.IsFastForwarding))
                    _input.TryConsumeInteract();

                _state.ClearInteraction();
                return;
            }

            var target = _scanner.FindNearest(_context);
            if (target == null)
            {
                _state.ClearInteraction();
                return;
            }

            _state.SetInteraction(
                target.GetInteractionInfo(_context),
                target.InteractionPoint,
                target);

            // Secondary interaction takes priority. It also consumes any pending interact press so
            // that the press cannot trigger the primary interaction afterwards.
            if (target is ISecondaryInteractable && _input.PackTentPressed)
            {
                _input.TryConsumeInteract();
                Run(target, true);
            }
            else if ((target.AcceptsBagButton ? _input.BagPressed : _input.TryConsumeInteract()))
            {
                // Targets that accept the bag button start on that button instead, and for them
                // the interact press is not consumed.
                Run(target, false);
            }
        }

        /// <summary>
        /// Nothing awaits this async void method, so every exception is caught inside it.
        /// </summary>
        private async void Run(Core.Interactable target, bool secondary)
        {
            _busy = true;
            _state.ClearInteraction();
            // The source is linked to the target's destruction and stored in _operation so that
            // OnDisable can cancel it.
            var operation =
                CancellationTokenSource.CreateLinkedTokenSource(target.destroyCancellationToken);
            _operation = operation;
            // The point is captured before the await because the interaction may destroy the
            // target.
            var point = target.InteractionPoint;
            try
            {
                var result = secondary
                    ? await ((ISecondaryInteractable)target).InteractSecondaryAsync(_context, operation.Token)
                    : await target.InteractAsync(_context, operation.Token);
                // A controller that was disabled during the await reports nothing.
                if (!IsEnabled) return;
                _state.ReportResult(result, point);

                // Only Failed results are logged; Unavailable and Rejected results are just
                // reported.
                if (result.Status == InteractionStatus.Failed)
                    Debug.LogError(result.FailedMessage, target);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception error)
            {
                Debug.LogException(error);
            }
            finally
            {
                // The field is cleared only if no newer operation has replaced it.
                if (ReferenceEquals(_operation, operation)) _operation = null;
                operation.Dispose();
                _busy = false;
            }
        }

        protected override void OnDisable()
        {
            _operation?.Cancel();
            _state.ClearInteraction();
        }
    }
}
