/*
 * Builds the main menu presenter from services resolved from the DI container at call time.
 */
using _Project.Develop.Runtime.Comics;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Utilities.Audio;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.SceneManagement;

namespace _Project.Develop.Runtime.UI.MainScene
{
	public class MainScenePresentersFactory
	{
		private readonly DIContainer _container;

		public MainScenePresentersFactory(DIContainer container)
		{
			_container = container;
		}

		public MainSceneScreenPresenter CreateMainMenuScreen(MainSceneScreenView view)
		{
			// The view receives the audio service's music group before the presenter exists, so
			// its music calls already have a group.
			view.SetMusicGroup(_container.Resolve<AudioService>().MusicGroup);
			return new MainSceneScreenPresenter(view,
				_container.Resolve<SceneSwitcherService>(),
				_container.Resolve<ICoroutinesPerformer>(),
				_container.Resolve<AppStateService>(),
				_container.Resolve<MainScenePopupService>());
		}
	}
}
