/*
 * Drives the death screen from HeroLifeService. On Died it frees the cursor, hides the view,
 * interrupts tents and plays the hero's fall. A coroutine then waits before showing the
 * cause-specific screen and, after the configured delay, the restart and menu choices. Both
 * buttons go through Leave, which starts a scene switch only once. Dispose undoes Initialize's
 * subscriptions and stops a reveal still in progress.
 */
using System.Collections;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Tents;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Core;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;

namespace _Project.Develop.Runtime.UI.Gameplay.Death
{
	public sealed class DeathScreenPresenter : IPresenter
	{
		private readonly HeroLifeService _life;
		private readonly DeathScreenView _view;
		private readonly HeroDeathConfig _config;
		private readonly SceneSwitcherService _switcher;
		private readonly ICoroutinesPerformer _coroutines;
		private readonly HeroContext _hero;
		private readonly TentService _tents;
		/// <summary>
		/// Handle of the running reveal coroutine, cleared when it finishes, so Dispose stops only
		/// one still in flight.
		/// </summary>
		private Coroutine _delay;
		private bool _leaving;

		public DeathScreenPresenter(HeroLifeService life, DeathScreenView view, HeroDeathConfig config,
			SceneSwitcherService switcher, ICoroutinesPerformer coroutines, HeroContext hero, TentService tents)
		{
			_life = life;
			_view = view;
			_config = config;
			_switcher = switcher;
			_coroutines = coroutines;
			_hero = hero;
			_tents = tents;
		}

		public void Initialize()
		{
			_life.Died += OnDied;
			_life.Changed += RefreshWarning;
			_view.RestartClicked += Restart;
			_view.MenuClicked += Menu;
			_view.Hide();
			RefreshWarning();
		}

		private void RefreshWarning() => _view.SetWarning("");

		private void OnDied(DangerCause cause)
		{
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
			if (EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(null);
			// Cold and Heat pick their own config sprites, and every other cause uses
			// SuffocationImage; a null sprite makes the view show its procedural fallback.
			var image = cause switch
			{
				DangerCause.Cold => _config.ColdImage,
				DangerCause.Heat => _config.HeatImage,
				_ => _config.SuffocationImage
			};
			_view.Hide();
			_tents.InterruptForDeath();
			_hero.View?.PlayDeathFall();
			_delay = _coroutines.StartPerform(ShowDeath(cause, image));
		}

		private IEnumerator ShowDeath(DangerCause cause, Sprite image)
		{
			// WaitForSecondsRealtime keeps counting even when Time.timeScale is zero.
			yield return new WaitForSecondsRealtime(1.21f);
			_view.ShowDeath(cause, image);
			if (_config.PopupDelayRealSeconds > 0) yield return new WaitForSecondsRealtime(_config.PopupDelayRealSeconds);
			_view.ShowChoices();
			if (EventSystem.current!=null) EventSystem.current.SetSelectedGameObject(_view.FirstSelected);
			_delay = null;
		}

		private void Restart() => Leave(Scenes.Gameplay);
		private void Menu() => Leave(Scenes.MainScene);

		private void Leave(string scene)
		{
			// _leaving makes repeated clicks, or clicks on both buttons, start only one scene
			// switch; nothing in this class resets it.
			if (_leaving) return;
			_leaving = true;
			_view.SetButtonsInteractable(false);
			if (EventSystem.current!=null) EventSystem.current.SetSelectedGameObject(null);
			_coroutines.StartPerform(_switcher.ProcessSwitchTo(scene));
		}

		public void Dispose()
		{
			_life.Died -= OnDied;
			_life.Changed -= RefreshWarning;
			_view.RestartClicked -= Restart;
			_view.MenuClicked -= Menu;
			if(_delay!=null)_coroutines.StopPerform(_delay);
		}
	}
}
