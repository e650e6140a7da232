/*
 * Builds the full controller set for one character from a fixed group of shared services that the
 * constructor receives. Create makes a fresh movement controller, bag controller, interaction
 * pipeline and the other controllers for the given character, then wraps them in one
 * CompositeController. Every controller built by one factory reads the same input, dialogue state,
 * time service and inventory instances, so the state that one controller changes is seen by the
 * others. Only the scanner, the interactor and the controllers themselves are new on each call.
 */
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Characters.Controllers.Movement;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Dialogue;
using _Project.Develop.Runtime.Gameplay.Dust;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Gameplay.Story;
using _Project.Develop.Runtime.Gameplay.Tents;
using _Project.Develop.Runtime.Utilities.Controllers;
using _Project.Develop.Runtime.Utilities.Input.Contracts;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Characters.Factories
{
    public class CharacterControllerFactory
    {
        private readonly ICharacterInput _input;
        private readonly TentService _tentService;
        private readonly DialogueState _dialogue;
        private readonly Interaction.InteractionState _interaction;
        private readonly InteractionConfig _config;
        private readonly HeroResources _resources;
        private readonly GameTimeService _time;
        private readonly HeroMobilityService _mobility;
        private readonly HeroInventory _inventory;
        private readonly HeroBag _bag;
        private readonly HeroLandingEvents _landing;
        private readonly HeroSurvivalConfig _survival;
        private readonly DayScheduleService _schedule;
        private readonly DustCollectionState _dust;
        private readonly HintService _hints;

        /// <summary>
        /// Other code can set this at any time; the movement handler reads it only when a jump
        /// happens, so a handler assigned after Create still receives jumps.
        /// </summary>
        public System.Action HeroJumped { get; set; }

        public CharacterControllerFactory(ICharacterInput input, TentService tentService, DialogueState dialogue,
            Interaction.InteractionState interaction, InteractionConfig config, HeroResources resources,
            GameTimeService time, HeroMobilityService mobility, HeroInventory inventory, HeroBag bag,
            HeroLandingEvents landing, HeroSurvivalConfig survival, DayScheduleService schedule,
            DustCollectionState dust, HintService hints)
        {
            _input = input;
            _tentService = tentService;
            _dialogue = dialogue;
            _interaction = interaction;
            _config = config;
            _resources = resources;
            _time = time;
            _mobility = mobility;
            _inventory = inventory;
            _bag = bag;
            _landing = landing;
            _survival = survival;
            _schedule = schedule;
            _dust = dust;
            _hints = hints;
        }

        public CompositeController Create(Character character)
        {
            var movement = new SideScrollerMovementController(character, _input, _dialogue, _time, _mobility, _tentService);
            // The lambda reads HeroJumped when it runs, not when it is created, so replacing the
            // property later redirects all existing movement controllers.
            movement.Jumped += () => HeroJumped?.Invoke();
            var bagController = new HeroBagController(character, _bag, _resources, _survival, _input);
            // Each call to Create binds the newly built bag controller to the shared landing
            // events.
            _landing.Bind(bagController);
            // The dialogue and interaction controllers get the same DialogueState, so a dialogue
            // opened through the interactor is the one the dialogue controller advances or closes.
            // The scanner and interactor are built around this character's transform.
            return new CompositeController(
                new DialogueController(_dialogue, _input, character.transform, _config),
                new Interaction.InteractionController(_input,
                    new Interaction.Scanning.CircleInteractionScanner(character.transform, _config),
                    new Interaction.Core.CharacterInteractor(character.transform, _dialogue, _resources, _inventory),
                    _interaction, _dialogue, _time),
                movement,
                bagController,
                new MagneticDeviceController(character, _input, _inventory, _resources, _survival, _schedule, _time, _dust, _hints),
                new TentPlacementController(character, _input, _tentService, _dialogue)
            );
        }
    }
}
