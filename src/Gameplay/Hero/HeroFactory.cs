/*
 * Creates the hero character and wires up its controllers. The scene takes ownership of the
 * character, and the controllers are enabled and kept in the update loop until the character is
 * gone. If any step after the character exists fails, the controllers are disabled, the character
 * is destroyed and the exception is rethrown.
 */
using _Project.Develop.Runtime.Configs.Gameplay.Characters;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Characters.Factories;
using _Project.Develop.Runtime.Infrastructure.Scopes;
using _Project.Develop.Runtime.Utilities.Controllers;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Hero
{
    public sealed class HeroFactory
    {
        private readonly CharacterFactory _characterFactory;
        private readonly CharacterControllerFactory _controllerFactory;
        private readonly ControllersUpdateService _controllerUpdates;
        private readonly SceneUnityObjects _sceneObjects;

        public HeroFactory(
            ControllersUpdateService controllerUpdates,
            CharacterFactory characterFactory,
            CharacterControllerFactory controllerFactory,
            SceneUnityObjects sceneObjects)
        {
            _characterFactory = characterFactory;
            _controllerFactory = controllerFactory;
            _controllerUpdates = controllerUpdates;
            _sceneObjects = sceneObjects;
        }
        public Character Create(CharacterConfig config, Vector3 position)
        {
            Character character = _characterFactory.Create(config, position);
            CompositeController controllers = null;
            try
            {
                controllers = _controllerFactory.Create(character);
                _sceneObjects.Own(character);
                controllers.Enable();
                _controllerUpdates.Add(controllers,
                    () => character == null || character.IsDestroyed);
                return character;
            }
            catch
            {
                // controllers is still null if the controller factory itself threw, hence the
                // null-conditional call.
                controllers?.Disable();
                character.Destroy();
                throw;
            }
        }

    }
}
