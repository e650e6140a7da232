using System;
using System.Reflection;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Infrastructure;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Gameplay.Clock;
using _Project.Develop.Runtime.UI.Gameplay.Resources;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.Input.Common;
using _Project.Develop.Runtime.Utilities.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class GameplaySceneTests
    {
        [Fact]
        public void GameplaySceneStartsWithTheHeroStandingOnTheFloor()
        {
            var run = new GameRun();
            Enter(run);
            Character hero = GameRun.Find<Character>();
            float startX = hero.Position.x;

            // The wake-up lays the hero down for 2.2 s and raises it over 1.1 s: D moves it only after that.
            Engine.SetControl("<Keyboard>/d", 1f);
            Engine.Wait(3.2f);
            Assert.True(hero.IsScripted);
            Assert.Equal(startX, hero.Position.x);
            Engine.Wait(0.3f);
            Assert.False(hero.IsScripted);
            Assert.True(hero.Position.x > startX);
            Engine.SetControl("<Keyboard>/d", 0f);
            Engine.Wait(1f);

            Assert.Equal(CommonInputMode.Gameplay, run.Resolve<ICommonInput>().CurrentMode);
            Assert.True(hero.IsGrounded);
            Assert.Equal(0f, hero.GetComponent<Collider2D>().bounds.min.y, 3);
            Assert.Equal(0f, GameRun.Find<BagView>().GetComponent<Collider2D>().bounds.min.y, 3);
            Assert.Equal(hero.Position + new Vector3(0f, 1f, -10f), Camera.main.transform.position);
            Assert.DoesNotContain("[Exception]", run.Log.ToString());
        }

        [Fact]
        public void WithoutGroundTheSceneStillStartsAndTheHeroFalls()
        {
            var run = new GameRun();
            Enter(run, () => { });
            float startHeight = GameRun.Find<Character>().Position.y;
            run.WaitUntil(() => !GameRun.Find<Character>().IsScripted);
            Engine.Wait(1f);

            Character hero = GameRun.Find<Character>();
            Assert.False(hero.IsGrounded);
            Assert.True(hero.CurrentVelocity.y < -2f);
            Assert.True(hero.Position.y < startHeight - 1f);
            Assert.DoesNotContain("[Exception]", run.Log.ToString());
        }

        [Fact]
        public void TheHeroIsPlacedOnTheGroundBelowTriggersOnItsWay()
        {
            var run = new GameRun();
            Enter(run, () =>
            {
                Floor(-3f);
                Box("Zone", new Vector2(0f, 0f), new Vector2(4f, 1f)).isTrigger = true;
            });

            // Placed at once, before any physics step: on the floor, not on the zone above it.
            Assert.Equal(-3f, GameRun.Find<Character>().GetComponent<Collider2D>().bounds.min.y, 3);
        }

        [Fact]
        public void TheClockShowsTheStartDateAndRunsSlowedUntilTheFourItemsAreHeld()
        {
            var run = new GameRun();
            Enter(run);
            GameTimeService time = Scene<GameTimeService>();
            Assert.Contains("GameClock/DateText: 10.11.2036", Engine.Screen());
            DateTime entered = time.Current.DateTime;

            // Intro: 60 game seconds a real second, times IntroTimeMultiplier 0.2.
            Engine.Wait(10f);
            Assert.Equal(120d, (time.Current.DateTime - entered).TotalSeconds, 0);
            Assert.Equal(HandAngle(time), ClockHandAngle(), 1);

            HoldAllItems();
            DateTime withItems = time.Current.DateTime;
            Engine.Wait(10f);
            Assert.Equal(600d, (time.Current.DateTime - withItems).TotalSeconds, 0);
        }

        [Fact]
        public void TheFourGaugesShowTheHeroResources()
        {
            var run = new GameRun();
            Enter(run);
            HeroResourcesView view = GameRun.Find<HeroResourcesView>();
            string screen = Engine.Screen();

            Assert.Contains("Resources/Food/Food label: ЕДА", screen);
            Assert.Contains("Resources/Energy/Energy label: ЭНЕРГИЯ", screen);
            Assert.Contains("Resources/Oxygen/Oxygen label: КИСЛОРОД", screen);
            Assert.Contains("Resources/WarmDust/WarmDust label: ТЕПЛО", screen);
            Assert.Equal(0f, Fill(view.Food));
            Assert.Equal(1f, Fill(view.Energy));
            Assert.Equal(1f, Fill(view.Oxygen));
            Assert.Equal(0f, Fill(view.WarmDust));

            // The food found at the crash site fills the bag: 5 of 5.
            Scene<HeroInventory>().Add(HeroItem.Food);
            Assert.Equal(5, Scene<HeroResources>().Food.Value);
            Assert.Equal(1f, Fill(view.Food));
        }

        /// <summary>
        /// Goes from the main menu into the gameplay scene through the scene switcher and returns once it runs.
        /// The level is placed while the scene loads, before its bootstrap looks for ground: by default a floor
        /// whose top is at y = 0. The hero spawns above x = 0 and is dropped onto the first ground below y = 2;
        /// the bag lies 3 units to its right.
        /// </summary>
        internal static void Enter(GameRun run, Action level = null)
        {
            run.WaitUntil(() => run.Resolve<AppStateService>().Current == AppState.MainMenu);
            void OnLoaded(Scene scene, LoadSceneMode mode)
            {
                if (scene.name != Scenes.Gameplay)
                    return;
                SceneManager.sceneLoaded -= OnLoaded;
                (level ?? (() => Floor()))();
            }
            SceneManager.sceneLoaded += OnLoaded;
            run.Resolve<ICoroutinesPerformer>().StartPerform(run.Resolve<SceneSwitcherService>().ProcessSwitchTo(Scenes.Gameplay));
            run.WaitUntil(() => run.Resolve<AppStateService>().Current == AppState.Gameplay);
        }

        /// <summary>Gives the hero the four items, as the pickups would.</summary>
        internal static void HoldAllItems()
        {
            foreach (HeroItem item in Enum.GetValues(typeof(HeroItem)))
                Scene<HeroInventory>().Add(item);
        }

        /// <summary>A solid floor with its top at the given height.</summary>
        internal static BoxCollider2D Floor(float top = 0f, float left = -100f, float right = 100f) =>
            Box("Floor", new Vector2((left + right) / 2f, top - 0.5f), new Vector2(right - left, 1f));

        /// <summary>A solid box collider of that size centred at the point (level content: walls, steps, zones).</summary>
        internal static BoxCollider2D Box(string name, Vector2 center, Vector2 size)
        {
            var box = new GameObject(name, typeof(BoxCollider2D));
            box.transform.position = center;
            var collider = box.GetComponent<BoxCollider2D>();
            collider.size = size;
            return collider;
        }

        /// <summary>Resolves from the running gameplay scene's container (HeroContext, HeroInventory, HeroResources, GameTimeService ...).</summary>
        internal static T Scene<T>()
        {
            var container = (DIContainer)typeof(GameplaySceneBootstrap)
                .GetField("_container", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(GameRun.Find<GameplaySceneBootstrap>());
            return container.Resolve<T>();
        }

        /// <summary>Clockwise from the 00:00 position, in degrees.</summary>
        private static float HandAngle(GameTimeService time) => (float)(360d - time.Current.DayProgress * 360d);

        private static float ClockHandAngle() => GameRun.Find<GameClockView>().transform.Find("Clock hand").localRotation.eulerAngles.z;

        private static float Fill(ResourceGaugeView gauge)
        {
            object liquid = typeof(ResourceGaugeView).GetField("_liquid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gauge);
            return (float)liquid.GetType().GetField("_targetFill", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(liquid);
        }
    }
}
