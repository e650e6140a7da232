/*
 * Implements ICharacterMotor on a Rigidbody2D. The constructor sets up the body as a dynamic body
 * with no rotation, no damping, interpolation and continuous collision detection. Each velocity
 * setter changes one axis and keeps the other. Update is empty because the physics engine moves
 * the body.
 */
using System;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Characters.Movements
{
    public class RigidbodyCharacterMotor : ICharacterMotor
    {
        private readonly Rigidbody2D _body;
        private readonly ContactFilter2D _groundFilter;

        public Vector2 CurrentVelocity => _body.linearVelocity;
        /// <summary>
        /// Grounded means simulated and touching a non-trigger collider whose contact normal lies
        /// between 45 and 135 degrees, where 90 points straight up. Walls and ceilings therefore do
        /// not count.
        /// </summary>
        public bool IsGrounded => _body.simulated && _body.IsTouching(_groundFilter);
        /// <summary>
        /// Always positive, whatever the sign of world gravity. For example, a gravity of -9.81
        /// with a scale of 2 gives 19.62.
        /// </summary>
        public float GravityMagnitude => Mathf.Abs(Physics2D.gravity.y * _body.gravityScale);

        public RigidbodyCharacterMotor(Rigidbody2D body, float gravityScale)
        {
            if (body == null) throw new ArgumentNullException(nameof(body));
            _body = body;
            _body.bodyType = RigidbodyType2D.Dynamic;
            _body.freezeRotation = true;
            _body.gravityScale = gravityScale;
            _body.linearDamping = 0f;
            _body.interpolation = RigidbodyInterpolation2D.Interpolate;
            _body.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            _groundFilter = new ContactFilter2D { useTriggers = false };
            _groundFilter.SetNormalAngle(45f, 135f);
        }

        public void SetHorizontalVelocity(float velocity) => _body.linearVelocity =
            new Vector2(velocity, _body.linearVelocity.y);

        public void SetVerticalVelocity(float velocity) => _body.linearVelocity =
            new Vector2(_body.linearVelocity.x, velocity);

        public void SetSimulated(bool simulated)
        {
            // Velocity is cleared both when switching off and when switching on.
            _body.linearVelocity = Vector2.zero;
            if (simulated)
            {
                // When simulation resumes, the body is placed where the transform now is, so
                // moving the transform while it was off is not undone by the body's old position.
                _body.position = _body.transform.position;
            }
            _body.simulated = simulated;
        }

        public void Update(float deltaTime)
        {
        }
    }
}
