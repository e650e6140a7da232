/*
 * Checks how the hero lives or dies by the game clock and the danger schedule: oxygen running out,
 * the heat countdown outside, shelter in a tunnel, a tent rest that outlasts the danger, the
 * tunnel's cold, the direction hint and the pause menu. Game time is pushed with
 * GameTimeService.StartFastForward, mostly through FastForward, which waits until the clock stops
 * or the hero dies. EnterTheDanger places a run at the start of the next dangerous period and
 * returns its survival seconds. Results are read from AppStateService, Time.timeScale and the
 * screen text, and Vignette reads a private field by reflection.
 */
using System;
using System.Reflection;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Gameplay.Tents;
using _Project.Develop.Runtime.Gameplay.World;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.UI.Gameplay.Environment;
using _Project.Develop.Runtime.UI.Gameplay.Pause;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.GameplaySceneTests;

namespace Tests
{
    public class SurvivalTests
    {
        /// <summary>
        /// The Input System control path of the Escape key, shared by the pause tests.
        /// </summary>
        private const string Escape = "<Keyboard>/escape";

        [Fact]
        public void WhenOxygenRunsOutTheHeroSuffocatesAndRestartReloadsTheSceneOnceWithTimeRunning()
        {
            var run = new GameRun();
            Enter(run);
            HoldAllItems();
            var appState = run.Resolve<AppStateService>();

            // A fifth of the oxygen lasts about two game hours: three from 08:00 run it out before the heat at noon.
            Scene<HeroResources>().SpendOxygen(80f);
            // Three game hours are passed here with 4f as the fast-forward's second argument,
            // unlike the 0.5f used by FastForward below.
            Scene<GameTimeService>().StartFastForward(3 * 3600, 4f, TimeAdvanceReason.Normal);
            // Up to 5 s is allowed for the fast-forward to drain the oxygen and reach the Dead
            // state.
            run.WaitUntil(() => appState.Current == AppState.Dead, 5f);
            Assert.Equal(0f, Scene<HeroResources>().Oxygen.Current.Value);
            Assert.Equal(0f, Time.timeScale);

            // The death screen comes first, its choices after it, on real time while time is stopped.
            run.WaitUntil(() => Engine.Screen().Contains("Death title"), 2f);
            Assert.Contains("Death title: Кислород закончился", Engine.Screen());
            Assert.DoesNotContain("Restart label", Engine.Screen());
            run.WaitUntil(() => Engine.Screen().Contains("Restart label: Заново"), 2f);
            Assert.True(Vignette() > 0.5f);

            int loads = 0;
            // loads counts only changes into the Loading state, so it measures how many reloads
            // the restart starts.
            appState.Changed += state => loads += state == AppState.Loading ? 1 : 0;
            Assert.True(Engine.Click("Restart"));
            // The second click's result is not asserted; loads ending at 1 shows that a repeated
            // press does not start another reload.
            Engine.Click("Restart");
            run.WaitUntil(() => appState.Current == AppState.Gameplay);

            Assert.Equal(1, loads);
            Assert.Equal("GameplayScene", SceneManager.GetActiveScene().name);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Scene<HeroLifeService>().IsDead);
            Assert.DoesNotContain("Death title", Engine.Screen());
            // One second after the restart the clock must have moved on, so time runs again
            // instead of staying at the death's timeScale of 0.
            DateTime restarted = Scene<GameTimeService>().Current.DateTime;
            Engine.Wait(1f);
            Assert.True(Scene<GameTimeService>().Current.DateTime > restarted);
        }

        [Fact]
        public void OutsideInTheHeatTheCountdownRunsToTheHeatDeathWhileATunnelShelters()
        {
            var run = new GameRun();
            // The level adds a tunnel centred at x 5 on the floor; EnterTheDanger returns the
            // period's survival time in game seconds.
            double survival = EnterTheDanger(run, () =>
            {
                Floor();
                new GameObject("Tunnel", typeof(TunnelZone)).transform.position = new Vector3(5f, 0f);
            });
            // The danger that EnterTheDanger reached is the one starting at hour 12.
            Assert.Equal(12, Scene<GameTimeService>().Current.DateTime.Hour);

            // Stopping 300 game seconds short of the survival time should leave the countdown at
            // 05:00, since 300 s is five minutes.
            FastForward(run, survival - 300d);
            Assert.Contains("Danger countdown: ЖАРА\n05:00", Engine.Screen());
            Image tint = GameRun.Find<ScreenTintView>().GetComponentInChildren<Image>();
            // While the heat countdown runs, the screen tint must be enabled and redder than it is
            // blue.
            Assert.True(tint.enabled && tint.color.r > tint.color.b);

            // The tunnel (3 to 7 on x) is the shelter from the heat: no countdown runs in it.
            run.Press("<Keyboard>/d", 1.5f);
            // Inside the tunnel 600 s then passes without death, although that is more than the
            // 300 s that were left outside.
            Assert.DoesNotContain("Danger countdown", Engine.Screen());
            FastForward(run, 600d);
            Assert.False(Scene<HeroLifeService>().IsDead);

            // Back outside with A the countdown shows again, and a full survival span after that
            // is enough to kill the hero whether the countdown resumed or restarted.
            run.Press("<Keyboard>/a", 1.5f);
            Assert.Contains("Danger countdown: ЖАРА", Engine.Screen());
            FastForward(run, survival);
            Assert.True(Scene<HeroLifeService>().IsDead);
            Assert.Equal(AppState.Dead, run.Resolve<AppStateService>().Current);
            run.WaitUntil(() => Engine.Screen().Contains("Death title: Критический перегрев"), 2f);
        }

        [Fact]
        public void ARestInTheTentBeforeTheSurvivalTimeRunsOutSavesTheHero()
        {
            var run = new GameRun();
            double survival = EnterTheDanger(run);
            // The bag is picked up before the first Use, which pitches the tent at the hero's
            // feet.
            var tents = Scene<TentService>();
            Vector3 feet = GameRun.Find<Character>().Position;
            Scene<HeroBag>().PickUp();
            tents.Use(feet);
            // The wait covers both the tent appearing and its pitching fast-forward ending, so the
            // next FastForward does not start while one is still running.
            run.WaitUntil(() => tents.HasTent && !Scene<GameTimeService>().IsFastForwarding);
            // Half the survival time passes in the danger first, so the rest begins with the
            // danger still active.
            FastForward(run, survival / 2d);

            // A second Use at the same spot, now that a tent stands there, starts a rest instead
            // of pitching.
            tents.Use(feet);
            Assert.True(tents.IsResting);
            run.WaitUntil(() => !tents.IsResting);

            // A rest in the danger lasts until the next safe period: the hero wakes alive, the countdown gone.
            Assert.False(Scene<HeroLifeService>().IsDead);
            Assert.True(Scene<DayScheduleService>().IsSafe);
            // A further full survival span after waking must not kill the hero, which shows the
            // danger period is over.
            FastForward(run, survival);
            Assert.False(Scene<HeroLifeService>().IsDead);
            Assert.DoesNotContain("Danger countdown", Engine.Screen());
        }

        [Fact]
        public void ATunnelCountsAsColdOutsideTheHeatAndDarkensTheView()
        {
            var run = new GameRun();
            Enter(run, () =>
            {
                Floor();
                // The tunnel is left at the origin, where the test expects the hero to be inside
                // it without walking.
                new GameObject("Tunnel", typeof(TunnelZone));
            });
            HoldAllItems();
            Engine.Wait(3f);
            Assert.True(Scene<DayScheduleService>().IsSafe);
            Assert.Contains("Danger countdown: ХОЛОД", Engine.Screen());
            Assert.True(Vignette() > 0.5f);
            Assert.NotNull(Camera.main.GetComponentInChildren<Volume>());

            // TunnelColdSurvivalMinutes is multiplied by 60 because FastForward takes game
            // seconds.
            FastForward(run, Scene<HeroSurvivalConfig>().TunnelColdSurvivalMinutes * 60d);
            Assert.True(Scene<HeroLifeService>().IsDead);
            run.WaitUntil(() => Engine.Screen().Contains("Death title: Вы замёрзли"), 2f);
        }

        [Fact]
        public void TheDirectionHintFadesInOnceTheHeroIdlesWithAllItemsAndNoTent()
        {
            var run = new GameRun();
            Enter(run);
            CanvasGroup hint = GameRun.Find<DirectionHintView>().GetComponent<CanvasGroup>();
            Engine.Wait(6f);
            Assert.Equal(0f, hint.alpha);

            // The hint's alpha stays 0 through 6 s without all items and through the first 4 s
            // after HoldAllItems, then reads 0.55 at 6 s, so it fades in between 4 and 6 s of
            // idling.
            HoldAllItems();
            Engine.Wait(4f);
            Assert.Equal(0f, hint.alpha);
            Engine.Wait(2f);
            Assert.Equal(0.55f, hint.alpha, 3);
        }

        [Fact]
        public void EscapePausesWithTimeStoppedSettingsReturnToItAndResumeResumes()
        {
            var run = new GameRun();
            Enter(run);
            var appState = run.Resolve<AppStateService>();
            GameTimeService time = Scene<GameTimeService>();

            // paused is read one second after Escape, once the pause has taken hold; a second
            // later the clock must show the same value because timeScale is 0.
            run.Press(Escape);
            Engine.Wait(1f);
            DateTime paused = time.Current.DateTime;
            Engine.Wait(1f);
            Assert.Equal(AppState.Paused, appState.Current);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(paused, time.Current.DateTime);
            string screen = Engine.Screen();
            Assert.Contains("Popups/PausePopup(Clone)/Body/Resume: Продолжить", screen);
            // No faded entry and a Body scale of one mean the popup is fully shown within the
            // second waited.
            Assert.DoesNotContain("(faded)", screen);
            Assert.Equal(Vector3.one, GameRun.Find<PausePopupView>().transform.Find("Body").localScale);

            // Settings open over the pause; Esc closes only them.
            Assert.True(Engine.Click("Settings"));
            Engine.Wait(1f);
            Assert.Contains("SettingsPopup(Clone)", Engine.Screen());
            run.Press(Escape);
            Engine.Wait(1f);
            Assert.DoesNotContain("SettingsPopup(Clone)", Engine.Screen());
            Assert.Equal(AppState.Paused, appState.Current);

            Assert.True(Engine.Click("Resume"));
            Engine.Wait(1f);
            Assert.Equal(AppState.Gameplay, appState.Current);
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("PausePopup", Engine.Screen());
            // The clock has moved past the paused value, so Resume restarted game time.
            Assert.True(time.Current.DateTime > paused);

            // Two Escapes half a second apart open and then close the pause, leaving the state at
            // Gameplay; the log must hold no exception from this quick toggle.
            run.Press(Escape);
            Engine.Wait(0.5f);
            run.Press(Escape);
            Engine.Wait(0.5f);
            Assert.Equal(AppState.Gameplay, appState.Current);
            Assert.DoesNotContain("[Exception]", run.Log.ToString());
        }

        [Fact]
        public void MainMenuFromThePauseReachesTheMainMenu()
        {
            var run = new GameRun();
            Enter(run);
            run.Press(Escape);
            Engine.Wait(1f);

            Assert.True(Engine.Click("Main menu"));
            run.WaitUntil(() => run.Resolve<AppStateService>().Current == AppState.MainMenu);
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            // Leaving through the pause must also put timeScale back to 1, since the pause set it
            // to 0.
            Assert.Equal(1f, Time.timeScale);
        }

        /// <summary>
        /// Enters with the level (the default floor without one), waits out the wake-up, reaches the start of the next dangerous period during the intro, which spends no
        /// oxygen and gathers no exposure, then takes the four items, so the danger counts from here. Returns its survival game seconds.
        /// </summary>
        private static double EnterTheDanger(GameRun run, Action level = null)
        {
            Enter(run, level);
            run.PageThroughWakeUp();
            GameTimeService time = Scene<GameTimeService>();
            DayScheduleService schedule = Scene<DayScheduleService>();
            // Adding 1 to the seconds until the next danger start lands the clock one game second
            // inside that period, so CurrentDefinition below is the danger's; .Value throws if no
            // next danger start is found.
            FastForward(run, time.SecondsUntil(schedule.FindNextDangerStart(time.Current.DateTime).Value) + 1d);
            HoldAllItems();
            return schedule.CurrentDefinition.SurvivalGameSeconds;
        }

        /// <summary>Moves the game clock on by that many game seconds through its own fast-forward.</summary>
        private static void FastForward(GameRun run, double gameSeconds)
        {
            GameTimeService time = Scene<GameTimeService>();
            time.StartFastForward(gameSeconds, 0.5f, TimeAdvanceReason.Normal);
            // The wait also ends on death, as the heat test fast-forwards into one, and it gives
            // up after 2 s.
            run.WaitUntil(() => !time.IsFastForwarding || Scene<HeroLifeService>().IsDead, 2f);
        }

        /// <summary>The strength of the vignette that the vision controller keeps in its volume under the main camera.</summary>
        private static float Vignette()
        {
            VisionController vision = Scene<VisionController>();
            // If the private _vignette field is renamed, GetField returns null and the GetValue
            // call throws.
            var vignette = (Vignette)typeof(VisionController)
                .GetField("_vignette", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(vision);
            return vignette.intensity.value;
        }
    }
}
