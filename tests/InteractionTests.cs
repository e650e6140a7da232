/*
 * Builds small levels inside GameplaySceneTests.Enter's level callback and checks what pressing E
 * does. Each level is a trigger box plus interactable components and action children, whose
 * private fields are filled through GameRun.Set. After the wake-up is paged through, E is pressed
 * and the tests check the inventory, resources, moved transforms, the log and the screen dump.
 * Place creates each box inactive, so every field is set before Pickup or Interactable activates
 * the object.
 */
using System;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Dialogue;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Interaction;
using _Project.Develop.Runtime.Gameplay.Interaction.Actions;
using _Project.Develop.Runtime.Gameplay.Interaction.Requirements;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Gameplay.World;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class InteractionTests
    {
        /// <summary>
        /// The screen-dump path of the interaction prompt. The interactable's own text follows it.
        /// </summary>
        private const string Prompt = "Prompt text: [E] ";

        [Fact]
        public void APickupAddsItsItemAndDisappears()
        {
            var run = new GameRun();
            PickupInteractable food = null;
            GameplaySceneTests.Enter(run, () =>
            {
                GameplaySceneTests.Floor();
                // At x = -1.5 the pickup is 1.5 units left of the hero's spawn above x = 0. The
                // prompt shows after the wake-up without any walking.
                food = Pickup(HeroItem.Food, -1.5f);
            });
            run.PageThroughWakeUp();
            Assert.Contains(Prompt + "Подобрать", Engine.Screen());

            run.Press("<Keyboard>/e");

            // Unity's overloaded == treats a destroyed object as null, so this passes once the
            // pickup has destroyed itself.
            Assert.True(food == null);
            Assert.True(GameplaySceneTests.Scene<HeroInventory>().Has(HeroItem.Food));
            Assert.Equal(5, GameplaySceneTests.Scene<HeroResources>().Food.Value);
            // One more frame lets the prompt react to the pickup being gone.
            Engine.Step();
            Assert.DoesNotContain("Prompt text", Engine.Screen());
        }

        [Fact]
        public void AToggleDoorMovesOutAndBackOnTwoPresses()
        {
            var run = new GameRun();
            Transform leaf = null;
            GameplaySceneTests.Enter(run, () =>
            {
                GameplaySceneTests.Floor();
                // The leaf child starts at the door's centre, y = 0.5. The action moves it by (0,
                // 2, 0) over 0.5 s, so it opens at y = 2.5 and closes back at 0.5.
                GameObject door = Place("Door", -1.5f);
                leaf = Child(door, "Leaf").transform;
                var move = Child(door, "Open", typeof(ToggleMoveInteractionAction)).GetComponent<ToggleMoveInteractionAction>();
                GameRun.Set(move, "_target", leaf);
                GameRun.Set(move, "_offset", new Vector3(0f, 2f, 0f));
                GameRun.Set(move, "_duration", 0.5f);
                Interactable(door, "Открыть", move.transform);
            });
            run.PageThroughWakeUp();
            Assert.Contains(Prompt + "Открыть", Engine.Screen());

            run.Press("<Keyboard>/e");
            // Ten frames in, the leaf is mid-move, strictly between its two ends. The prompt stays
            // hidden while the move runs.
            Engine.Step(10);
            Assert.InRange(leaf.position.y, 0.6f, 2.4f);
            Assert.DoesNotContain("Prompt text", Engine.Screen());
            Engine.Wait(0.5f);
            Assert.Equal(2.5f, leaf.position.y, 3);
            Assert.Contains(Prompt + "Открыть", Engine.Screen());

            run.Press("<Keyboard>/e");
            // The second press toggles the leaf back by the same offset, to its starting y of 0.5.
            Engine.Wait(0.6f);
            Assert.Equal(0.5f, leaf.position.y, 3);
        }

        [Fact]
        public void AnUnmetRequirementRunsTheFailedActionsAndNotTheSuccessOnes()
        {
            var run = new GameRun();
            GameplaySceneTests.Enter(run, () =>
            {
                GameplaySceneTests.Floor();
                GameObject hatch = Place("Hatch", -1.5f);
                // The hero's food starts empty (see TheFourGaugesShowTheHeroResources), so this
                // requirement fails and only the Failed child's action should run.
                GameRun.Set(Child(hatch, "Needs food", typeof(ResourceRequirement)).GetComponent<ResourceRequirement>(), "_resource", ResourceRequirement.ResourceKind.Food);
                GameRun.Set(Child(hatch, "Success", typeof(DebugInteractionAction)).GetComponent<DebugInteractionAction>(), "_message", "hatch opened");
                GameRun.Set(Child(hatch, "Failed", typeof(DebugInteractionAction)).GetComponent<DebugInteractionAction>(), "_message", "hatch refused");
                Interactable(hatch, "Открыть", hatch.transform.Find("Success"), hatch.transform.Find("Failed"));
            });
            run.PageThroughWakeUp();

            run.Press("<Keyboard>/e");
            Engine.Step();

            Assert.Contains("hatch refused", run.Log.ToString());
            Assert.DoesNotContain("hatch opened", run.Log.ToString());
            // A refused interaction leaves the interactable offered again.
            Assert.Contains(Prompt + "Открыть", Engine.Screen());
        }

        [Fact]
        public void ATwoLineDialogueAdvancesWithEAndCloses()
        {
            var run = new GameRun();
            GameplaySceneTests.Enter(run, () =>
            {
                GameplaySceneTests.Floor();
                Speaker(-1.5f, new DialogueLine("Пилот", "Ты цел?"), new DialogueLine("Пилот", "Держись рядом."));
            });
            run.PageThroughWakeUp();

            // The first E opens the dialogue on line one and hides the prompt. The second E shows
            // line two, and the third closes the dialogue.
            run.Press("<Keyboard>/e");
            string screen = Engine.Screen();
            Assert.Contains("Dialogue speaker: Пилот", screen);
            Assert.Contains("Dialogue text: Ты цел?", screen);
            Assert.DoesNotContain("Prompt text", screen);

            run.Press("<Keyboard>/e");
            Assert.Contains("Dialogue text: Держись рядом.", Engine.Screen());

            run.Press("<Keyboard>/e");
            Engine.Step();
            screen = Engine.Screen();
            Assert.DoesNotContain("Dialogue text", screen);
            Assert.Contains(Prompt + "Поговорить", screen);
            Assert.DoesNotContain("[Error]", run.Log.ToString());
        }

        [Fact]
        public void ThePromptAppearsNearAndDisappearsFar()
        {
            var run = new GameRun();
            GameplaySceneTests.Enter(run, () =>
            {
                GameplaySceneTests.Floor();
                // Four units from the spawn, so there is no prompt at first. Walking past x = -2
                // brings it into reach, and walking past x = -7 puts it out again.
                Pickup(HeroItem.Oxygen, -4f);
            });
            run.PageThroughWakeUp();
            Assert.DoesNotContain("Prompt text", Engine.Screen());

            Character hero = GameRun.Find<Character>();
            Engine.SetControl("<Keyboard>/a", 1f);
            run.WaitUntil(() => hero.Position.x < -2f);
            Engine.SetControl("<Keyboard>/a", 0f);
            Engine.Step();
            Assert.Contains(Prompt + "Подобрать", Engine.Screen());

            Engine.SetControl("<Keyboard>/a", 1f);
            run.WaitUntil(() => hero.Position.x < -7f);
            Engine.SetControl("<Keyboard>/a", 0f);
            Engine.Step();
            Assert.DoesNotContain("Prompt text", Engine.Screen());
        }

        [Fact]
        public void ABlockingDialogueHoldsTheHeroAndClosesWhenItsSourceIsDestroyed()
        {
            var run = new GameRun();
            GameObject speaker = null;
            GameplaySceneTests.Enter(run, () =>
            {
                GameplaySceneTests.Floor();
                speaker = Speaker(-1.5f, new DialogueLine("Пилот", "Стой."));
            });
            run.PageThroughWakeUp();
            Character hero = GameRun.Find<Character>();

            run.Press("<Keyboard>/e");
            // While the blocking dialogue is open, holding D for 0.5 s must leave the hero at x =
            // 0.
            run.Press("<Keyboard>/d", 0.5f);
            Assert.Equal(0f, hero.Position.x, 3);
            Assert.Contains("Dialogue text: Стой.", Engine.Screen());

            UnityEngine.Object.Destroy(speaker);
            // Two frames: one for the deferred Destroy to take effect, and one for the dialogue to
            // close.
            Engine.Step(2);
            Assert.DoesNotContain("Dialogue text", Engine.Screen());
            run.Press("<Keyboard>/d", 0.5f);
            Assert.True(hero.Position.x > 0.5f);
        }

        /// <summary>
        /// A pickup on the floor at x, as a level places one: a trigger box, PickupInteractable with its item, and a
        /// child holding PickupAction as its success actions. Call inside GameplaySceneTests.Enter's level.
        /// </summary>
        internal static PickupInteractable Pickup(HeroItem item, float x)
        {
            // The object stays inactive while the component and its fields are set. Pickup sets no
            // interaction text.
            GameObject pickup = Place(item.ToString(), x);
            var component = pickup.AddComponent<PickupInteractable>();
            GameRun.Set(component, "_item", item);
            GameRun.Set(component, "_successActions", Child(pickup, "Pick up", typeof(PickupAction)).transform);
            pickup.SetActive(true);
            return component;
        }

        /// <summary>An inactive 1x1 trigger box standing on the floor at x: add the interactable and its children, then activate.</summary>
        private static GameObject Place(string name, float x)
        {
            // The box is centred at y = 0.5 with height 1, so its bottom sits on the default
            // floor's top at y = 0.
            BoxCollider2D box = GameplaySceneTests.Box(name, new Vector2(x, 0.5f), Vector2.one);
            box.isTrigger = true;
            box.gameObject.SetActive(false);
            return box.gameObject;
        }

        /// <summary>A speaker whose E plays the lines as a blocking dialogue (ShowDialogueAction with a DialogueDefinition).</summary>
        private static GameObject Speaker(float x, params DialogueLine[] lines)
        {
            GameObject speaker = Place("Speaker", x);
            // The dialogue asset exists only in memory; its lines are assigned directly.
            var dialogue = ScriptableObject.CreateInstance<DialogueDefinition>();
            dialogue.Lines = lines;
            GameRun.Set(Child(speaker, "Talk", typeof(ShowDialogueAction)).GetComponent<ShowDialogueAction>(), "_dialogue", dialogue);
            Interactable(speaker, "Поговорить", speaker.transform.Find("Talk"));
            return speaker;
        }

        private static void Interactable(GameObject target, string text, Transform success, Transform failed = null)
        {
            var interactable = target.AddComponent<InteractableObject>();
            GameRun.Set(interactable, "_interactionText", text);
            GameRun.Set(interactable, "_successActions", success);
            // Failed actions may be null when the interactable has no requirement that can refuse.
            GameRun.Set(interactable, "_failedActions", failed);
            target.SetActive(true);
        }

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name, components);
            // Because worldPositionStays is false, the child keeps a zero local offset and sits at
            // its parent's position.
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
