/*
 * Lets the hero climb up or jump down a ledge once the bag has been thrown to the landing side and
 * no tent is pitched. Availability and PerformAsync share HasBagOnLanding. PerformAsync rechecks
 * the conditions, then MoveHeroAsync runs a DOTween sequence under scripted motion and awaits it,
 * and finally the bag is picked up if the hero landed near it.
 */
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Interaction;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using _Project.Develop.Runtime.Gameplay.Tents;
using _Project.Develop.Runtime.Infrastructure.DI;
using DG.Tweening;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.World
{
    public sealed class LedgeInteractable : Interactable, IWorldBindable
    {
        private const float ClimbSpeed = 2.4f;

        [SerializeField] private LedgeDirection _direction;
        [SerializeField] private Transform _interactionPoint;
        [SerializeField] private Transform _wallPoint;
        [SerializeField] private Transform _bagTarget;
        [SerializeField] private Transform _heroTarget;

        private HeroBag _bag;
        private HeroContext _hero;
        private TentService _tents;

        public override Transform InteractionPoint => _interactionPoint;
        public override bool AcceptsBagButton => false;

        public void Bind(DIContainer container)
        {
            _bag = container.Resolve<HeroBag>();
            _hero = container.Resolve<HeroContext>();
            _tents = container.Resolve<TentService>();
        }

        protected override bool IsAvailableNow(InteractionContext context)
        {
            return _bag != null &&
                   _hero?.Character != null &&
                   !_hero.Character.IsScripted &&
                   !_tents.HasTent &&
                   HasBagOnLanding();
        }

        /// <summary>
        /// The side is the sign of the hero target minus the wall point on x. The bag must be at
        /// least 0.15 past the wall on that side, within 1.8 vertically of the bag target (or the
        /// hero target when none is set) and within 6 horizontally of the hero target. Example:
        /// wall at x 0, target at x 2, bag at x 0.1 fails.
        /// </summary>
        private bool HasBagOnLanding()
        {
            if (_bag == null || _bag.IsOnHero || _bag.IsInFlight ||
                _heroTarget == null || _wallPoint == null)
                return false;

            var bagTarget = _bagTarget != null ? _bagTarget.position : _heroTarget.position;
            var side = Mathf.Sign(_heroTarget.position.x - _wallPoint.position.x);

            return (_bag.Position.x - _wallPoint.position.x) * side >= 0.15f &&
                   Mathf.Abs(_bag.Position.y - bagTarget.y) <= 1.8f &&
                   Mathf.Abs(_bag.Position.x - _heroTarget.position.x) <= 6f;
        }

        protected override string GetInteractionText()
        {
            return _direction == LedgeDirection.Down
                ? "Спуститься"
                : "Залезть";
        }

        protected override Task ExecutePrimaryAsync(
            InteractionContext context,
            CancellationToken token)
        {
            return PerformAsync(token);
        }

        public async Task PerformAsync(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Rechecked because state can change after availability was tested; the rejection
            // carries the hint text.
            if (_hero?.Character == null || _hero.Character.IsScripted ||
                _tents.HasTent || !HasBagOnLanding())
            {
                throw new InteractionRejectedException(
                    "Сначала перебросьте рюкзак на другую сторону уступа.");
            }

            await MoveHeroAsync(cancellationToken);

            // Reached only when the move completes; a cancellation throws out of the await first
            // and leaves the bag where it is.
            if (Vector2.Distance(_bag.Position, _hero.Character.Position) <= 1.8f)
                _bag.PickUp();
        }

        private async Task MoveHeroAsync(CancellationToken cancellationToken)
        {
            var character = _hero.Character;
            var view = _hero.View;

            character.BeginScriptedMotion();
            _bag.NotifyClimbStarted();
            if (view != null)
                view.IsClimbing = true;

            var heroTransform = character.transform;
            var completion = new TaskCompletionSource<bool>();
            // SetLink ties the sequence to the character's GameObject, so destroying it kills the
            // tween, and OnKill then cancels the await.
            var sequence = DOTween.Sequence().SetLink(character.gameObject);

            if (_direction == LedgeDirection.Up)
            {
                // Climb time scales with height: a 3-unit climb at ClimbSpeed 2.4 takes 1.25
                // seconds, between a 0.25-second approach and a 0.3-second step onto the target.
                var heightDifference = Mathf.Abs(_heroTarget.position.y - _wallPoint.position.y);
                sequence.Append(heroTransform
                    .DOMove(_wallPoint.position, 0.25f).SetEase(Ease.Linear));
                sequence.Append(heroTransform
                    .DOMoveY(_heroTarget.position.y, heightDifference / ClimbSpeed)
                    .SetEase(Ease.Linear));
                sequence.Append(heroTransform
                    .DOMoveX(_heroTarget.position.x, 0.3f).SetEase(Ease.OutQuad));
            }
            else
            {
                // Going down is one 1-second jump with a jump height of 0.5.
                sequence.Append(heroTransform
                    .DOJump(_heroTarget.position, 0.5f, 1, 1f).SetEase(Ease.Linear));
            }

            sequence.OnComplete(() => completion.TrySetResult(true));
            // Because the Try setters are used, a kill after a normal finish finds the task
            // already completed and changes nothing.
            sequence.OnKill(() => completion.TrySetCanceled());

            try
            {
                using var registration = cancellationToken.Register(() =>
                {
                    sequence.Kill();
                    completion.TrySetCanceled();
                });

                await completion.Task;
            }
            finally
            {
                // Runs on completion and on cancellation alike, so the climbing flag and scripted
                // motion are always released.
                if (view != null)
                    view.IsClimbing = false;

                if (character != null)
                    character.EndScriptedMotion();
            }
        }
    }
}
