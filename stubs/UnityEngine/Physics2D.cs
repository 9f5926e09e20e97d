// Stands in for Unity's 2D physics: Physics2D, Collider2D, BoxCollider2D, CircleCollider2D, Rigidbody2D,
// RigidbodyConstraints2D, RaycastHit2D and LayerMask.
// Colliders are axis-aligned boxes taken from the world position (+ offset x lossy scale) and size/radius x scale;
// rotation is ignored. Each fixed step (Physics2D.Simulate, called by the player loop after FixedUpdate) moves every
// simulated Rigidbody2D by gravity, forces and velocity, rests it on static non-trigger colliders below it, and then sends
// OnTriggerEnter2D/OnTriggerExit2D for overlapping pairs in which one side is a trigger and one side has a Rigidbody2D.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezeAll = 7
    }

    public struct LayerMask
    {
        int m_Mask;
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
    }

    public struct RaycastHit2D
    {
        /// <summary>The collider hit, or null on a miss.</summary>
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();

        public bool isTrigger;
        public Vector2 offset;

        public Collider2D() { all.Add(this); }

        /// <summary>The Rigidbody2D on this object or its nearest parent that has one (null for a static collider).</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>Half width and half height in world units for the given lossy scale.</summary>
        internal virtual Vector2 HalfSize(float sx, float sy) { return new Vector2(0f, 0f); }

        internal void Box(out float minX, out float minY, out float maxX, out float maxY)
        {
            Vector3 scale = transform.lossyScale, p = transform.position;
            float sx = scale.x, sy = scale.y;
            float cx = p.x + offset.x * sx, cy = p.y + offset.y * sy;
            Vector2 h = HalfSize(Math.Abs(sx), Math.Abs(sy));
            minX = cx - h.x; maxX = cx + h.x; minY = cy - h.y; maxY = cy + h.y;
        }

        /// <summary>Takes part in physics now: not destroyed, enabled, on an active object, its body (if any) simulated.</summary>
        internal bool Live(out Rigidbody2D body)
        {
            body = null;
            if (this == null || !enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
            body = attachedRigidbody;
            return body == null || body.simulated;
        }

        internal bool Live() { Rigidbody2D body; return Live(out body); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override Vector2 HalfSize(float sx, float sy)
        {
            return new Vector2(Math.Abs(size.x) * sx * 0.5f, Math.Abs(size.y) * sy * 0.5f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 HalfSize(float sx, float sy)
        {
            float r = Math.Abs(radius) * Math.Max(sx, sy);
            return new Vector2(r, r);
        }
    }

    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();

        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;
        public bool simulated = true;
        Vector2 force;

        public Rigidbody2D() { all.Add(this); }

        /// <summary>Adds a continuous force (ForceMode2D.Force), applied over the next fixed step.</summary>
        public void AddForce(Vector2 f) { force = new Vector2(force.x + f.x, force.y + f.y); }

        internal void Step(float dt, List<Physics2D.Shape> shapes)
        {
            Vector2 g = Physics2D.gravity;
            float m = mass > 1e-6f ? mass : 1e-6f;
            float vx = velocity.x + (g.x * gravityScale + force.x / m) * dt;
            float vy = velocity.y + (g.y * gravityScale + force.y / m) * dt;
            force = new Vector2(0f, 0f);
            bool fixX = (constraints & RigidbodyConstraints2D.FreezePositionX) != 0;
            bool fixY = (constraints & RigidbodyConstraints2D.FreezePositionY) != 0;
            if (fixX) vx = 0f;
            if (fixY) vy = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) angularVelocity = 0f;
            float dx = vx * dt, dy = vy * dt;

            // Ground contact: a solid non-trigger static collider that the body's own solid colliders were on or above
            // (within a quarter of their height, which also lets it step up small ledges) and now reach into from above.
            if (!fixY)
            {
                float push = 0f;
                bool contact = false;
                foreach (Physics2D.Shape s in shapes)
                {
                    if (!ReferenceEquals(s.body, this) || s.col.isTrigger) continue;
                    float tol = Math.Max(0.02f, 0.25f * (s.maxY - s.minY));
                    float nMinX = s.minX + dx, nMaxX = s.maxX + dx, nMinY = s.minY + dy;
                    foreach (Physics2D.Shape o in shapes)
                    {
                        if (o.body != null || o.col.isTrigger) continue;
                        if (nMaxX > o.minX && nMinX < o.maxX && s.minY >= o.maxY - tol && nMinY < o.maxY)
                        {
                            push = Math.Max(push, o.maxY - nMinY);
                            contact = true;
                        }
                    }
                }
                if (contact)
                {
                    dy += push;
                    if (vy < 0f) vy = 0f;
                }
            }

            velocity = new Vector2(vx, vy);
            if (dx != 0f || dy != 0f)
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(p.x + dx, p.y + dy, p.z);
            }
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2); // every layer but "Ignore Raycast", as in Unity

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        internal sealed class Shape
        {
            public Collider2D col;
            public Rigidbody2D body;
            public float minX, minY, maxX, maxY;
        }

        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b)
            {
                return (ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2))
                    || (ReferenceEquals(a.Item1, b.Item2) && ReferenceEquals(a.Item2, b.Item1));
            }
            public int GetHashCode((Collider2D, Collider2D) p)
            {
                return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
            }
        }

        static readonly PairComparer pairs = new PairComparer();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>(pairs);

        /// <summary>The colliders taking part in physics now, with their world boxes.</summary>
        static List<Shape> Shapes()
        {
            Collider2D.all.RemoveAll(c => c == null);
            var list = new List<Shape>();
            foreach (Collider2D c in Collider2D.all)
            {
                Rigidbody2D body;
                if (!c.Live(out body)) continue;
                var s = new Shape { col = c, body = body };
                c.Box(out s.minX, out s.minY, out s.maxX, out s.maxY);
                list.Add(s);
            }
            return list;
        }

        /// <summary>One fixed step: move the bodies, then send the trigger messages. Called by the player loop.</summary>
        internal static void Simulate(float dt)
        {
            if (dt <= 0f) return;
            Rigidbody2D.all.RemoveAll(b => b == null);
            List<Shape> shapes = Shapes();
            foreach (Rigidbody2D b in Rigidbody2D.all.ToArray())
                if (b != null && b.simulated && b.gameObject.activeInHierarchy) b.Step(dt, shapes);
            Triggers(Shapes());
        }

        static void Triggers(List<Shape> shapes)
        {
            var now = new HashSet<(Collider2D, Collider2D)>(pairs);
            var enters = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape b = shapes[j];
                    if (a.body == null && b.body == null) continue;
                    if (ReferenceEquals(a.body, b.body)) continue; // colliders of one body never touch each other
                    if (!a.col.isTrigger && !b.col.isTrigger) continue;
                    if (a.maxX < b.minX || b.maxX < a.minX || a.maxY < b.minY || b.maxY < a.minY) continue;
                    var key = (a.col, b.col);
                    now.Add(key);
                    if (!contacts.Contains(key)) enters.Add(key);
                }
            }
            // An overlap that ended while both colliders still take part ended by moving: that is an exit. Pairs that
            // ended because a side was disabled, deactivated, destroyed or unsimulated are dropped without a message.
            var exits = new List<(Collider2D, Collider2D)>();
            foreach (var key in contacts)
                if (!now.Contains(key) && key.Item1.Live() && key.Item2.Live()) exits.Add(key);
            contacts = now;

            foreach (var (a, b) in exits) { Send("OnTriggerExit2D", a, b); Send("OnTriggerExit2D", b, a); }
            foreach (var (a, b) in enters) { Send("OnTriggerEnter2D", a, b); Send("OnTriggerEnter2D", b, a); }
        }

        /// <summary>Sends the message about 'other' to self's object and, if different, to self's Rigidbody2D object.</summary>
        static void Send(string message, Collider2D self, Collider2D other)
        {
            if (!self.Live() || !other.Live()) return;
            GameObject go = self.gameObject;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (!self.Live() || !other.Live()) return;
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, go) && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// The nearest collider (triggers included) on a layer in the mask that the ray from origin along direction meets
        /// within distance; a ray starting inside a collider hits it at the origin. A zero direction is a point pick.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
                                           int layerMask = DefaultRaycastLayers)
        {
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            float dx = len > 1e-9f ? direction.x / len : 0f, dy = len > 1e-9f ? direction.y / len : 0f;
            float maxT = len > 1e-9f ? Math.Max(0f, distance) : 0f;
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            foreach (Shape s in Shapes())
            {
                int layer = s.col.gameObject.layer;
                if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0) continue;
                float t0 = 0f, t1 = maxT;
                if (!Slab(origin.x, dx, s.minX, s.maxX, ref t0, ref t1) || !Slab(origin.y, dy, s.minY, s.maxY, ref t0, ref t1))
                    continue;
                if (t0 < best)
                {
                    best = t0;
                    hit.collider = s.col;
                    hit.point = new Vector2(origin.x + dx * t0, origin.y + dy * t0);
                }
            }
            return hit;
        }

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) { float t = a; a = b; b = t; }
            if (a > t0) t0 = a;
            if (b < t1) t1 = b;
            return t0 <= t1;
        }
    }
}
