/*
 * Component that owns a motor and a directional mover, both set once through Initialize.
 * FixedUpdate steps the mover and then the motor with the fixed step. Before Initialize, each
 * query returns a default and each command does nothing. Scripted motion stops that stepping and
 * turns off the motor's simulation until EndScriptedMotion. Facing keeps the sign of the last
 * nonzero direction.
 */
using _Project.Develop.Runtime.Gameplay.Characters.Movements;
using _Project.Develop.Runtime.Gameplay.Characters.Movements.Movement;
using _Project.Develop.Runtime.Utilities.FoundationUnity.Lifecycle;
using System;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Characters.Core
{
    /// <summary>
    /// Order 100 makes this component's Unity callbacks run after scripts with the default order 0.
    /// </summary>
    [DefaultExecutionOrder(100)]
    public class Character : MonoDestroyable, IDirectionalMover
    {
        public bool HasMoveInput => _mover?.HasMoveInput ?? false;
        public Vector2 CurrentVelocity => _motor?.CurrentVelocity ?? Vector2.zero;
        public Vector3 Position => transform.position;
        public bool IsGrounded => _motor != null && _motor.IsGrounded;
        public float Facing { get; private set; } = 1f;
        public bool IsScripted { get; private set; }
        private ICharacterMotor _motor;
        private DirectionalMover _mover;

        public void Initialize(ICharacterMotor motor, DirectionalMover mover)
        {
            // A second call throws instead of swapping in a new motor and mover.
            if (_motor != null) throw new InvalidOperationException("Character is already initialized.");
            _motor = motor ?? throw new ArgumentNullException(nameof(motor));
            _mover = mover ?? throw new ArgumentNullException(nameof(mover));
        }

        public void SetMoveDirection(float direction)
        {
            _mover?.Move(direction);
            // Zero input leaves Facing unchanged, so an idle character keeps its last side. Facing
            // starts at 1.
            if (direction != 0f) { Facing = Mathf.Sign(direction); }
        }

        public void Face(float direction) { if (direction != 0f) Facing = Mathf.Sign(direction); }
        public void SetSpeedMultiplier(float multiplier) => _mover?.SetSpeedMultiplier(multiplier);

        public void Jump(float height)
        {
            // Launch speed to reach a height under constant gravity is v = sqrt(2·g·h). For
            // example, g = 20 and h = 2 give sqrt(80) ≈ 8.94. A negative height is clamped to 0,
            // which gives a speed of 0.
            _motor?.SetVerticalVelocity(Mathf.Sqrt(2f * _motor.GravityMagnitude * Mathf.Max(0f, height)));
        }

        /// <summary>
        /// The flag is set first, and movement is zeroed before the motor stops simulating.
        /// </summary>
        public void BeginScriptedMotion() { IsScripted = true; SetMoveDirection(0f); _motor?.SetSimulated(false); }
        public void EndScriptedMotion() { _motor?.SetSimulated(true); IsScripted = false; }

        private void FixedUpdate()
        {
            if (_motor == null || IsScripted) return;
            // Stepping is skipped while scripted, so only the scripted code moves the body then.
            _mover.Update(Time.fixedDeltaTime);
            _motor.Update(Time.fixedDeltaTime);
        }

        private void OnDisable() => SetMoveDirection(0f);
    }
}
