using System.IO;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Infrastructure.EntryPoint;
using _Project.Develop.Runtime.UI.LoadingScreen;
using _Project.Develop.Runtime.UI.MainScene;
using _Project.Develop.Runtime.Utilities.Audio;
using _Project.Develop.Runtime.Utilities.DataManagement;
using _Project.Develop.Runtime.Utilities.DataManagement.DataProviders;
using _Project.Develop.Runtime.Utilities.Input.Common;
using _Project.Develop.Runtime.Utilities.SceneManagement;
using _Project.Develop.Runtime.Utilities.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void ProjectRegistrationsResolveInitializeAndDisposeAsOneGraph()
        {
            Engine.Reset();
            var container = new DIContainer();
            ProjectContextRegistrations.Process(container);
            container.Initialize();
            var sceneContainer = new DIContainer(container);

            ICommonInput input = container.Resolve<ICommonInput>();
            // The NonLazy reader was created and initialized, or switching its mode would throw.
            sceneContainer.Resolve<AppStateService>().SetState(AppState.MainMenu);
            Assert.Equal(CommonInputMode.UI, input.CurrentMode);
            Assert.Same(container.Resolve<SceneSwitcherService>(), sceneContainer.Resolve<SceneSwitcherService>());

            sceneContainer.Dispose();
            Assert.Equal(CommonInputMode.UI, input.CurrentMode);
            container.Dispose();
            Assert.Equal(CommonInputMode.Disabled, input.CurrentMode);
        }

        [Fact]
        public void StartReachesTheMainMenuWithTheConfiguredSettings()
        {
            var run = new GameRun();
            run.WaitUntil(() => run.Resolve<AppStateService>().Current == AppState.MainMenu);

            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            Assert.True(GameRun.Find<MainSceneScreenView>().gameObject.activeInHierarchy);
            Assert.False(run.Resolve<ILoadingScreen>().IsShow);
            Assert.Equal(0.7f, run.Resolve<AudioService>().MusicVolume, 3);
            Assert.DoesNotContain("[Exception]", run.Log.ToString());
        }

        [Fact]
        public async Task StartReadsSavedSettingsAndFallsBackFromACorruptFile()
        {
            var first = new GameRun();
            first.WaitUntil(() => first.Resolve<AppStateService>().Current == AppState.MainMenu);
            SettingsService settings = first.Resolve<SettingsService>();
            SettingsData changed = settings.GetSnapshot();
            changed.MusicVolume = 0.25f;
            settings.UpdateSettings(changed);
            Assert.True((await first.Resolve<SettingsDataProvider>().SaveAsync()).IsSuccess);

            var second = new GameRun(first.DataFolder);
            second.WaitUntil(() => second.Resolve<AppStateService>().Current == AppState.MainMenu);
            Assert.Equal(0.25f, second.Resolve<AudioService>().MusicVolume, 3);

            File.WriteAllText(Path.Combine(first.DataFolder, "SettingsData.json"), "{ not json");
            var third = new GameRun(first.DataFolder);
            third.WaitUntil(() => third.Resolve<AppStateService>().Current == AppState.MainMenu);
            Assert.Equal(0.7f, third.Resolve<AudioService>().MusicVolume, 3);
            Assert.Contains("[Warning] SettingsData was not loaded", third.Log.ToString());
        }
    }
}
