/*
 * Drives a motor's horizontal velocity toward a target speed taken from a stored direction input.
 * Move records the direction, and SetSpeedMultiplier scales the target. Update, called each tick,
 * reads the motor's current x velocity, picks one of three cases (braking to zero, reversing, or
 * accelerating toward the target) and writes the result back to the motor.
 */
using System;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Characters.Movements.Movement
{
    public class DirectionalMover
    {
        private readonly ICharacterMotor _motor;
        private readonly float _maxSpeed;
        private readonly float _acceleration;
        private readonly float _deceleration;
        private readonly float _turnDeceleration;
        private float _direction;
        private float _speedMultiplier = 1f;

        public bool HasMoveInput => _direction != 0f;

        public DirectionalMover(ICharacterMotor motor, float maxSpeed, float acceleration,
            float deceleration, float turnDeceleration)
        {
            _motor = motor ?? throw new ArgumentNullException(nameof(motor));
            // All four rates must be greater than zero and finite. NaN also fails the check
            // because NaN > 0 is false. The exception names maxSpeed whichever value was bad.
            if (!IsPositive(maxSpeed) || !IsPositive(acceleration) || !IsPositive(deceleration) ||
                !IsPositive(turnDeceleration))
                throw new ArgumentOutOfRangeException(nameof(maxSpeed), "Movement parameters must be finite and positive.");
            _maxSpeed = maxSpeed;
            _acceleration = acceleration;
            _deceleration = deceleration;
            _turnDeceleration = turnDeceleration;
        }

        /// <summary>
        /// A negative value becomes 0. With a zero multiplier the target speed is 0, so Update
        /// brakes at the normal deceleration even while HasMoveInput is true.
        /// </summary>
        public void SetSpeedMultiplier(float multiplier) => _speedMultiplier = Mathf.Max(0f, multiplier);

        /// <summary>
        /// NaN counts as no input, and values outside the range are clamped, so 2.5 moves at full
        /// speed to the right.
        /// </summary>
        public void Move(float direction) => _direction = float.IsNaN(direction) ? 0f :
            Mathf.Clamp(direction, -1f, 1f);

        public void Update(float deltaTime)
        {
            var current = _motor.CurrentVelocity.x;
            var target = _direction * _maxSpeed * _speedMultiplier;
            if (target == 0f)
            {
                current = Mathf.MoveTowards(current, 0f, _deceleration * deltaTime);
            }
            else if (current * target < 0f)
            {
                // This is the time the turn deceleration needs to reach zero. Example: current 3,
                // turnDeceleration 30, so it needs 0.1 s. With a deltaTime of 0.2 the else branch
                // runs and spends the remaining 0.1 s accelerating from zero. With target -5 and
                // acceleration 20 the result is -2.
                var timeNeeded = Mathf.Abs(current) / _turnDeceleration;
                if (timeNeeded >= deltaTime)
                {
                    current = Mathf.MoveTowards(current, 0f, _turnDeceleration * deltaTime);
                }
                else
                {
                    current = Mathf.MoveTowards(0f, target, _acceleration * (deltaTime - timeNeeded));
                }
            }
            else
            {
                // This case covers the same direction or a start from rest, because 0 * target is
                // not below 0. Speed also eases down toward a lower target at the acceleration
                // rate.
                current = Mathf.MoveTowards(current, target, _acceleration * deltaTime);
            }
            _motor.SetHorizontalVelocity(current);
        }

        private static bool IsPositive(float value) => value > 0f && !float.IsInfinity(value);
    }
}
