/*
 * Drives the application from a fresh start to the main menu and checks where it settles: the
 * active scene, the menu view, a hidden loading screen, a music volume of 0.7 and a log with no
 * exceptions. The second test changes the music volume through SettingsService and saves it with
 * SettingsDataProvider. It then starts a second run on the same data folder to see 0.25 read back.
 * Finally it overwrites the saved file with text that does not parse and expects a third run to
 * fall back to 0.7 and log a warning.
 */
using System.IO;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.UI.LoadingScreen;
using _Project.Develop.Runtime.UI.MainScene;
using _Project.Develop.Runtime.Utilities.Audio;
using _Project.Develop.Runtime.Utilities.DataManagement;
using _Project.Develop.Runtime.Utilities.DataManagement.DataProviders;
using _Project.Develop.Runtime.Utilities.Settings;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReachesTheMainMenuWithTheConfiguredSettings()
        {
            var run = new GameRun();
            // The run is polled until the app state is MainMenu, so the checks below see the
            // settled menu rather than the start-up steps.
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

            // Passing the first run's DataFolder makes the second run read the file the first one
            // just saved.
            var second = new GameRun(first.DataFolder);
            second.WaitUntil(() => second.Resolve<AppStateService>().Current == AppState.MainMenu);
            Assert.Equal(0.25f, second.Resolve<AudioService>().MusicVolume, 3);

            // If the provider saved under another name than SettingsData.json, the third run would
            // still read 0.25 and the volume check below would fail.
            File.WriteAllText(Path.Combine(first.DataFolder, "SettingsData.json"), "{ not json");
            var third = new GameRun(first.DataFolder);
            third.WaitUntil(() => third.Resolve<AppStateService>().Current == AppState.MainMenu);
            Assert.Equal(0.7f, third.Resolve<AudioService>().MusicVolume, 3);
            Assert.Contains("[Warning] SettingsData was not loaded", third.Log.ToString());
        }
    }
}
