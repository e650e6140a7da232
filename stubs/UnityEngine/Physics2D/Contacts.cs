// Stand-in for Unity's 2D physics module (UnityEngine): contact filters, contacts, collisions and raycast hits.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public bool useNormalAngle;
        public LayerMask layerMask;
        public float minNormalAngle;
        public float maxNormalAngle;

        public void SetLayerMask(LayerMask layerMask)
        {
            this.layerMask = layerMask;
            useLayerMask = true;
        }

        public void SetNormalAngle(float minNormalAngle, float maxNormalAngle)
        {
            this.minNormalAngle = minNormalAngle;
            this.maxNormalAngle = maxNormalAngle;
            useNormalAngle = true;
        }

        /// <summary>Accepts every collider and contact, triggers included.</summary>
        public void NoFilter()
        {
            useTriggers = true;
            useLayerMask = false;
            layerMask = -1;
            useNormalAngle = false;
            minNormalAngle = 0f;
            maxNormalAngle = 359.9999f;
        }

        internal bool Accepts(Collider2D collider)
        {
            if (collider.isTrigger && !useTriggers)
                return false;
            return !useLayerMask || (layerMask.value & (1 << collider.gameObject.layer)) != 0;
        }

        /// <summary>The normal's angle in degrees, counter-clockwise from +x (0 to 360), must lie in the range.</summary>
        internal bool AcceptsNormal(Vector2 normal)
        {
            if (!useNormalAngle)
                return true;
            float angle = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg;
            if (angle < 0f)
                angle += 360f;
            return angle >= minNormalAngle && angle <= maxNormalAngle;
        }
    }

    /// <summary>
    /// Only the normal is kept here; Unity's contact point also gives the point, separation,
    /// colliders and impulses.
    /// </summary>
    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 normal)
        {
            this.normal = normal;
        }

        /// <summary>Points out of the other collider's surface, towards the collider that receives the message.</summary>
        public Vector2 normal { get; }
    }

    /// <summary>
    /// Only the contacts are kept here; Unity's Collision2D also names the colliders, rigidbodies
    /// and relative velocity.
    /// </summary>
    public class Collision2D
    {
        private readonly List<ContactPoint2D> _contacts;

        internal Collision2D(List<ContactPoint2D> contacts)
        {
            _contacts = contacts;
        }

        public int contactCount => _contacts.Count;

        public ContactPoint2D GetContact(int index) => _contacts[index];
    }

    /// <summary>
    /// This stub lacks Unity's implicit conversion to bool and its distance, fraction and
    /// rigidbody.
    /// </summary>
    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
        }

        public Collider2D collider { get; }
        public Vector2 point { get; }
        public Vector2 normal { get; }
    }
}
