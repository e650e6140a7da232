using System.Collections;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Utilities.Audio;
using _Project.Develop.Runtime.Utilities.ConfigsManagement;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.DataManagement.DataProviders;
using _Project.Develop.Runtime.Utilities.SceneManagement;
using _Project.Develop.Runtime.Utilities.Settings;
using UnityEngine;
using UnityEngine.Video;

namespace _Project.Develop.Runtime.Infrastructure.EntryPoint
{
    /// <summary>
    /// The object of the first scene. It builds the project container, plays the startup intro,
    /// loads the configs and the saved settings, then switches to the main menu. It lives across
    /// scene loads, and the container is disposed when the application quits.
    /// </summary>
    public class GameEntryPoint : MonoBehaviour
    {
        [SerializeField] private VideoClip _introClip;

        private DIContainer _projectContainer;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);

            _projectContainer = new DIContainer();
            ProjectContextRegistrations.Process(_projectContainer);
            _projectContainer.Initialize();

            Application.quitting += OnQuitting;
            _projectContainer.Resolve<ICoroutinesPerformer>().StartPerform(Initialize());
        }

        private IEnumerator Initialize()
        {
            StartupIntro intro = gameObject.AddComponent<StartupIntro>();
            intro.Begin(_introClip, _projectContainer.Resolve<AudioService>().MusicGroup);
            yield return new WaitUntil(() => intro.Finished);
            intro.Close();

            // SettingsService reads its defaults from the configs, and the saved settings are
            // applied through it, so both wait for the configs.
            yield return _projectContainer.Resolve<ConfigsProviderService>().LoadAsync();
            _projectContainer.Resolve<SettingsService>().Initialize();

            Task settingsLoading = _projectContainer.Resolve<SettingsDataProvider>().LoadAsync();
            yield return new WaitUntil(() => settingsLoading.IsCompleted);

            yield return _projectContainer.Resolve<SceneSwitcherService>().ProcessSwitchTo(Scenes.MainScene);
        }

        private void OnQuitting()
        {
            Application.quitting -= OnQuitting;
            _projectContainer.Dispose();
        }
    }
}
