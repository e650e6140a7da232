using System;
using System.Collections;
using _Project.Develop.Runtime.Infrastructure;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.LoadingScreen;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace _Project.Develop.Runtime.Utilities.SceneManagement
{
    /// <summary>
    /// Switches scenes and owns the container of the current scene. Each scene gets a new child of
    /// the project container, so scene services see the project services but not the previous
    /// scene's ones.
    /// </summary>
    public class SceneSwitcherService
    {
        private readonly SceneLoaderService _sceneLoaderService;
        private readonly ILoadingScreen _loadingScreen;
        private readonly DIContainer _projectContainer;
        private readonly AppStateService _appStateService;

        private DIContainer _currentSceneContainer;

        public SceneSwitcherService(
            SceneLoaderService sceneLoaderService,
            ILoadingScreen loadingScreen,
            DIContainer projectContainer,
            AppStateService appStateService)
        {
            _sceneLoaderService = sceneLoaderService;
            _loadingScreen = loadingScreen;
            _projectContainer = projectContainer;
            _appStateService = appStateService;
        }

        /// <summary>
        /// Runs as a coroutine on the project-wide performer, which survives the scene change. The
        /// previous scene's container is disposed before the new scene loads, and Run is called
        /// only after the bootstrap's Initialize has finished and the loading screen is hidden.
        /// </summary>
        public IEnumerator ProcessSwitchTo(
            string sceneName,
            IInputSceneArgs sceneArgs = null,
            bool isNeedLoadingScreen = true,
            bool isSceneForAdditiveLoading = false)
        {
            _appStateService.SetState(AppState.Loading);

            if (isNeedLoadingScreen)
                _loadingScreen.Show();

            _currentSceneContainer?.Dispose();
            _currentSceneContainer = null;

            yield return _sceneLoaderService.LoadAsync(
                sceneName,
                isSceneForAdditiveLoading ? LoadSceneMode.Additive : LoadSceneMode.Single);

            SceneBootstrap sceneBootstrap = FindBootstrapOf(sceneName);

            _currentSceneContainer = new DIContainer(_projectContainer);

            sceneBootstrap.ProcessRegistrations(_currentSceneContainer, sceneArgs);

            _currentSceneContainer.Initialize();

            yield return sceneBootstrap.Initialize();

            if (isNeedLoadingScreen)
                _loadingScreen.Hide();

            sceneBootstrap.Run();
        }

        /// <summary>
        /// Looks only in the loaded scene, so a scene kept by additive loading cannot hand over its
        /// own bootstrap.
        /// </summary>
        private static SceneBootstrap FindBootstrapOf(string sceneName)
        {
            foreach (SceneBootstrap sceneBootstrap in Object.FindObjectsByType<SceneBootstrap>(FindObjectsSortMode.None))
            {
                if (sceneBootstrap.gameObject.scene.name == sceneName)
                    return sceneBootstrap;
            }

            throw new InvalidOperationException($"Scene '{sceneName}' has no {nameof(SceneBootstrap)}.");
        }
    }
}
