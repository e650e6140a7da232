/*
 * Shows the direction hint only after the hero has stood still for five seconds. The hint also
 * needs a character, an inventory that reports HasAll and no tent; if any of these fails, the hint
 * is hidden and the count restarts.
 */
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Tents;
using _Project.Develop.Runtime.Utilities.Controllers;
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Gameplay.Environment
{
    public sealed class DirectionHintController : Controller
    {
        private const float IdleSeconds = 5f;

        private readonly HeroContext _hero;
        private readonly HeroInventory _inventory;
        private readonly DirectionHintView _view;
        private readonly TentService _tents;
        private float _idle;

        public DirectionHintController(HeroContext hero, HeroInventory inventory, DirectionHintView view, TentService tents)
        {
            _tents = tents; _hero = hero; _inventory = inventory; _view = view;
        }

        protected override void UpdateLogic(float deltaTime)
        {
            if (_hero.Character == null || !_inventory.HasAll || _tents.HasTent)
            { _idle = 0; _view.SetVisible(false); return; }

            // Only horizontal speed counts, so a fall or jump in place keeps the timer running; a
            // speed of 0.1 or less counts as standing still.
            bool moving = Mathf.Abs(_hero.Character.CurrentVelocity.x) > 0.1f;
            _idle = moving ? 0 : _idle + deltaTime;
            _view.SetVisible(_idle >= IdleSeconds);
        }
    }
}
