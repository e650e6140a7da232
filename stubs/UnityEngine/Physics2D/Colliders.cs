// Stand-in for Unity's 2D physics module (UnityEngine): the colliders. Every shape is an axis-aligned box in world
// space: the transform's position plus the offset, both scaled by the lossy scale; a circle is the box around it and a
// capsule is the box of its size.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Collider2D()
        {
            PhysicsWorld2D.EnsureHooked();
        }

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        public Bounds bounds
        {
            get
            {
                Rect box = WorldBox;
                return new Bounds(new Vector3(box.center.x, box.center.y, transform.position.z), new Vector3(box.width, box.height, 0f));
            }
        }

        /// <summary>The shape's size before the transform's scale.</summary>
        internal virtual Vector2 LocalSize => Vector2.zero;

        internal Rect WorldBox
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 position = transform.position;
                Vector2 size = LocalSize;
                var center = new Vector2(position.x + offset.x * scale.x, position.y + offset.y * scale.y);
                var extent = new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y));
                return new Rect(center - extent * 0.5f, extent);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 LocalSize => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Vector2 LocalSize => new Vector2(radius * 2f, radius * 2f);
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1f);

        internal override Vector2 LocalSize => size;
    }
}
