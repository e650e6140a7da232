/*
 * The scene switcher calls ProcessRegistrations, then Initialize, then Run. ProcessRegistrations
 * keeps the scene container for the later steps. Initialize binds the UI input and builds the menu
 * screen from the registered factories. Run hands the screen to the player, and OnDestroy disposes
 * the screen presenter.
 */
using System.Collections;
using _Project.Develop.Runtime.Infrastructure;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Core;
using _Project.Develop.Runtime.Utilities.Input.Common;
using _Project.Develop.Runtime.Utilities.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;

namespace _Project.Develop.Runtime.UI.MainScene
{
	/// <summary>
	/// Entry point of the main menu scene: registers the menu's UI root, popup service and
	/// presenters factory, builds the menu screen under the HUD layer and hands control to it.
	/// </summary>
	public class MainSceneBootstrap : SceneBootstrap
	{
		[SerializeField] private MainSceneUIRoot _uiRoot;
		[SerializeField] private CommonInputUIBinding _uiInput;

		private DIContainer _container;
		private MainSceneScreenPresenter _screenPresenter;

		public override void ProcessRegistrations(DIContainer container, IInputSceneArgs sceneArgs = null)
		{
			_container = container;

			container.RegisterAsSingle(_ => _uiRoot);
			container.RegisterAsSingle(c => new MainScenePopupService(c.Resolve<ViewsFactory>(),
				c.Resolve<ProjectPresentersFactory>(), c.Resolve<MainSceneUIRoot>()));
			container.RegisterAsSingle(c => new MainScenePresentersFactory(c));
		}

		public override IEnumerator Initialize()
		{
			// The cast needs the registered ICommonInput to be a CommonInputReader; any other
			// implementation throws InvalidCastException here.
			_uiInput.Initialize((CommonInputReader)_container.Resolve<ICommonInput>());

			MainSceneScreenView view = _container.Resolve<ViewsFactory>()
				.Create<MainSceneScreenView>(ViewIDs.MainSceneScreen, _uiRoot.HUDLayer);
			_screenPresenter = _container.Resolve<MainScenePresentersFactory>().CreateMainMenuScreen(view);
			// The container does not create this presenter, so the container neither initializes
			// nor disposes it. It is initialized here and disposed in OnDestroy.
			_screenPresenter.Initialize();
			yield break;
		}

		public override void Run()
		{
			_container.Resolve<AppStateService>().SetState(AppState.MainMenu);
			// Unlocks and shows the cursor so the menu can be used with the mouse.
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
			// Selecting the screen's first element lets keyboard and gamepad navigation start
			// without a click.
			EventSystem.current.SetSelectedGameObject(_screenPresenter.FirstSelected);
		}

		private void OnDestroy()
		{
			// The null check covers a scene destroyed before Initialize created the presenter.
			_screenPresenter?.Dispose();
		}
	}
}
