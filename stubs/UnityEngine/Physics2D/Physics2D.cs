// Stand-in for Unity's 2D physics module (UnityEngine): the Physics2D queries and settings the game calls, against
// the same world boxes that the simulation (StandIn/PhysicsWorld2D) moves.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Physics2D
    {
        /// <summary>Everything but the "Ignore Raycast" layer (2).</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static Vector2 _gravity = DefaultGravity;

        internal static Vector2 DefaultGravity => new Vector2(0f, -9.81f);

        public static Vector2 gravity
        {
            get
            {
                PhysicsWorld2D.EnsureHooked();
                return _gravity;
            }
            set
            {
                PhysicsWorld2D.EnsureHooked();
                _gravity = value;
            }
        }

        internal static void ResetGravity() => _gravity = DefaultGravity;

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            PhysicsWorld2D.EnsureHooked();
            PhysicsWorld2D.IgnoreCollision(collider1, collider2, ignore);
        }

        /// <summary>Bodies and colliders are read from their transforms at every step and query, so there is nothing to sync.</summary>
        public static void SyncTransforms()
        {
        }

        /// <summary>All colliders the ray crosses within the distance, nearest first; triggers included.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity)
        {
            PhysicsWorld2D.EnsureHooked();
            return PhysicsWorld2D.RaycastAll(origin, direction.normalized, distance, DefaultRaycastLayers);
        }

        /// <summary>Fills the list with the colliders that the filter accepts and whose box the circle reaches.</summary>
        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            PhysicsWorld2D.EnsureHooked();
            results.Clear();
            foreach (Collider2D collider in PhysicsWorld2D.LiveColliders())
            {
                if (!contactFilter.Accepts(collider))
                    continue;
                Rect box = collider.WorldBox;
                float dx = point.x - Mathf.Clamp(point.x, box.xMin, box.xMax);
                float dy = point.y - Mathf.Clamp(point.y, box.yMin, box.yMax);
                if (dx * dx + dy * dy <= radius * radius)
                    results.Add(collider);
            }
            return results.Count;
        }
    }
}
