/*
 * Checks the tent and the dust piles from the state that Ready builds: the wake-up read, the
 * chosen items held and the bag carried. Pitch presses F, waits until TentService is no longer
 * busy and takes one step, and most tests build on it. Resting with E spends food and game time, Q
 * packs the tent, and a pitched tent holds the hero on a leash. The last two tests place piles
 * with Pile and hold the left mouse button to draw magnetic dust into energy, or warm dust into
 * warmth once the ground has warmed.
 */
using System;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Dust;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Gameplay.Tents;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Tests.GameplaySceneTests;

namespace Tests
{
    public class TentTests
    {
        [Fact]
        public void FPitchesTheTentAtTheFeetWhileTheSetupMinutesPassWithTheHeroHidden()
        {
            GameRun run = Ready();
            GameTimeService time = Scene<GameTimeService>();
            DateTime before = time.Current.DateTime;

            run.Press("<Keyboard>/f");
            // Straight after F the hero's view is hidden while the pitch runs; after IsBusy
            // clears, one extra step comes before it is checked as shown again.
            Assert.False(Scene<HeroContext>().View.gameObject.activeSelf);
            run.WaitUntil(() => !Scene<TentService>().IsBusy);
            Engine.Step();

            // Pitching takes 5 game minutes; the range up to 5.1 allows for the game time of the
            // extra step.
            Assert.InRange((time.Current.DateTime - before).TotalMinutes, 5d, 5.1d);
            Assert.True(Scene<HeroContext>().View.gameObject.activeSelf);
            // y 0 is where the tent is expected on the default floor, at the hero's feet.
            Assert.Equal(0f, GameRun.Find<TentInteractable>().transform.position.y, 3);
            Assert.Contains("Prompt text: [E] Войти в палатку\n[Q] Собрать палатку", Engine.Screen());
        }

        [Fact]
        public void RestingWithFoodFastForwardsSpendsFoodAndTurnsEnergyIntoOxygen()
        {
            GameRun run = Ready();
            HeroResources resources = Scene<HeroResources>();
            GameTimeService time = Scene<GameTimeService>();
            Pitch(run);
            // As an hour and a half outside would.
            resources.SpendOxygen(30f);
            float oxygen = resources.Oxygen.Current.Value;
            DateTime before = time.Current.DateTime;

            run.Press("<Keyboard>/e");
            Assert.True(Scene<TentService>().IsResting);
            Engine.Wait(0.5f);
            Assert.Contains("RestOverlay/Rest text: Отдых\n", Engine.Screen());
            run.WaitUntil(() => !Scene<TentService>().IsResting);

            // The rest passes 120 game minutes and leaves Food at 4.
            Assert.InRange((time.Current.DateTime - before).TotalMinutes, 120d, 120.1d);
            Assert.Equal(4, resources.Food.Value);
            Assert.Equal(100f, resources.Oxygen.Current.Value);
            // Energy ends equal to the oxygen before the rest: oxygen refills to 100 while energy
            // drops by the 30 that were missing, so a full 100 becomes 70.
            Assert.Equal(oxygen, resources.Energy.Current.Value, 1);
            Assert.Contains("Subtitle text: Пара часов сна.", Engine.Screen());
            Engine.Wait(0.5f);
            // Half a second after waking, the rest text is reported as faded.
            Assert.Contains("Rest text: Отдых   (faded)", Engine.Screen());
        }

        [Fact]
        public void RestingWithoutFoodIsRefusedWithItsMessage()
        {
            // Ready is given three items instead of every HeroItem value, and the refusal below
            // depends on that.
            GameRun run = Ready(HeroItem.Tent, HeroItem.Oxygen, HeroItem.MagneticDevice);
            Pitch(run);

            run.Press("<Keyboard>/e");

            Assert.Contains("Text notifications/Hint text: Для отдыха нужна еда.", Engine.Screen());
            Assert.False(Scene<TentService>().IsResting);
            Assert.False(Scene<GameTimeService>().IsFastForwarding);
            // The hint's 2 s, then the panel slides out.
            Engine.Wait(2.5f);
            Assert.DoesNotContain("Для отдыха нужна еда.", Engine.Screen());
        }

        [Fact]
        public void QPacksTheTentAfterItsWorkTimeAndItCanBePitchedAgain()
        {
            GameRun run = Ready();
            GameTimeService time = Scene<GameTimeService>();
            Pitch(run);
            DateTime before = time.Current.DateTime;

            run.Press("<Keyboard>/q");
            run.WaitUntil(() => !Scene<TentService>().IsBusy);
            Engine.Step();

            // Packing also takes 5 game minutes; afterwards no TentInteractable exists and
            // CanPlace is true, so F would pitch again.
            Assert.InRange((time.Current.DateTime - before).TotalMinutes, 5d, 5.1d);
            Assert.Null(GameRun.Find<TentInteractable>());
            Assert.DoesNotContain("палатку", Engine.Screen());
            Assert.True(Scene<TentService>().CanPlace);
        }

        [Fact]
        public void WithTheTentPitchedTheHeroStopsAtTheLeashAndIsToldToPackFirst()
        {
            GameRun run = Ready();
            Pitch(run);
            float tentX = GameRun.Find<TentInteractable>().transform.position.x;

            Character hero = GameRun.Find<Character>();
            Engine.SetControl("<Keyboard>/d", 1f);
            Engine.Wait(3f);
            // stopped is taken after 3 s of holding D and compared with the position a second
            // later; equal values mean the hero is held in place, not still braking.
            float stopped = hero.Position.x;
            Engine.Wait(1f);

            // It brakes from the leash distance (2) on: walking speed 3.5 with a full bag, deceleration 6.
            Assert.InRange(stopped - tentX, 2f, 3f);
            Assert.Equal(stopped, hero.Position.x);
            Assert.Contains("Hint text: [Q] Сначала соберите палатку", Engine.Screen());
        }

        [Fact]
        public void HoldingTheDeviceOnAMagneticPileStopsTheHeroFacingItAndDrainsItIntoEnergyUnlessTheGaugeIsFull()
        {
            Ready();
            HeroResources resources = Scene<HeroResources>();
            // The pile sits at x -2; holding D later, the hero is expected to stop at x 0, facing
            // -1 toward it.
            DustSource pile = Pile(DustKind.Magnetic, -2f);
            Engine.SetControl("<Mouse>/leftButton", 1f);
            Engine.Wait(1f);
            // A full gauge draws nothing.
            Assert.Contains("Hint text: Накопитель МУ заполнен", Engine.Screen());

            // Spending 50 makes room in the gauge: from a full 100 that leaves 50, and the pile's
            // 25 brings it to the 75 checked below.
            resources.Energy.Spend(50f);
            Character hero = GameRun.Find<Character>();
            Engine.SetControl("<Keyboard>/d", 1f);
            Engine.Wait(2f);
            Assert.Contains("Hint text: [ЛКМ] Удерживать — собрать энергию", Engine.Screen());
            Assert.Equal(-1f, hero.Facing);
            Assert.Equal(0f, hero.Position.x, 2);

            // The whole pile, 25 at 8 a second.
            Engine.Wait(1.2f);
            Assert.True(pile.IsDepleted);
            Assert.Equal(75f, resources.Energy.Current.Value, 2);
        }

        [Fact]
        public void AWarmPileGivesNothingOnColdGroundAndFillsTheWarmthOnceTheGroundWarmsAfterTheHeat()
        {
            GameRun run = Ready();
            HeroResources resources = Scene<HeroResources>();
            DustSource pile = Pile(DustKind.Warm, 2f);

            Engine.SetControl("<Mouse>/leftButton", 1f);
            Engine.Wait(1f);
            // On cold ground the warm pile adds nothing to WarmDust.
            Assert.Equal(0f, resources.WarmDust.Current.Value);
            Assert.Contains("Hint text: Пыль остыла", Engine.Screen());

            // Three rests, 08:05 to 10:05, to the heat at 12:00 and through it: the day schedule's ground is warm
            // after the heat, from 14:00.
            Engine.SetControl("<Mouse>/leftButton", 0f);
            Pitch(run);
            // WaitUntil after each E keeps the rests from overlapping, so every press starts a new
            // rest.
            for (int rest = 0; rest < 3; rest++)
            {
                run.Press("<Keyboard>/e");
                run.WaitUntil(() => !Scene<TentService>().IsResting);
            }
            Assert.Equal(14, Scene<GameTimeService>().Current.DateTime.Hour);
            Engine.SetControl("<Mouse>/leftButton", 1f);
            Engine.Wait(1f);
            // About one second of drawing is expected to add between 15 and 17 warmth without
            // using up the pile.
            Assert.InRange(resources.WarmDust.Current.Value, 15f, 17f);
            Assert.False(pile.IsDepleted);
        }

        /// <summary>
        /// The gameplay scene on its default floor, wake_up's three pages read, the hero holding the given items
        /// (all four by default) and carrying the bag.
        /// </summary>
        private static GameRun Ready(params HeroItem[] items)
        {
            var run = new GameRun();
            Enter(run);
            run.PageThroughWakeUp();
            HeroInventory inventory = Scene<HeroInventory>();
            // With no arguments, every HeroItem value from Enum.GetValues is used, so all items
            // are added.
            foreach (HeroItem item in items.Length > 0 ? items : (HeroItem[])Enum.GetValues(typeof(HeroItem)))
                inventory.Add(item);
            Scene<HeroBag>().PickUp();
            return run;
        }

        private static void Pitch(GameRun run)
        {
            run.Press("<Keyboard>/f");
            // Waiting for IsBusy to clear and then taking one step makes sure the tent exists
            // before the caller presses E or Q.
            run.WaitUntil(() => !Scene<TentService>().IsBusy);
            Engine.Step();
        }

        /// <summary>A dust pile of that kind on the floor, as a level places one: a trigger box with its sprite.</summary>
        private static DustSource Pile(DustKind kind, float x)
        {
            BoxCollider2D box = Box(kind + " dust", new Vector2(x, 0.3f), new Vector2(0.8f, 0.6f));
            // The object is deactivated while DustSource is added and its _kind and _renderer are
            // set, then reactivated. This way the component's Awake, which Unity delays on an
            // inactive object, runs with those fields already filled.
            box.isTrigger = true;
            box.gameObject.SetActive(false);
            DustSource pile = box.gameObject.AddComponent<DustSource>();
            GameRun.Set(pile, "_kind", kind);
            GameRun.Set(pile, "_renderer", box.gameObject.AddComponent<SpriteRenderer>());
            box.gameObject.SetActive(true);
            return pile;
        }
    }
}
