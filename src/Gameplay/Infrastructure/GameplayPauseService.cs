/*
 * Opens the pause popup when pause is pressed and keeps app state, cursor and UI selection in step
 * with it. Pausing from Gameplay saves the cursor state, switches to Paused and opens the popup;
 * closing the popup reverses each step. Settings disable the pause popup until they close. Main
 * menu starts a scene switch and sets a leaving flag that makes later callbacks return early.
 * Initialize subscribes to the input, and Dispose unsubscribes and restores Gameplay and the
 * cursor if the game is still paused.
 */
using System;

using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Gameplay;
using _Project.Develop.Runtime.UI.Gameplay.Pause;
using _Project.Develop.Runtime.Utilities.Input.Common;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.SceneManagement;

using UnityEngine;
using UnityEngine.EventSystems;

namespace _Project.Develop.Runtime.Gameplay.Infrastructure
{
    public class GameplayPauseService : IInitializable, IDisposable
    {
        private readonly ICommonInput _input;
        private readonly AppStateService _appState;
        private readonly GameplayPopupService _popups;
        private readonly SceneSwitcherService _sceneSwitcher;
        private readonly ICoroutinesPerformer _coroutines;
        /// <summary>
        /// Non-null from the moment the popup is opened until it closes or the service is disposed;
        /// this blocks a second popup from opening.
        /// </summary>
        private PausePopupPresenter _pause;

        private bool _settingsOpen;
        /// <summary>
        /// Set when the switch to the main menu starts and never cleared.
        /// </summary>
        private bool _leaving;
        private bool _disposed;
        /// <summary>
        /// The cursor state from just before pausing, which RestoreCursor puts back.
        /// </summary>
        private CursorLockMode _previousCursorLock;
        private bool _previousCursorVisible;

        public GameplayPauseService(
            ICommonInput input,
            AppStateService appState,
            GameplayPopupService popups,
            SceneSwitcherService sceneSwitcher,
            ICoroutinesPerformer coroutines)
        {
            _input = input;
            _appState = appState;
            _popups = popups;
            _sceneSwitcher = sceneSwitcher;
            _coroutines = coroutines;
        }

        public void Initialize() => _input.PausePressed += OnPausePressed;

        public void Dispose()
        {
            _disposed = true;
            _input.PausePressed -= OnPausePressed;
            UnsubscribeFromPause();
            _pause = null;

            // Keeps the app from staying Paused when the service is disposed while the popup is
            // open.
            if (_appState.Current == AppState.Paused)
            {
                _appState.SetState(AppState.Gameplay);
                RestoreCursor();
            }
        }

        private void OnPausePressed()
        {
            if (_disposed || _leaving || _pause != null || _appState.Current != AppState.Gameplay)
            {
                return;
            }

            // Captured before the cursor is unlocked below.
            _previousCursorLock = Cursor.lockState;
            _previousCursorVisible = Cursor.visible;

            _appState.SetState(AppState.Paused);
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;

            // If opening or wiring the popup throws, app state and cursor are rolled back and the
            // exception is rethrown.
            try
            {
                _pause = _popups.OpenPause(OnPauseClosed);
                _pause.SettingsRequested += OnSettingsRequested;
                _pause.MainMenuRequested += OnMainMenuRequested;
                Select(_pause.FirstSelected);
            }
            catch
            {
                _appState.SetState(AppState.Gameplay);
                RestoreCursor();
                throw;
            }
        }

        private void OnPauseClosed()
        {
            // Cleared first so pause can be pressed again, even when the early return below skips
            // resuming.
            UnsubscribeFromPause();
            _pause = null;

            // While leaving or disposed, the state is left to the scene switch or to Dispose.
            if (_disposed || _leaving || _appState.Current != AppState.Paused)
            {
                return;
            }

            // Clears UI selection so no popup button stays selected during play.
            Select(null);
            _appState.SetState(AppState.Gameplay);
            RestoreCursor();
        }

        private void OnSettingsRequested()
        {
            if (_disposed || _leaving || _settingsOpen || _pause == null)
            {
                return;
            }

            _settingsOpen = true;
            // The pause popup stays non-interactable for as long as settings are open.
            _pause.SetInteractable(false);

            try
            {
                Select(_popups.OpenSettings(OnSettingsClosed).FirstSelected);
            }
            catch
            {
                // A failure runs the normal close path, which re-enables the pause popup, before
                // the exception is rethrown.
                OnSettingsClosed();
                throw;
            }
        }

        private void OnSettingsClosed()
        {
            _settingsOpen = false;
            if (_disposed || _leaving || _pause == null)
            {
                return;
            }

            _pause.SetInteractable(true);
            Select(_pause.SettingsSelected);
        }

        private void OnMainMenuRequested()
        {
            if (_disposed || _leaving || _settingsOpen || _pause == null)
            {
                return;
            }

            // Set before the switch starts, so if the pause popup closes during the switch,
            // OnPauseClosed does not resume gameplay.
            _leaving = true;
            _pause.SetInteractable(false);
            Select(null);
            _coroutines.StartPerform(_sceneSwitcher.ProcessSwitchTo(
                Scenes.MainScene, null, true, false));
        }

        private void UnsubscribeFromPause()
        {
            if (_pause == null)
            {
                return;
            }

            _pause.SettingsRequested -= OnSettingsRequested;
            _pause.MainMenuRequested -= OnMainMenuRequested;
        }

        private void RestoreCursor()
        {
            Cursor.lockState = _previousCursorLock;
            Cursor.visible = _previousCursorVisible;
        }

        /// <summary>
        /// Does nothing when the scene has no current EventSystem.
        /// </summary>
        private static void Select(GameObject target)
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(target);
            }
        }
    }
}
