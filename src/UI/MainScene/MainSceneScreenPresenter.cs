/*
 * Drives the main menu by handling the view's Play, Settings and Exit clicks and app state
 * changes, playing menu music only in the MainMenu state. Play starts a coroutine that switches
 * scenes. Settings and Exit open a popup, disable the view and move selection into the popup. The
 * popup's close callback re-enables the view and selects the button that opened it. Clicks are
 * ignored while a popup is open, after Dispose, or outside MainMenu.
 */
using System;
using System.Collections.Generic;
using _Project.Develop.Runtime.Comics;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Confirm;
using _Project.Develop.Runtime.UI.Core;
using _Project.Develop.Runtime.UI.Settings;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;

namespace _Project.Develop.Runtime.UI.MainScene
{
	public class MainSceneScreenPresenter : IPresenter
	{
		private readonly MainSceneScreenView _view;
		private readonly SceneSwitcherService _sceneSwitcher;
		private readonly ICoroutinesPerformer _coroutines;
		private readonly AppStateService _appState;
		private readonly MainScenePopupService _popupService;
		private bool _initialized;
		private bool _disposed;
		private bool _popupOpen;

		/// <summary>
		/// Children are initialized after this presenter subscribes, then disposed and cleared on
		/// Dispose.
		/// </summary>
		private readonly List<IPresenter> _childPresenters = new List<IPresenter>();

		public MainSceneScreenPresenter(MainSceneScreenView view, SceneSwitcherService sceneSwitcher,
			ICoroutinesPerformer coroutines, AppStateService appState, MainScenePopupService popupService)
		{
			_view = view;
			_sceneSwitcher = sceneSwitcher;
			_coroutines = coroutines;
			_appState = appState;
			_popupService = popupService;
		}

		public GameObject FirstSelected => _view.FirstSelected;

		public void Initialize()
		{
			// Initialize can run more than once but throws after Dispose.
			if (_disposed)
			{
				throw new ObjectDisposedException(nameof(MainSceneScreenPresenter));
			}

			if (_initialized)
			{
				return;
			}

			_view.PlayClicked += OnPlayClicked;
			_view.SettingsClicked += OnSettingsClicked;
			_view.ExitClicked += OnExitClicked;
			_appState.Changed += OnAppStateChanged;
			// Applies the current state at once, so music matches without waiting for a change.
			OnAppStateChanged(_appState.Current);

			_initialized = true;
			foreach (IPresenter child in _childPresenters)
			{
				child.Initialize();
			}
		}

		public void Dispose()
		{
			if (_disposed)
			{
				return;
			}

			_disposed = true;
			// Unsubscribes and stops music only if Initialize had subscribed.
			if (_initialized)
			{
				_view.PlayClicked -= OnPlayClicked;
				_view.SettingsClicked -= OnSettingsClicked;
				_view.ExitClicked -= OnExitClicked;
				_appState.Changed -= OnAppStateChanged;
				_view.StopMenuMusic();
			}
			_initialized = false;
			foreach (IPresenter child in _childPresenters)
			{
				child.Dispose();
			}

			_childPresenters.Clear();
		}

		private void OnAppStateChanged(AppState state)
		{
			if (state == AppState.MainMenu)
			{
				_view.StartMenuMusic();
				return;
			}

			// Paused keeps the music as it is, while any other state stops it.
			if (state != AppState.Paused)
			{
				_view.StopMenuMusic();
			}
		}

		private void OnPlayClicked()
		{
			if (_disposed || _popupOpen || _appState.Current != AppState.MainMenu)
			{
				return;
			}

			// Loads the Comic scene non-additively behind a loading screen, passing the intro
			// comic id and the Gameplay scene as arguments.
			_coroutines.StartPerform(_sceneSwitcher.ProcessSwitchTo(Scenes.Comic,
				new ComicInputArgs(ComicId.Intro, Scenes.Gameplay), isNeedLoadingScreen: true,
				isSceneForAdditiveLoading: false));
		}

		private void OnExitClicked()
		{
			if (_disposed || _popupOpen || _appState.Current != AppState.MainMenu)
			{
				return;
			}

			// The flag is set before the popup opens, so a repeated click during opening is
			// ignored.
			_popupOpen = true;
			_view.SetInteractable(false);
			try
			{
				ConfirmPopupPresenter popup = _popupService.OpenConfirmation("Exit.Title", "Exit.Message", QuitGame,
					OnConfirmationClosed);
				if (EventSystem.current != null)
				{
					EventSystem.current.SetSelectedGameObject(popup.FirstSelected);
				}
			}
			catch
			{
				// If opening fails, the flag and interactivity are restored before the exception
				// is rethrown.
				OnConfirmationClosed();
				throw;
			}
		}

		private void OnConfirmationClosed()
		{
			// Cleared even after disposal, but the view is then left alone.
			_popupOpen = false;
			if (_disposed)
			{
				return;
			}

			_view.SetInteractable(true);
			if (EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(_view.ExitSelected);
			}
		}

		private void QuitGame()
		{
			// Application.Quit has no effect in the editor, so a log line stands in there.
			if (Application.isEditor)
			{
				Debug.Log("Выход подтверждён.");
				return;
			}

			Application.Quit();
		}

		private void OnSettingsClicked()
		{
			if (_disposed || _popupOpen || _appState.Current != AppState.MainMenu)
			{
				return;
			}

			_popupOpen = true;
			_view.SetInteractable(false);
			try
			{
				SettingsPopupPresenter popup = _popupService.OpenSettings(OnSettingsClosed);
				if (EventSystem.current != null)
				{
					EventSystem.current.SetSelectedGameObject(popup.FirstSelected);
				}
			}
			catch
			{
				OnSettingsClosed();
				throw;
			}
		}

		private void OnSettingsClosed()
		{
			_popupOpen = false;
			if (_disposed)
			{
				return;
			}

			_view.SetInteractable(true);
			if (EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(_view.SettingsSelected);
			}
		}
	}
}
