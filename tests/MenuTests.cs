/*
 * Tests the main menu. StartAtMenu boots a GameRun and waits for the MainMenu state; it can reuse
 * an earlier run's data folder, so a second start reads what the first one saved. The helpers
 * click named controls and wait one second for popups to finish showing. The tests cover Play
 * through the loading screen into ComicScene, applying, cancelling and escaping settings edits
 * with their persistence in SettingsData.json, and the exit confirmation.
 */
using System.IO;
using System.Linq;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.UI.Confirm;
using _Project.Develop.Runtime.UI.LoadingScreen;
using _Project.Develop.Runtime.UI.Settings;
using _Project.Develop.Runtime.Utilities.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        private const string Escape = "<Keyboard>/escape";

        private static GameRun StartAtMenu(string dataFolder = null)
        {
            var run = new GameRun(dataFolder);
            run.WaitUntil(() => run.Resolve<AppStateService>().Current == AppState.MainMenu);
            return run;
        }

        /// <summary>Clicks a menu control and waits for the popup it opens to finish showing.</summary>
        private static void Open(string control)
        {
            Assert.True(Engine.Click(control));
            Engine.Wait(1f);
        }

        private static SettingsPopupView OpenAudioSettings()
        {
            Open("Settings lever");
            Assert.True(Engine.Click("Audio tab"));
            return GameRun.Find<SettingsPopupView>();
        }

        /// <summary>Selects the music slider and nudges it by one step with the arrow key.</summary>
        private static void NudgeMusic(GameRun run, string arrow)
        {
            Assert.True(Engine.Click("Music volume"));
            run.Press("<Keyboard>/" + arrow);
        }

        [Fact]
        public void PlaySwitchesOnceToTheIntroComicThroughTheLoadingScreen()
        {
            GameRun run = StartAtMenu();
            var appState = run.Resolve<AppStateService>();
            int switches = 0;
            // Counts only transitions into Loading, so a second scene switch would raise it above
            // one.
            appState.Changed += state => switches += state == AppState.Loading ? 1 : 0;

            // The launch control is selected when the menu starts: Submit presses it.
            run.Press("<Keyboard>/enter");
            // After Submit the launch control shows its pressed sprite, but the app is still in
            // the main menu.
            Image launch = Object.FindObjectsByType<Image>(FindObjectsSortMode.None).Single(i => i.name == "Launch control");
            Assert.EndsWith("button_pressed", launch.sprite.name);
            Assert.Equal(AppState.MainMenu, appState.Current);
            Engine.Click("Launch control");

            run.WaitUntil(() => appState.Current == AppState.Loading, 1f);
            Assert.True(run.Resolve<ILoadingScreen>().IsShow);
            // A click during loading, followed by a full second of waiting, must not start a
            // second switch.
            Engine.Click("Launch control");
            Engine.Wait(1f);

            Assert.Equal(1, switches);
            Assert.Equal("ComicScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SettingsApplySavesForTheNextStartAndCancelOrEscapeDiscardsEdits()
        {
            GameRun first = StartAtMenu();
            var audio = first.Resolve<AudioService>();
            SettingsPopupView popup = OpenAudioSettings();
            // The default music volume is 0.7, and one arrow step changes it by 0.1, so one right
            // nudge gives 0.8.
            Assert.Equal(0.7f, popup.MusicVolume, 3);

            NudgeMusic(first, "rightArrow");
            Assert.True(Engine.Click("Apply"));
            // Apply writes the settings file; the wait lasts until it appears in this run's data
            // folder.
            first.WaitUntil(() => File.Exists(Path.Combine(first.DataFolder, "SettingsData.json")));
            Assert.Equal(0.8f, audio.MusicVolume, 3);

            NudgeMusic(first, "rightArrow");
            // The second nudge would give 0.9. Cancel must discard it and keep the applied 0.8.
            Assert.True(Engine.Click("Cancel"));
            first.WaitUntil(() => GameRun.Find<SettingsPopupView>() == null);
            Assert.Equal(0.8f, audio.MusicVolume, 3);

            popup = OpenAudioSettings();
            Assert.Equal(0.8f, popup.MusicVolume, 3);
            NudgeMusic(first, "leftArrow");
            // The left nudge would give 0.7. Escape closes the popup and must discard that edit
            // too.
            first.Press(Escape);
            first.WaitUntil(() => GameRun.Find<SettingsPopupView>() == null);
            Assert.Equal(0.8f, audio.MusicVolume, 3);

            // A fresh run on the same data folder must load the applied 0.8, in both the audio
            // service and the popup.
            GameRun second = StartAtMenu(first.DataFolder);
            Assert.Equal(0.8f, second.Resolve<AudioService>().MusicVolume, 3);
            Assert.Equal(0.8f, OpenAudioSettings().MusicVolume, 3);
            Assert.DoesNotContain("[Exception]", first.Log + second.Log.ToString());
        }

        [Fact]
        public void ExitAsksFirstEscapeKeepsTheGameAndConfirmQuits()
        {
            GameRun run = StartAtMenu();
            Open("Ejection cable");
            Assert.Contains("Body/Message: Выйти из игры?", Engine.Screen());

            // Escape closes the confirm popup without requesting a quit.
            run.Press(Escape);
            run.WaitUntil(() => GameRun.Find<ConfirmPopupView>() == null);
            Assert.False(Engine.QuitRequested);

            Open("Ejection cable");
            Assert.True(Engine.Click("Confirm"));
            Assert.True(Engine.QuitRequested);
        }
    }
}
