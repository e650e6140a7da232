using System;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Gameplay.World;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class MovementTests
    {
        private static Character Hero => GameRun.Find<Character>();
        private static HeroBag Bag => GameplaySceneTests.Scene<HeroBag>();

        [Fact]
        public void DMovesTheHeroRightAtMostAtItsMaximumSpeedAndReleasingStopsIt()
        {
            GameRun run = Start();
            float startX = Hero.Position.x, fastest = 0f;

            Engine.SetControl("<Keyboard>/d", 1f);
            for (int frame = 0; frame < 60; frame++)
            {
                Engine.Step();
                fastest = Mathf.Max(fastest, Hero.CurrentVelocity.x);
            }
            Engine.SetControl("<Keyboard>/d", 0f);

            // CharacterConfig's MaxSpeed 5, reached after 1/3 s at Acceleration 15.
            Assert.InRange(fastest, 4.9f, 5f);
            Assert.InRange(Hero.Position.x - startX, 3.5f, 5f);
            Engine.Wait(1f);
            float stoppedX = Hero.Position.x;
            Engine.Wait(0.5f);
            Assert.Equal(0f, Hero.CurrentVelocity.x);
            Assert.Equal(stoppedX, Hero.Position.x);
            Assert.DoesNotContain("[Exception]", run.Log.ToString());
        }

        [Fact]
        public void SpaceJumpsFromTheGroundAndNotInMidAirEvenAgainstAWall()
        {
            GameRun run = Start(() =>
            {
                GameplaySceneTests.Floor();
                GameplaySceneTests.Box("Wall", new Vector2(3f, 5f), new Vector2(2f, 10f));
            });
            float groundY = Hero.Position.y;
            // Pushing against the wall the whole time: its contact is no ground.
            Engine.SetControl("<Keyboard>/d", 1f);
            Engine.Wait(1f);
            Assert.Equal(1.7f, Hero.Position.x, 3);

            run.Press("<Keyboard>/space");
            Engine.Wait(0.5f);
            Assert.False(Hero.IsGrounded);
            Assert.True(Hero.Position.y > groundY + 1f);
            float rising = Hero.CurrentVelocity.y;
            run.Press("<Keyboard>/space");
            Assert.True(Hero.CurrentVelocity.y < rising);

            run.WaitUntil(() => Hero.IsGrounded);
            Assert.Equal(groundY, Hero.Position.y, 3);
        }

        [Fact]
        public void AThrownBagLandsOnTheAimedSideAndEPicksItUp()
        {
            GameRun run = Start();
            PickUpBag(run);
            Assert.True(Bag.IsOnHero);

            Throw(run, Hero.Position + new Vector3(-5f, 0f));
            Assert.True(Bag.IsInFlight);
            run.WaitUntil(() => !Bag.IsInFlight);
            Assert.False(Bag.IsOnHero);
            Assert.True(Bag.Position.x < Hero.Position.x - 3f);
            Assert.Equal(0f, GameRun.Find<BagView>().GetComponent<Collider2D>().bounds.min.y, 3);

            PickUpBag(run);
            Assert.True(Bag.IsOnHero);
            // Carried on the back: behind the hero, who faces left after walking to the bag.
            Assert.Equal(Hero.Position.x + 0.42f, Bag.Position.x, 3);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AFallFromHeightWithTheBagCarriedIsAHardLandingThatCostsOxygenButTheBagLyingBelowCushionsIt(bool carried)
        {
            // The bag spawns 3 units right of the hero: on the upper floor to be picked up and carried, or past
            // the edge, where it falls down and lies near the spot where the hero lands, cushioning the fall.
            float edge = carried ? 4f : 2f;
            GameRun run = Start(() =>
            {
                GameplaySceneTests.Floor(0f, -100f, edge);
                GameplaySceneTests.Floor(-6f, edge, 100f);
            });
            GameplaySceneTests.HoldAllItems();
            HeroResources resources = GameplaySceneTests.Scene<HeroResources>();
            if (carried)
                PickUpBag(run);

            Engine.SetControl("<Keyboard>/d", 1f);
            run.WaitUntil(() => !Hero.IsGrounded);
            Engine.SetControl("<Keyboard>/d", 0f);
            float before = 0f;
            // Landed: on the ground, or laid down by a hard landing.
            run.WaitUntil(() =>
            {
                if (!Hero.IsGrounded && !Hero.IsScripted)
                    before = resources.Oxygen.Current.Value;
                return Hero.IsGrounded || Hero.IsScripted;
            });

            // HeroSurvivalConfig: HardLandingSpeed 5 (a 6-unit fall at gravity scale 0.3 lands at about 5.9), cost 5.
            Assert.Equal(carried ? 5f : 0f, before - resources.Oxygen.Current.Value, 1);
            Assert.False(Bag.IsOnHero);
            Assert.Equal(carried, Engine.Screen().Contains("Скафандр травит воздух"));

            // A hard landing lays the hero down (a 0.21 s fall, then 0.55 s lying) and raises it over 1.15 s: A moves
            // it only after that.
            float landedX = Hero.Position.x;
            Engine.SetControl("<Keyboard>/a", 1f);
            Engine.Wait(1.8f);
            Assert.Equal(carried, Hero.IsScripted);
            Assert.Equal(carried, Hero.Position.x == landedX);
            Engine.Wait(0.2f);
            Assert.False(Hero.IsScripted);
            Assert.True(Hero.Position.x < landedX);
        }

        [Fact]
        public void ALedgeClimbEndsWithTheHeroAtTheLedgeTargetAndNoLongerScripted()
        {
            GameRun run = Start(() =>
            {
                GameplaySceneTests.Floor();
                GameplaySceneTests.Box("Step", new Vector2(18f, 1f), new Vector2(24f, 2f));
                Ledge(new Vector2(5.7f, 0.6f), new Vector2(7.7f, 2.6f));
            });
            PickUpBag(run);
            run.Press("<Keyboard>/d", 2f);
            Assert.Equal(5.7f, Hero.Position.x, 3);

            // With the bag still carried, E at the wall does not climb.
            run.Press("<Keyboard>/e");
            Assert.False(Hero.IsScripted);

            Throw(run, new Vector3(6.5f, 6f));
            run.WaitUntil(() => !Bag.IsInFlight);
            Assert.Contains("Prompt text: [E] Залезть", Engine.Screen());
            run.Press("<Keyboard>/e");
            Assert.True(Hero.IsScripted);
            run.WaitUntil(() => !Hero.IsScripted);

            Assert.Equal(new Vector3(7.7f, 2.6f, 0f), Hero.Position);
            Assert.True(Bag.IsOnHero);
            Engine.Wait(0.5f);
            Assert.True(Hero.IsGrounded);
            Assert.Equal(2.6f, Hero.Position.y, 3);
        }

        /// <summary>Enters the gameplay scene with the level and lets each of the wake-up monologue's three pages take its E press.</summary>
        private static GameRun Start(Action level = null)
        {
            var run = new GameRun();
            GameplaySceneTests.Enter(run, level);
            run.PageThroughWakeUp();
            return run;
        }

        /// <summary>Walks to the bag until it is in reach and presses E.</summary>
        private static void PickUpBag(GameRun run)
        {
            string key = Bag.Position.x > Hero.Position.x ? "<Keyboard>/d" : "<Keyboard>/a";
            Engine.SetControl(key, 1f);
            run.WaitUntil(() => Mathf.Abs(Bag.Position.x - Hero.Position.x) < 1.5f);
            Engine.SetControl(key, 0f);
            run.Press("<Keyboard>/e");
        }

        /// <summary>Aims with the right mouse button held at the world point, then throws with the left.</summary>
        private static void Throw(GameRun run, Vector3 target)
        {
            Engine.SetControl("<Mouse>/rightButton", 1f);
            Engine.SetPointer(Camera.main.WorldToScreenPoint(target));
            Engine.Step();
            run.Press("<Mouse>/leftButton");
            Engine.SetControl("<Mouse>/rightButton", 0f);
        }

        /// <summary>A climb-up ledge as a level places it: a trigger at the wall's foot, which is also the wall point, and the hero's spot on top.</summary>
        private static void Ledge(Vector2 wallPoint, Vector2 heroTarget)
        {
            BoxCollider2D trigger = GameplaySceneTests.Box("Ledge", wallPoint, new Vector2(1f, 1.2f));
            trigger.isTrigger = true;
            LedgeInteractable ledge = trigger.gameObject.AddComponent<LedgeInteractable>();
            var target = new GameObject("Hero target").transform;
            target.SetParent(ledge.transform, false);
            target.position = heroTarget;
            GameRun.Set(ledge, "_interactionPoint", ledge.transform);
            GameRun.Set(ledge, "_wallPoint", ledge.transform);
            GameRun.Set(ledge, "_heroTarget", target);
        }
    }
}
