/*
 * Advances the game clock each frame, but only while the app is in Gameplay. Until the hero holds
 * all required items, and unless the clock is fast-forwarding, frame time is scaled down by the
 * intro multiplier, so the opening runs on a slower clock.
 */
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Utilities.Controllers;
using System;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.GameTime
{
    public sealed class GameTimeController : Controller, IDisposable
    {
        private readonly GameTimeService _gameTime;
        private readonly AppStateService _appState;
        private readonly HeroInventory _inventory;
        private readonly HeroSurvivalConfig _config;

        public GameTimeController(GameTimeService gameTime, AppStateService appState,
            HeroInventory inventory, HeroSurvivalConfig config)
        {
            _gameTime = gameTime ?? throw new ArgumentNullException(nameof(gameTime));
            _appState = appState ?? throw new ArgumentNullException(nameof(appState));
            _inventory = inventory ?? throw new ArgumentNullException(nameof(inventory));
            _config = config ?? throw new ArgumentNullException(nameof(config));
        }

        protected override void UpdateLogic(float deltaTime)
        {
            if (_appState.Current != AppState.Gameplay)
            {
                return;
            }
            bool introNarrative = !_inventory.HasAll && !_gameTime.IsFastForwarding;
            // The clamp to 0.01–1 lets the intro slow time but never stop it or speed it up; a
            // multiplier of 0.25 turns a 0.02 frame step into 0.005.
            float multiplier = introNarrative
                ? Mathf.Clamp(_config.IntroTimeMultiplier, 0.01f, 1f) : 1f;
            _gameTime.Advance(deltaTime * multiplier);
        }

        public void Dispose()
        {
            // Disabling stops UpdateLogic, so the clock no longer advances from this controller.
            Disable();
        }
    }
}
