/*
 * An abstract Unity component gathers requirements and the success and failure action lists from
 * its hierarchy in Awake. InteractAsync runs these under a token linked to the caller's token and
 * to the object's destruction. Each call gives its context a list where actions queue objects, and
 * those objects are destroyed only after the interaction succeeds. GetInteractionInfo builds
 * prompt data from the same enabled, busy and requirement checks. A busy flag rejects overlapping
 * calls, and Disable or OnDisable cancel the running operation through the stored token source.
 */
using System.Collections.Generic;
using System;
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Actions;
using _Project.Develop.Runtime.Gameplay.Interaction.Requirements;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Core
{
    public readonly struct InteractionContext
    {
        /// <summary>
        /// This list is null for contexts built with the public constructor. Only InteractAsync
        /// supplies one, so DestroyAfterSuccess throws when called outside an interaction.
        /// </summary>
        private readonly List<GameObject> _destroyAfterSuccess;

        public IInteractor Interactor { get; }
        public Dialogue.DialogueState Dialogue => Interactor.Dialogue;
        public Resources.HeroResources Resources => Interactor.Resources;

        public InteractionContext(IInteractor interactor)
        {
            Interactor = interactor;
            _destroyAfterSuccess = null;
        }

        internal InteractionContext(IInteractor interactor, List<GameObject> destroyAfterSuccess)
        {
            Interactor = interactor;
            _destroyAfterSuccess = destroyAfterSuccess;
        }

        internal void DestroyAfterSuccess(GameObject target)
        {
            if (_destroyAfterSuccess == null)
                throw new InvalidOperationException("Destruction must run inside an interaction operation.");

            if (target == null)
                throw new InvalidOperationException("Destruction requires a target.");

            // Duplicates are ignored, so an object that several actions target is queued only
            // once.
            if (!_destroyAfterSuccess.Contains(target))
            {
                _destroyAfterSuccess.Add(target);
            }
        }
    }

    public readonly struct InteractionInfo
    {
        public string ActionText { get; }
        public bool IsAvailable { get; }
        public InteractionType Type { get; }
        public bool CanExecute { get; }
        public string SecondaryActionText { get; }
        public string PrimaryKey { get; }

        public InteractionInfo(
            string actionText,
            bool isAvailable,
            InteractionType type = InteractionType.Default,
            bool canExecute = true,
            string secondaryActionText = null,
            string primaryKey = "E")
        {
            ActionText = actionText;
            IsAvailable = isAvailable;
            Type = type;
            // CanExecute can be true only while the interaction is available. For example,
            // isAvailable false with canExecute true gives CanExecute false.
            CanExecute = isAvailable && canExecute;
            SecondaryActionText = secondaryActionText;
            PrimaryKey = primaryKey;
        }

        public static InteractionInfo Unavailable => new(string.Empty, false);
    }

    public abstract class Interactable : MonoBehaviour, IInteractable
    {
        [SerializeField] private InteractionType _interactionType;
        [SerializeField] private Transform _successActions;
        [SerializeField] private Transform _failedActions;

        private IInteractionRequirement[] _requirements;
        private InteractionActionsRunner _successActionsRunner;
        private InteractionActionsRunner _failedActionsRunner;
        /// <summary>
        /// Token source of the running InteractAsync call, kept so that Disable and OnDisable can
        /// cancel it; it is null while idle.
        /// </summary>
        private CancellationTokenSource _operation;
        private bool _isBusy;
        private bool _isEnabled = true;
        /// <summary>
        /// Captured from destroyCancellationToken in Awake so that destroying this object cancels a
        /// running interaction.
        /// </summary>
        private CancellationToken _destroyToken;

        public abstract Transform InteractionPoint { get; }
        protected abstract string GetInteractionText();
        public virtual bool AcceptsBagButton => false;
        protected virtual string PrimaryKeyLabel => "E";

        protected virtual bool IsAvailableNow(InteractionContext context) => true;

        public async Task<InteractionResult> InteractAsync(
            InteractionContext context,
            CancellationToken cancellationToken)
        {
            // An interactable that is disabled, inactive or already running returns Unavailable
            // before it touches any requirement or action.
            if (!_isEnabled || !isActiveAndEnabled || _isBusy)
                return new InteractionResult(InteractionStatus.Unavailable, "Interaction is unavailable or already running.");

            // The linked token cancels on the caller's token, on destruction or through
            // _operation. The using declaration disposes it when the method returns.
            using var operation =
                CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _destroyToken);
            var token = operation.Token;
            _isBusy = true;
            _operation = operation;
            var destroyAfterSuccess = new List<GameObject>();
            // The caller's context is replaced by one that carries this call's destruction list.
            context = new InteractionContext(context.Interactor, destroyAfterSuccess);

            var succeeded = false;
            try
            {
                token.ThrowIfCancellationRequested();
                // Requirements are checked in order. The first unmet one runs the failure actions,
                // if there are any, and returns a non-success result without running the primary
                // step.
                foreach (var requirement in _requirements)
                {
                    token.ThrowIfCancellationRequested();
                    if (requirement.IsSatisfied(context))
                        continue;

                    if (_failedActionsRunner != null)
                        await _failedActionsRunner.ExecuteAsync(context, token);

                    token.ThrowIfCancellationRequested();
                    return new InteractionResult(
                        false,
                        "Interaction requirements are not satisfied.");
                }

                await ExecutePrimaryAsync(context, token);
                // Cancellation that arrives after the primary step still counts as cancelled, so
                // succeeded stays false and nothing is destroyed.
                token.ThrowIfCancellationRequested();
                succeeded = true;
                return new InteractionResult(true);
            }
            catch (InteractionRejectedException rejected)
            {
                // InteractionRejectedException derives from InvalidOperationException, so this
                // handler must stay above the general one, or rejections would become Failed
                // results.
                return new InteractionResult(
                    InteractionStatus.Rejected,
                    rejected.Message);
            }
            catch (OperationCanceledException)
            {
                // Cancellation goes back to the caller instead of being turned into a Failed
                // result by the handler below.
                throw;
            }
            catch (Exception exception)
            {
                return new InteractionResult(InteractionStatus.Failed, exception.Message);
            }
            finally
            {
                // Clearing busy state on every exit path, including cancellation, lets the object
                // be interacted with again.
                _operation = null;
                _isBusy = false;
                // After a failed, rejected or cancelled interaction, the queued objects stay in
                // place. Unity reports entries that are already destroyed as equal to null, so
                // they are skipped.
                if (succeeded)
                {
                    foreach (var destroyed in destroyAfterSuccess)
                    {
                        if (destroyed != null)
                            Destroy(destroyed);
                    }
                }
            }
        }

        /// <summary>
        /// The default primary step runs the success actions. InteractAsync's handlers classify
        /// anything that an override throws.
        /// </summary>
        protected virtual Task ExecutePrimaryAsync(
            InteractionContext context,
            CancellationToken token)
        {
            return _successActionsRunner == null
                ? Task.CompletedTask
                : _successActionsRunner.ExecuteAsync(context, token);
        }

        public void Enable() => _isEnabled = true;

        /// <summary>
        /// Passing false only blocks new interactions and lets a running one finish.
        /// </summary>
        public void Disable(bool cancelCurrentOperation = true)
        {
            _isEnabled = false;
            if (cancelCurrentOperation) _operation?.Cancel();
        }

        /// <summary>
        /// Deactivation cancels a running interaction but leaves _isEnabled untouched, so the
        /// object is usable again once it is reactivated.
        /// </summary>
        protected virtual void OnDisable() => _operation?.Cancel();

        public InteractionInfo GetInteractionInfo(InteractionContext context)
        {
            // A busy interactable reports Unavailable, so the scanner skips it while it runs.
            if (!_isEnabled || !isActiveAndEnabled || _isBusy || !IsAvailableNow(context))
                return InteractionInfo.Unavailable;

            // Requirements only decide CanExecute here: the prompt stays available but is marked
            // not executable.
            var canInteract = true;
            foreach (var requirement in _requirements)
            {
                if (!requirement.IsSatisfied(context))
                {
                    canInteract = false;
                    break;
                }
            }

            return new InteractionInfo(
                GetInteractionText(),
                true,
                _interactionType,
                canInteract,
                this is ISecondaryInteractable secondary ? secondary.SecondaryActionText : null,
                PrimaryKeyLabel);
        }

        /// <summary>
        /// Subclasses that override Awake must call the base method. Otherwise _requirements stays
        /// null and both interaction methods throw on the foreach.
        /// </summary>
        protected virtual void Awake()
        {
            _destroyToken = destroyCancellationToken;
            _requirements = GetComponentsInChildren<IInteractionRequirement>(true);
            _successActionsRunner = CreateRunner(_successActions);
            _failedActionsRunner = CreateRunner(_failedActions);
        }

        /// <summary>
        /// A missing root gives a null runner, which InteractAsync and ExecutePrimaryAsync treat as
        /// having no actions.
        /// </summary>
        private InteractionActionsRunner CreateRunner(Transform root)
        {
            return root == null
                ? null
                : new InteractionActionsRunner(
                    InteractionActionsRunner.CollectActions(root));
        }
    }
}
