// Stand-in for the engine's 2D physics: bodies move by their velocity each step, colliders are
// axis-aligned boxes, queries and contact messages are computed from them. No gravity and no
// solid collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public RigidbodyConstraints2D constraints;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force)
        {
            // The velocity changes at once, over a fixed 0.02 s step; Unity applies the force at
            // the next physics step over Time.fixedDeltaTime.
            velocity += force / mass * 0.02f;
        }

        public bool IsTouching(Collider2D collider)
        {
            return Physics2D.Contacts.Any(c => (c.a == collider && c.b.Body == this) || (c.b == collider && c.a.Body == this));
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Rigidbody2D Body => gameObject.GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2 Extents => Vector2.zero;
        internal Vector2 Min => (Vector2)transform.position + offset - Extents;
        internal Vector2 Max => (Vector2)transform.position + offset + Extents;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// The size is used as it is; in Unity a BoxCollider2D's box is also scaled and rotated by
        /// its transform.
        /// </summary>
        internal override Vector2 Extents => size / 2;
    }

    public class Collision2D
    {
        private readonly Collider2D _collider;

        internal Collision2D(Collider2D collider)
        {
            _collider = collider;
        }

        public GameObject gameObject => _collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D a, Collider2D b)> Contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static readonly HashSet<(Collider2D, Collider2D)> Ignored = new HashSet<(Collider2D, Collider2D)>();

        private static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b)
        {
            return a.id < b.id ? (a, b) : (b, a);
        }

        private static List<Collider2D> Colliders(int layerMask)
        {
            return Engine.Objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
        }

        private static bool Overlaps(Collider2D collider, Vector2 min, Vector2 max)
        {
            return collider.Min.x <= max.x && collider.Max.x >= min.x && collider.Min.y <= max.y && collider.Max.y >= min.y;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c =>
            {
                float dx = Mathf.Clamp(point.x, c.Min.x, c.Max.x) - point.x;
                float dy = Mathf.Clamp(point.y, c.Min.y, c.Max.y) - point.y;
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            // The angle is ignored, so the box stays axis-aligned, unlike Unity, which turns the
            // box by that angle.
            return Colliders(layerMask).FirstOrDefault(c => Overlaps(c, point - size / 2, point + size / 2));
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            var min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            var max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            return Colliders(layerMask).Where(c => Overlaps(c, min, max)).ToArray();
        }

        /// <summary>
        /// Every collider the ray crosses within distance, nearest first.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var hits = new List<(float, Collider2D)>();
            // Every layer is searched, and distance counts in lengths of direction, so it is a
            // world distance only for a unit vector; Unity normalizes direction and by default
            // skips the Ignore Raycast layer.
            foreach (Collider2D collider in Colliders(-1))
            {
                float near = 0, far = distance;
                for (int axis = 0; axis < 2; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
                    float min = axis == 0 ? collider.Min.x : collider.Min.y, max = axis == 0 ? collider.Max.x : collider.Max.y;
                    if (d == 0)
                    {
                        far = o < min || o > max ? -1 : far;
                        continue;
                    }
                    float t1 = (min - o) / d, t2 = (max - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    hits.Add((near, collider));
                }
            }
            return hits.OrderBy(h => h.Item1).Select(h => new RaycastHit2D { collider = h.Item2 }).ToArray();
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore)
            {
                Ignored.Add(Pair(collider1, collider2));
            }
            else
            {
                Ignored.Remove(Pair(collider1, collider2));
            }
        }

        /// <summary>
        /// Moves the bodies, then sends enter and exit messages for the pairs that start or stop
        /// overlapping: trigger messages when either collider is a trigger, collision ones otherwise.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
            {
                Vector2 move = body.velocity * Time.deltaTime;
                move.x = (body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0 ? 0 : move.x;
                move.y = (body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0 ? 0 : move.y;
                body.position += move;
            }
            List<Collider2D> colliders = Colliders(-1);
            List<Rigidbody2D> bodies = colliders.Select(c => c.Body).ToList();
            var touching = new HashSet<(Collider2D a, Collider2D b)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = bodies[i], bodyB = bodies[j];
                    if ((bodyA != null || bodyB != null) && bodyA != bodyB && !Ignored.Contains(Pair(a, b)) && Overlaps(a, b.Min, b.Max))
                    {
                        touching.Add(Pair(a, b));
                    }
                }
            }
            HashSet<(Collider2D a, Collider2D b)> before = Contacts;
            Contacts = touching;
            foreach (var (a, b) in touching.Except(before).ToList())
            {
                Send(a, b, "Enter");
            }
            foreach (var (a, b) in before.Except(touching).ToList())
            {
                Send(a, b, "Exit");
            }
        }

        private static void Send(Collider2D a, Collider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                if (self.gameObject)
                {
                    self.gameObject.SendMessage(trigger ? "OnTrigger" + phase + "2D" : "OnCollision" + phase + "2D", trigger ? other : new Collision2D(other));
                }
            }
        }
    }
}
