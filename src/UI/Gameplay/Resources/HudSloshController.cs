using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Utilities.Controllers;
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Gameplay.Resources
{
    /// <summary>Reads the hero's momentum and convects it into every gauge's liquid as an inertia slosh.</summary>
    public sealed class HudSloshController : Controller
    {
        private const float Sensitivity = 0.9f;
        private readonly HeroContext _hero;
        private readonly HeroResourcesView _view;
        private Vector2 _previousVelocity;

        public HudSloshController(HeroContext hero, HeroResourcesView view)
        {
            _hero = hero;
            _view = view;
        }

        /// <summary>
        /// Slosh comes from the change in velocity, not its size: steady running adds nothing,
        /// starting, stopping or turning does.
        /// </summary>
        protected override void UpdateLogic(float deltaTime)
        {
            if (_hero.Character == null) return;
            // A change in speed or direction in either axis yields inertia; the component decays it unscaled.
            Vector2 velocity = _hero.Character.CurrentVelocity;
            float change = (velocity - _previousVelocity).magnitude;
            _previousVelocity = velocity;
            // Changes of 0.02 or less are ignored as noise; a change of 2 adds 1.8 to each gauge.
            if (change > 0.02f) _view.Slosh(change * Sensitivity);
        }
    }
}
