/*
 * Checks the comic scene end to end. Open boots a GameRun, waits for the main menu, switches to
 * ComicScene with ComicInputArgs naming the comic and the scene that follows it, and then waits
 * for the Cutscene state. Each test sets input controls through Engine and reads the screen dump,
 * where Shows finds a panel by its caption path. The tests check three things: one press advances
 * exactly one panel, Escape ends the comic at once, and nine unscaled seconds advance it with no
 * input.
 */
using System.Collections.Generic;
using System.Linq;
using _Project.Develop.Runtime.Comics;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class ComicTests
    {
        /// <summary>Reaches the main menu, then opens the comic as the menu's Play and VictoryService do.</summary>
        private static GameRun Open(ComicId comic, string nextScene)
        {
            var run = new GameRun();
            run.WaitUntil(() => run.Resolve<AppStateService>().Current == AppState.MainMenu);
            run.Resolve<ICoroutinesPerformer>().StartPerform(
                run.Resolve<SceneSwitcherService>().ProcessSwitchTo("ComicScene", new ComicInputArgs(comic, nextScene)));
            run.WaitUntil(() => run.Resolve<AppStateService>().Current == AppState.Cutscene);
            return run;
        }

        private static bool Shows(int panel) => Engine.Screen().Contains($"Panel {panel}/Caption {panel}:");

        [Fact]
        public void IntroAdvancesPanelByPanelAndSwitchesToTheGameplaySceneOnce()
        {
            GameRun run = Open(ComicId.Intro, "GameplayScene");
            var states = new List<AppState>();
            // Subscribed only after Open returns, so the list holds just the states that follow
            // the cutscene's start, and an early scene switch would show up in it.
            run.Resolve<AppStateService>().Changed += states.Add;
            Assert.Contains("Caption 1: Жёсткая посадка", Engine.Screen());
            Assert.False(Shows(2));
            Assert.True(Cursor.visible);

            // Space is held for half a second, across many frames, yet it must still advance a
            // single panel.
            run.Press("<Keyboard>/space", 0.5f);
            Assert.True(Shows(2));
            Assert.False(Shows(3));
            run.Press("<Keyboard>/enter");
            run.Press("<Mouse>/leftButton");
            Assert.True(Shows(4));
            Assert.Empty(states);

            // These two presses end the intro, and the switcher then loads the scene named in
            // Open's args.
            run.Press("<Gamepad>/buttonSouth");
            run.Press("<Keyboard>/space");
            run.WaitUntil(() => SceneManager.GetActiveScene().name == "GameplayScene");
            Assert.Equal(1, states.Count(s => s == AppState.Loading));
        }

        [Fact]
        public void EscSkipsTheEndingToTheMainMenuEvenWithAnAdvanceInTheSameFrame()
        {
            GameRun run = Open(ComicId.Ending, "MainScene");
            Assert.Contains("Caption 1: Я пережил", Engine.Screen());

            // Both keys go down before one Step, so they arrive in the same frame. Escape must
            // win, and no panel advance may show.
            Engine.SetControl("<Keyboard>/space", 1f);
            Engine.SetControl("<Keyboard>/escape", 1f);
            Engine.Step();
            Assert.Equal(AppState.Loading, run.Resolve<AppStateService>().Current);
            Assert.False(Shows(2));

            run.WaitUntil(() => run.Resolve<AppStateService>().Current == AppState.MainMenu);
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            Assert.Null(GameRun.Find<ComicSceneBootstrap>());
        }

        [Fact]
        public void TheNextPanelComesAfterNineRealSecondsWithoutInputAndFadesInOnRealTime()
        {
            GameRun run = Open(ComicId.Intro, "GameplayScene");
            // Scaled time is frozen, so the nine-second advance and its fade can only run on
            // unscaled time.
            Time.timeScale = 0f;

            Engine.Wait(8.9f);
            Assert.False(Shows(2));
            // 8.9 + 0.6 = 9.5 s in total: past the nine-second wait, and late enough that caption
            // 2's line no longer carries the faded marker.
            Engine.Wait(0.6f);
            Assert.Contains(Engine.Screen().Split('\n'), line => line.Contains("Caption 2:") && !line.Contains("(faded)"));
            Assert.False(Shows(3));
        }
    }
}
