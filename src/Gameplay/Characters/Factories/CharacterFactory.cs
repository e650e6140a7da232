/*
 * Builds characters from a config. Create spawns the prefab at a position with no rotation, then
 * Initialize gives the Character a Rigidbody2D motor and a directional mover that share that
 * motor. If initialization throws, the new instance is destroyed and the exception rethrown, so no
 * half-built character remains. Initialize also works on a character already placed in a scene.
 */
using System;
using _Project.Develop.Runtime.Configs.Gameplay.Characters;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.Characters.Movements;
using _Project.Develop.Runtime.Gameplay.Characters.Movements.Movement;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Characters.Factories
{
    public class CharacterFactory
    {
        public Character Create(CharacterConfig config, Vector3 position)
        {
            if (config == null) throw new ArgumentNullException(nameof(config));
            if (config.Prefab == null) throw new InvalidOperationException("Assign a character prefab.");

            Character character = UnityEngine.Object.Instantiate(config.Prefab, position, Quaternion.identity);
            // The catch destroys the whole GameObject and rethrows the original exception.
            try { Initialize(character, config); return character; }
            catch { UnityEngine.Object.Destroy(character.gameObject); throw; }
        }

        public void Initialize(Character character, CharacterConfig config)
        {
            if (character == null) throw new ArgumentNullException(nameof(character));
            if (config == null) throw new ArgumentNullException(nameof(config));
            // NaN fails every comparison, so it is tested separately from the negative check;
            // infinity is rejected too.
            if (float.IsNaN(config.GravityScale) || float.IsInfinity(config.GravityScale) || config.GravityScale < 0f)
                throw new ArgumentOutOfRangeException(nameof(config.GravityScale));
            Rigidbody2D body = character.GetComponent<Rigidbody2D>();
            Collider2D collider = character.GetComponent<Collider2D>();
            // A trigger collider is rejected because it would not collide with the ground.
            if (body == null || collider == null || collider.isTrigger) throw new InvalidOperationException("Character requires Rigidbody2D and a solid Collider2D.");
            ICharacterMotor motor = new RigidbodyCharacterMotor(body, config.GravityScale);
            // The mover gets the same motor as the Character, so both drive one body.
            // Character.Initialize throws if it was already initialized.
            character.Initialize(motor, new DirectionalMover(motor, config.MaxSpeed, config.Acceleration,
                config.Deceleration, config.TurnDeceleration));
        }
    }
}
