// Stand-in for Unity's 2D physics module (UnityEngine): the simulation behind Rigidbody2D and the collision messages.
// Each fixed step, right after the FixedUpdate messages: dynamic bodies get gravity and damping, move by their
// velocity and stop against solid colliders (X, then Y; the velocity into the surface is zeroed, and a body resting
// on a floor loses sideways speed to Unity's default friction of 0.4), kinematic bodies move by their velocity
// without being stopped; then the contacts are worked out afresh and OnCollision/OnTrigger Enter2D, Stay2D and
// Exit2D are sent to both GameObjects (and to each rigidbody's GameObject when its collider sits on a child).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Unlike Unity's Box2D solver, every collider here acts as its axis-aligned world box and
    /// nothing rotates. There is no mass, bounce, physics material or impulse. A dynamic body stops
    /// against another dynamic body as it would against a wall, instead of pushing it.
    /// </summary>
    internal static class PhysicsWorld2D
    {
        /// <summary>Boxes overlapping by less than this count as touching, not as overlapping.</summary>
        private const float Skin = 0.0001f;

        /// <summary>Solid boxes at most this far apart are in contact.</summary>
        private const float ContactDistance = 0.01f;

        private const float Friction = 0.4f;

        private static bool _hooked;
        private static readonly Dictionary<Collider2D, HashSet<Collider2D>> _ignored =
            new Dictionary<Collider2D, HashSet<Collider2D>>(ReferenceEqualityComparer.Instance);
        private static Dictionary<Pair, Contact> _contacts = new Dictionary<Pair, Contact>();

        private struct Shape
        {
            public Collider2D Collider;
            public Rigidbody2D Body;
        }

        private readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider2D A;
            public readonly Collider2D B;

            public Pair(Collider2D a, Collider2D b)
            {
                A = a;
                B = b;
            }

            public bool Equals(Pair other) => ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B);
            public override bool Equals(object obj) => obj is Pair other && Equals(other);
            public override int GetHashCode() => HashCode.Combine(RuntimeHelpers.GetHashCode(A), RuntimeHelpers.GetHashCode(B));
        }

        private sealed class Contact
        {
            public Collider2D A;
            public Collider2D B;
            public Rigidbody2D BodyA;
            public Rigidbody2D BodyB;
            public bool Trigger;

            /// <summary>Points from B towards A.</summary>
            public Vector2 Normal;
        }

        /// <summary>Engine's events outlive its Reset, so one subscription lasts the whole run.</summary>
        internal static void EnsureHooked()
        {
            if (_hooked)
                return;
            _hooked = true;
            Engine.PhysicsStep += Step;
            Engine.Resetting += Reset;
        }

        private static void Reset()
        {
            _ignored.Clear();
            _contacts = new Dictionary<Pair, Contact>();
            Physics2D.ResetGravity();
        }

        internal static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (ReferenceEquals(collider1, null) || ReferenceEquals(collider2, null))
                return;
            SetIgnored(collider1, collider2, ignore);
            SetIgnored(collider2, collider1, ignore);
        }

        private static void SetIgnored(Collider2D collider, Collider2D other, bool ignore)
        {
            if (!_ignored.TryGetValue(collider, out HashSet<Collider2D> set))
            {
                if (!ignore)
                    return;
                set = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);
                _ignored[collider] = set;
            }
            if (ignore)
                set.Add(other);
            else
                set.Remove(other);
        }

        private static bool IsIgnored(Collider2D a, Collider2D b) => _ignored.TryGetValue(a, out HashSet<Collider2D> set) && set.Contains(b);

        /// <summary>The colliders in the world: enabled, on active objects, and not on a body that is taken out.</summary>
        private static List<Shape> LiveShapes()
        {
            var shapes = new List<Shape>();
            foreach (Collider2D collider in Object.FindObjectsByType<Collider2D>(FindObjectsSortMode.None))
            {
                Rigidbody2D body = collider.attachedRigidbody;
                if (body == null || body.simulated)
                    shapes.Add(new Shape { Collider = collider, Body = body });
            }
            return shapes;
        }

        internal static List<Collider2D> LiveColliders() => LiveShapes().ConvertAll(shape => shape.Collider);

        private static void Step()
        {
            float deltaTime = Time.fixedDeltaTime;
            List<Shape> shapes = LiveShapes();
            // Bodies move one at a time, in the order FindObjectsByType gives them. Each body
            // sweeps against the other boxes where they stand at that moment, so a body moved
            // earlier in the step blocks later ones from its new place. Unity solves all of a
            // step's contacts together.
            foreach (Rigidbody2D body in Object.FindObjectsByType<Rigidbody2D>(FindObjectsSortMode.None))
            {
                if (!body.simulated || body.bodyType == RigidbodyType2D.Static)
                    continue;
                if (body.bodyType == RigidbodyType2D.Kinematic)
                {
                    body.position += body.linearVelocity * deltaTime;
                    continue;
                }
                Vector2 velocity = body.linearVelocity + Physics2D.gravity * body.gravityScale * deltaTime;
                velocity *= 1f / (1f + deltaTime * Mathf.Max(0f, body.linearDamping));
                body.linearVelocity = velocity;
                MoveDynamic(body, shapes, deltaTime);
            }
            UpdateContacts(shapes);
        }

        private static void MoveDynamic(Rigidbody2D body, List<Shape> shapes, float deltaTime)
        {
            List<Shape> own = shapes.FindAll(shape => ReferenceEquals(shape.Body, body) && !shape.Collider.isTrigger);
            if (own.Count == 0)
            {
                body.position += body.linearVelocity * deltaTime;
                return;
            }

            PushOut(body, own, shapes);

            Vector2 velocity = body.linearVelocity;
            float wanted = velocity.x * deltaTime;
            float moved = Sweep(own, shapes, wanted, true);
            body.position += new Vector2(moved, 0f);
            if (Mathf.Abs(moved) < Mathf.Abs(wanted) - 1e-6f)
                velocity.x = 0f;

            wanted = velocity.y * deltaTime;
            moved = Sweep(own, shapes, wanted, false);
            body.position += new Vector2(0f, moved);
            if (Mathf.Abs(moved) < Mathf.Abs(wanted) - 1e-6f)
            {
                if (wanted < 0f)
                    velocity.x = Mathf.MoveTowards(velocity.x, 0f, Friction * Mathf.Abs(velocity.y));
                velocity.y = 0f;
            }
            body.linearVelocity = velocity;
        }

        /// <summary>
        /// The layer collision matrix is never checked here or in UpdateContacts, so colliders on
        /// layers that Unity's Physics2D settings keep apart still block and touch each other. Only
        /// triggers, colliders of the same body and IgnoreCollision pairs are skipped.
        /// </summary>
        private static bool Blocks(Shape mine, Shape other) =>
            !ReferenceEquals(mine.Body, other.Body) && !other.Collider.isTrigger && !IsIgnored(mine.Collider, other.Collider);

        /// <summary>How far along one axis the body's boxes can move before one of them meets a solid box.</summary>
        private static float Sweep(List<Shape> own, List<Shape> shapes, float delta, bool horizontal)
        {
            if (delta == 0f)
                return 0f;
            foreach (Shape mine in own)
            {
                Rect a = mine.Collider.WorldBox;
                foreach (Shape other in shapes)
                {
                    if (!Blocks(mine, other))
                        continue;
                    Rect b = other.Collider.WorldBox;
                    float aMin = horizontal ? a.xMin : a.yMin;
                    float aMax = horizontal ? a.xMax : a.yMax;
                    float bMin = horizontal ? b.xMin : b.yMin;
                    float bMax = horizontal ? b.xMax : b.yMax;
                    float crossOverlap = horizontal
                        ? Mathf.Min(a.yMax, b.yMax) - Mathf.Max(a.yMin, b.yMin)
                        : Mathf.Min(a.xMax, b.xMax) - Mathf.Max(a.xMin, b.xMin);
                    if (crossOverlap <= Skin)
                        continue;
                    if (delta > 0f && aMax <= bMin + Skin)
                        delta = Mathf.Min(delta, Mathf.Max(0f, bMin - aMax));
                    else if (delta < 0f && aMin >= bMax - Skin)
                        delta = Mathf.Max(delta, Mathf.Min(0f, bMax - aMin));
                }
            }
            return delta;
        }

        /// <summary>A body that starts inside a solid box (placed there, or pushed by a kinematic one) leaves it the shortest way.</summary>
        private static void PushOut(Rigidbody2D body, List<Shape> own, List<Shape> shapes)
        {
            foreach (Shape mine in own)
            {
                foreach (Shape other in shapes)
                {
                    if (!Blocks(mine, other))
                        continue;
                    Rect a = mine.Collider.WorldBox;
                    Rect b = other.Collider.WorldBox;
                    float overlapX = Mathf.Min(a.xMax, b.xMax) - Mathf.Max(a.xMin, b.xMin);
                    float overlapY = Mathf.Min(a.yMax, b.yMax) - Mathf.Max(a.yMin, b.yMin);
                    if (overlapX <= Skin || overlapY <= Skin)
                        continue;
                    float up = b.yMax - a.yMin;
                    float down = a.yMax - b.yMin;
                    float right = b.xMax - a.xMin;
                    float left = a.xMax - b.xMin;
                    float vertical = Mathf.Min(up, down);
                    Vector2 velocity = body.linearVelocity;
                    if (vertical <= Mathf.Min(right, left))
                    {
                        body.position += new Vector2(0f, up <= down ? up : -down);
                        if (up <= down ? velocity.y < 0f : velocity.y > 0f)
                            velocity.y = 0f;
                    }
                    else
                    {
                        body.position += new Vector2(right <= left ? right : -left, 0f);
                        if (right <= left ? velocity.x < 0f : velocity.x > 0f)
                            velocity.x = 0f;
                    }
                    body.linearVelocity = velocity;
                }
            }
        }

        private static bool IsDynamic(Rigidbody2D body) => body != null && body.bodyType == RigidbodyType2D.Dynamic;

        private static void UpdateContacts(List<Shape> shapes)
        {
            var current = new Dictionary<Pair, Contact>();
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape first = shapes[i];
                    Shape second = shapes[j];
                    // Colliders of one body never touch each other; neither do two static colliders.
                    if (ReferenceEquals(first.Body, second.Body))
                        continue;
                    bool trigger = first.Collider.isTrigger || second.Collider.isTrigger;
                    if (!trigger && !IsDynamic(first.Body) && !IsDynamic(second.Body))
                        continue;
                    if (IsIgnored(first.Collider, second.Collider))
                        continue;
                    if (first.Collider.GetInstanceID() > second.Collider.GetInstanceID())
                        (first, second) = (second, first);

                    Rect a = first.Collider.WorldBox;
                    Rect b = second.Collider.WorldBox;
                    float gapX = Mathf.Max(b.xMin - a.xMax, a.xMin - b.xMax);
                    float gapY = Mathf.Max(b.yMin - a.yMax, a.yMin - b.yMax);
                    Vector2 normal;
                    if (trigger)
                    {
                        if (gapX >= 0f || gapY >= 0f)
                            continue;
                        normal = Vector2.zero;
                    }
                    else
                    {
                        // A solid contact needs the boxes to overlap by more than Skin on one axis
                        // and to be no more than ContactDistance apart on the other. Boxes that
                        // meet only at a corner never touch. Because the shapes are boxes, the
                        // normal is always one of the four axis directions, not the surface normal
                        // of Unity's real collider outline.
                        if (Mathf.Max(gapX, gapY) > ContactDistance || Mathf.Min(gapX, gapY) >= -Skin)
                            continue;
                        normal = gapY >= gapX
                            ? (a.center.y >= b.center.y ? Vector2.up : Vector2.down)
                            : (a.center.x >= b.center.x ? Vector2.right : Vector2.left);
                    }
                    current[new Pair(first.Collider, second.Collider)] = new Contact
                    {
                        A = first.Collider,
                        B = second.Collider,
                        BodyA = first.Body,
                        BodyB = second.Body,
                        Trigger = trigger,
                        Normal = normal
                    };
                }
            }

            Dictionary<Pair, Contact> previous = _contacts;
            _contacts = current;
            foreach (KeyValuePair<Pair, Contact> entry in previous)
            {
                if (!current.ContainsKey(entry.Key))
                    Send(entry.Value, "Exit");
            }
            foreach (KeyValuePair<Pair, Contact> entry in current)
                Send(entry.Value, previous.ContainsKey(entry.Key) ? "Stay" : "Enter");
        }

        private static void Send(Contact contact, string phase)
        {
            if (contact.Trigger)
            {
                string message = "OnTrigger" + phase + "2D";
                SendTo(contact.A, contact.BodyA, message, contact.B);
                SendTo(contact.B, contact.BodyB, message, contact.A);
                return;
            }
            string collisionMessage = "OnCollision" + phase + "2D";
            bool exit = phase == "Exit";
            SendTo(contact.A, contact.BodyA, collisionMessage, new Collision2D(Points(contact.Normal, exit)));
            SendTo(contact.B, contact.BodyB, collisionMessage, new Collision2D(Points(-contact.Normal, exit)));
        }

        /// <summary>An ended collision has no contact points left.</summary>
        private static List<ContactPoint2D> Points(Vector2 normal, bool none)
        {
            var points = new List<ContactPoint2D>();
            if (!none)
                points.Add(new ContactPoint2D(normal));
            return points;
        }

        private static void SendTo(Collider2D collider, Rigidbody2D body, string message, object argument)
        {
            GameObject target = collider.gameObject;
            if (target != null)
                target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            if (!ReferenceEquals(body, null) && !ReferenceEquals(body.gameObject, target) && body.gameObject != null)
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
        }

        internal static bool IsTouching(Rigidbody2D body, ContactFilter2D filter)
        {
            if (!body.simulated)
                return false;
            foreach (Contact contact in _contacts.Values)
            {
                Collider2D other;
                Vector2 normal;
                if (ReferenceEquals(contact.BodyA, body))
                {
                    other = contact.B;
                    normal = contact.Normal;
                }
                else if (ReferenceEquals(contact.BodyB, body))
                {
                    other = contact.A;
                    normal = -contact.Normal;
                }
                else
                {
                    continue;
                }
                if (other == null || (contact.Trigger && !filter.useTriggers))
                    continue;
                if (filter.useLayerMask && (filter.layerMask.value & (1 << other.gameObject.layer)) == 0)
                    continue;
                if (filter.useNormalAngle && (contact.Trigger || !filter.AcceptsNormal(normal)))
                    continue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A ray that starts inside a box hits it where it starts, facing back along the ray, as Unity's queries that
        /// start in colliders do.
        /// </summary>
        internal static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<(float distance, RaycastHit2D hit)>();
            foreach (Collider2D collider in LiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                Rect box = collider.WorldBox;
                if (origin.x >= box.xMin && origin.x <= box.xMax && origin.y >= box.yMin && origin.y <= box.yMax)
                {
                    hits.Add((0f, new RaycastHit2D(collider, origin, -direction)));
                    continue;
                }
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                Vector2 normal = Vector2.zero;
                if (!Slab(origin.x, direction.x, box.xMin, box.xMax, new Vector2(1f, 0f), ref enter, ref exit, ref normal) ||
                    !Slab(origin.y, direction.y, box.yMin, box.yMax, new Vector2(0f, 1f), ref enter, ref exit, ref normal))
                    continue;
                if (enter > exit || enter < 0f || enter > distance)
                    continue;
                hits.Add((enter, new RaycastHit2D(collider, origin + direction * enter, normal)));
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ConvertAll(entry => entry.hit).ToArray();
        }

        private static bool Slab(float origin, float direction, float min, float max, Vector2 axis, ref float enter, ref float exit, ref Vector2 normal)
        {
            if (Mathf.Abs(direction) < 1e-8f)
                return origin >= min && origin <= max;
            float near = ((direction > 0f ? min : max) - origin) / direction;
            float far = ((direction > 0f ? max : min) - origin) / direction;
            if (near > enter)
            {
                enter = near;
                normal = direction > 0f ? -axis : axis;
            }
            exit = Mathf.Min(exit, far);
            return true;
        }
    }
}
