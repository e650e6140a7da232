/*
 * Plays story pieces in the gameplay scene by building a floor and one zone component in the level
 * callback of GameplaySceneTests.Enter, then walking the hero into the zone with the D key. After
 * each step or wait the tests read the screen text from Engine.Screen. They cover monologue pages
 * that wait for E and pages that advance on their own once all items are held. They also cover a
 * timed hint next to a repeated one, a gate that blocks until all items are held, and the victory
 * zone leading through a cutscene and comic to the main menu.
 */
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Gameplay.Story;
using _Project.Develop.Runtime.Gameplay.World;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class StoryTests
    {
        [Fact]
        public void WithoutTheItemsMonologuePagesWaitForEAndWithThemTheyRunOnTime()
        {
            var run = new GameRun();
            GameplaySceneTests.Enter(run, () =>
            {
                GameplaySceneTests.Floor();
                // The zone sits at x 6, away from the start, and GameRun.Set writes its private
                // _monologueId, so this monologue plays only when the hero walks there later.
                Zone<MonologueZone>(6f, "_monologueId", "after_first_rest");
            });
            // Ten seconds is allowed for the first subtitle page to appear; the [E] prompt shows
            // that these pages wait for a key press.
            Engine.Wait(10f);
            Assert.Contains("Subtitle text: Тихо. Значит, живой.", Engine.Screen());
            Assert.Contains("[E] Продолжить", Engine.Screen());

            run.Press("<Keyboard>/e");
            Assert.Contains("Subtitle text: Отсюда Земли не видно.", Engine.Screen());
            run.Press("<Keyboard>/e");
            Assert.Contains("Subtitle text: Сначала соберу", Engine.Screen());
            run.Press("<Keyboard>/e");
            // After the third E no subtitle remains, so this paged sequence had exactly three
            // pages.
            Assert.DoesNotContain("Subtitle text:", Engine.Screen());

            GameplaySceneTests.HoldAllItems();
            // With all items held, reaching x 6 plays the zone's monologue without the [E] prompt:
            // its pages advance on their own and are gone 4.6 s later.
            Walk(run, 6f);
            Assert.Contains("Subtitle text: Пара часов сна.", Engine.Screen());
            Assert.DoesNotContain("[E] Продолжить", Engine.Screen());
            Engine.Wait(4.6f);
            Assert.DoesNotContain("Subtitle text:", Engine.Screen());
        }

        [Fact]
        public void ATimedHintLeavesAfterItsTimeWhileARepeatedOneStays()
        {
            var run = new GameRun();
            GameplaySceneTests.Enter(run, () =>
            {
                GameplaySceneTests.Floor();
                // At x 0, with no walk, the hint is expected within the first second of play.
                Zone<HintZone>(0f, "_hintId", "Грунт здесь рыхлый.");
            });
            Engine.Wait(1f);
            Assert.Contains("Text notifications/Hint text: Грунт здесь рыхлый.", Engine.Screen());
            Assert.Contains("Hint panel/Hint text: [A][D] Идти", Engine.Screen());

            // Shown for 2 s, then the notification slides out; the controls hint has no timer.
            Engine.Wait(2f);
            Assert.DoesNotContain("Грунт здесь рыхлый.", Engine.Screen());
            Assert.Contains("Hint panel/Hint text: [A][D] Идти", Engine.Screen());

            // The low-oxygen warning is shown again every tick: that restarts its timer, so it is
            // never dropped and shown anew.
            GameplaySceneTests.HoldAllItems();
            HeroResources resources = GameplaySceneTests.Scene<HeroResources>();
            // Spending 80% of the maximum leaves a fifth of the oxygen, enough to bring up the
            // low_oxygen hint that is checked below.
            resources.SpendOxygen(resources.Oxygen.Maximum * 0.8f);
            Engine.Step();
            HintService hints = GameplaySceneTests.Scene<HintService>();
            // The counter is attached only after one step, so the first display of the warning is
            // not counted; zero changes over 5 s means it was never dropped and shown again.
            int changes = 0;
            hints.Changed += () => changes++;
            Engine.Wait(5f);
            Assert.Equal("low_oxygen", hints.CurrentSource);
            Assert.Equal(0, changes);
        }

        [Fact]
        public void TheGateRefusesWithoutTheItemsAndOpensOnceAllAreHeld()
        {
            var run = new GameRun();
            BoxCollider2D blocker = null;
            GameplaySceneTests.Enter(run, () =>
            {
                GameplaySceneTests.Floor();
                blocker = GameplaySceneTests.Box("Gate blocker", new Vector2(6f, 2f), new Vector2(0.4f, 4f));
                // The gate's _blocker is the box built above, at x 6 and 0.4 wide, so its left
                // edge is at 5.8. Enabled, it holds the hero below x 5.6; after HoldAllItems it is
                // disabled and the hero passes x 7.
                Zone<ExplorationGate>(6f, "_blocker", blocker);
            });
            Character hero = GameRun.Find<Character>();
            // Paging through the wake-up first means the subtitle read after the walk is the
            // gate's refusal rather than an opening page.
            run.PageThroughWakeUp();

            Walk(run, 8f);
            Assert.True(hero.Position.x < 5.6f);
            Assert.Contains("Subtitle text: Рано. Без палатки", Engine.Screen());
            run.Press("<Keyboard>/e");

            GameplaySceneTests.HoldAllItems();
            Assert.False(blocker.enabled);
            Walk(run, 8f);
            Assert.True(hero.Position.x > 7f);
        }

        [Fact]
        public void TheVictoryZoneEndsInTheEndingComicAndThenTheMainMenu()
        {
            var run = new GameRun();
            GameplaySceneTests.Enter(run, () =>
            {
                GameplaySceneTests.Floor();
                // No field is set, so only the position matters: the zone is 4 wide around x 8,
                // spanning 6 to 10, so a walk that stops once the hero passes 6 already enters it.
                Zone<VictoryZone>(8f);
            });
            GameplaySceneTests.HoldAllItems();
            Walk(run, 6f);
            Assert.Equal(AppState.Cutscene, run.Resolve<AppStateService>().Current);
            Assert.Contains("Subtitle text: Вот она.", Engine.Screen());

            // At least 10 real seconds, and the monologue's end, before the comic.
            Engine.Wait(8f);
            // Eight seconds in, the scene has not changed yet; the first comic caption is then
            // awaited for up to 4 s more, so it must appear between 8 and 12 s.
            Assert.Equal("GameplayScene", SceneManager.GetActiveScene().name);
            run.WaitUntil(() => Engine.Screen().Contains("Caption 1: Я пережил"), 4f);

            // Three space presses are what the test expects to get through the comic, after which
            // the app must reach MainMenu in MainScene.
            for (int i = 0; i < 3; i++)
                run.Press("<Keyboard>/space");
            run.WaitUntil(() => run.Resolve<AppStateService>().Current == AppState.MainMenu);
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        }

        /// <summary>A zone centred on the floor at x, 4 wide and 30 high, with its serialized fields set.</summary>
        private static void Zone<T>(float x, string field = null, object value = null) where T : HeroZone
        {
            T zone = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
            zone.transform.position = new Vector3(x, 0f, 0f);
            // With no field name the zone keeps its default values, which the VictoryZone call
            // relies on.
            if (field != null)
                GameRun.Set(zone, field, value);
        }

        /// <summary>Holds D until the hero is past x or the time runs out.</summary>
        private static void Walk(GameRun run, float x, float seconds = 6f)
        {
            Character hero = GameRun.Find<Character>();
            Engine.SetControl("<Keyboard>/d", 1f);
            // The loop ends at whichever comes first, the hero passing x or the time budget
            // counted in FrameStep increments, so a blocked hero stops the walk after 6 s of
            // steps.
            for (float t = 0f; t < seconds && hero.Position.x < x; t += Engine.FrameStep)
                Engine.Step();
            // One more step after releasing D lets the game see the key as up before the caller
            // checks positions.
            Engine.SetControl("<Keyboard>/d", 0f);
            Engine.Step();
        }
    }
}
