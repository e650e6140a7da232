// Stand-in for Unity's 2D physics module (UnityEngine): Rigidbody2D and its enums. The body's position is its
// transform's position, so a transform moved by game code is where the body is at the next step.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezeRotation = 4
    }

    public enum RigidbodyInterpolation2D
    {
        None = 0,
        Interpolate = 1
    }

    public enum CollisionDetectionMode2D
    {
        Discrete = 0,
        Continuous = 1
    }

    public sealed class Rigidbody2D : Component
    {
        public Rigidbody2D()
        {
            PhysicsWorld2D.EnsureHooked();
        }

        public RigidbodyType2D bodyType { get; set; }
        public Vector2 linearVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float linearDamping { get; set; }
        public bool simulated { get; set; } = true;
        public RigidbodyConstraints2D constraints { get; set; }

        // Nothing is drawn and there is no rotation in the stand-in, so these are kept as set.
        public RigidbodyInterpolation2D interpolation { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => constraints = value
                ? constraints | RigidbodyConstraints2D.FreezeRotation
                : constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>Bodies never sleep in the stand-in.</summary>
        public void WakeUp()
        {
        }

        public bool IsTouching(ContactFilter2D contactFilter) => PhysicsWorld2D.IsTouching(this, contactFilter);
    }
}
