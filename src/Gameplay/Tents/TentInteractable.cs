/*
 * Tent-side interaction hooks: the primary prompt enters the tent and the secondary one packs it.
 * Both go through the TentService passed to Initialize, so the tent stays unavailable until that
 * call is made.
 */
using _Project.Develop.Runtime.Gameplay.Interaction;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Tents
{
    public sealed class TentInteractable : Interactable, ISecondaryInteractable
    {
        [SerializeField] private Transform _interactionPoint;

        private TentService _service;

        /// <summary>
        /// Falls back to the tent's own transform when no point is assigned.
        /// </summary>
        public override Transform InteractionPoint =>
            _interactionPoint != null ? _interactionPoint : transform;

        public string SecondaryActionText => "Собрать палатку";

        public void Initialize(TentService service)
        {
            _service = service;
        }

        protected override string GetInteractionText()
        {
            return "Войти в палатку";
        }

        /// <summary>
        /// Unavailable while the service is setting up, packing or resting.
        /// </summary>
        protected override bool IsAvailableNow(InteractionContext context)
        {
            return _service != null && !_service.IsBusy;
        }

        public bool TryRest()
        {
            return _service != null && _service.TryRest(gameObject);
        }

        /// <summary>
        /// Completes synchronously. A false result carries the failure text when the service
        /// refuses to pack, for example while busy, during a fast-forward or when this is not the
        /// current tent.
        /// </summary>
        public Task<InteractionResult> InteractSecondaryAsync(
            InteractionContext context,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var success = _service != null && _service.TryPack(gameObject);
            return Task.FromResult(new InteractionResult(
                success,
                success ? null : "Невозможно собрать палатку."));
        }
    }
}
