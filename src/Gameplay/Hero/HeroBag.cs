/*
 * Holds the game-side state of the hero's bag and moves its BagView to match. It tracks whether
 * the bag is on the hero or in flight. It passes view landings on through Landed and raises events
 * for throwing, picking up and the start of a climb. Methods that move the bag do nothing until
 * Bind has supplied a view. Bind leaves the bag free: it attaches it to the hero and then launches
 * it at zero velocity.
 */
using _Project.Develop.Runtime.Gameplay.Characters.Core;

using System;

using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Hero
{
    public sealed class HeroBag : IDisposable
    {
        private BagView _view;
        private Character _hero;

        public bool IsOnHero { get; private set; }
        public bool IsInFlight { get; private set; }
        public Vector3 Position => _view != null ? _view.transform.position : Vector3.zero;
        public Vector2 Gravity => _view != null ? _view.Gravity : Physics2D.gravity;

        public event Action Thrown;
        public event Action Landed;
        public event Action PickedUp;
        public event Action ClimbStarted;

        public void Bind(BagView view, Character hero)
        {
            // When rebinding, the handler is removed from the old view so landings are not handled
            // twice.
            if (_view != null)
                _view.Landed -= OnLanded;

            _view = view;
            _view.Landed += OnLanded;
            _hero = hero;
            IsOnHero = false;
            IsInFlight = false;
            _view.Owner = this;
            // Attach registers the ignored hero collisions. Launch(Vector2.zero) then detaches the
            // bag and lets it fall from where it is.
            _view.Attach(hero);
            _view.Launch(Vector2.zero);
            _view.SetVisible(true);
        }

        public void Show() => _view?.SetVisible(true);
        public void SetVisible(bool visible)
        {
            if (_view != null)
                _view.SetVisible(visible);
        }

        public void DropAfterHardLanding()
        {
            // Only a carried, fully bound bag can be dropped.
            if (!IsOnHero || _view == null || _hero == null)
                return;

            IsOnHero = false;
            IsInFlight = true;
            // Puts the bag 0.85 units behind the hero and 0.25 units lower, then gives it a small
            // backward push. With Facing 1 the push is (-0.65, 0.15). Thrown is not raised here.
            _view.transform.position = _hero.Position + new Vector3(
                -_hero.Facing * 0.85f, -0.25f, 0f);
            _view.SetVisible(true);
            _view.Launch(new Vector2(-_hero.Facing * 0.65f, 0.15f));
        }

        public void Throw(Vector2 velocity)
        {
            // Throwing does nothing unless the bag is carried.
            if (!IsOnHero || _view == null)
                return;

            IsOnHero = false;
            IsInFlight = true;
            _view.SetVisible(true);
            _view.Launch(velocity);
            Thrown?.Invoke();
        }

        private void OnLanded()
        {
            // The flight flag is cleared before listeners run, so they already see the bag as
            // resting.
            IsInFlight = false;
            Landed?.Invoke();
        }

        public void NotifyClimbStarted() => ClimbStarted?.Invoke();

        public void PickUp()
        {
            // Ignored when the bag is already carried or no view is bound.
            if (IsOnHero || _view == null)
                return;

            IsOnHero = true;
            _view.Attach(_hero);
            PickedUp?.Invoke();
        }

        public void Dispose()
        {
            if (_view != null)
                _view.Landed -= OnLanded;

            // Dropping every subscriber keeps this object from holding listeners after disposal.
            Thrown = null;
            Landed = null;
            PickedUp = null;
            ClimbStarted = null;
        }
    }
}
