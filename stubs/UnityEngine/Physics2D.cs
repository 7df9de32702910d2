// Stand-in for the Unity engine's 2D physics queries and the 3D Rigidbody: circles and boxes of
// active objects found by layer mask, and trigger messages when two colliders start to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Answers 2D queries by scanning every enabled collider on an active object whose layer bit is
    /// set in the mask. Circles are tested by distance, and boxes turned by the object's z angle
    /// are tested on separating axes. Linecasts return where the segment enters each shape, nearest
    /// first. Step sends trigger entries for newly overlapping pairs and steps particle systems,
    /// and the 3D Rigidbody only moves by its velocity.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        internal Vector2 Center { get { return transform.TransformPoint(offset); } }

        internal float Angle { get { return transform.eulerAngles.z; } }

        /// <summary>Half extents in the collider's own frame; a circle has equal ones and a radius.</summary>
        internal abstract Vector2 Half { get; }

        internal virtual float Radius { get { return -1; } }

        internal bool Live(int mask)
        {
            return enabled && !isDestroyed && gameObject.activeInHierarchy && (mask & (1 << gameObject.layer)) != 0;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float Radius
        {
            get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }

        internal override Vector2 Half { get { return new Vector2(Radius, Radius); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Half
        {
            get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;

        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>A shape in the world: a circle, or a box turned by an angle.</summary>
        struct Shape
        {
            public Vector2 center, half;
            public float radius, angle;

            public Vector2 ToLocal(Vector2 p)
            {
                float a = -angle * Mathf.PI / 180, dx = p.x - center.x, dy = p.y - center.y;
                return new Vector2(dx * Mathf.Cos(a) - dy * Mathf.Sin(a), dx * Mathf.Sin(a) + dy * Mathf.Cos(a));
            }

            public Vector2 Axis(int i)
            {
                float a = (angle + 90 * i) * Mathf.PI / 180;
                return new Vector2(Mathf.Cos(a), Mathf.Sin(a));
            }

            public float Extent(Vector2 axis)
            {
                if (radius >= 0) return radius;
                return half.x * Math.Abs(Dot(Axis(0), axis)) + half.y * Math.Abs(Dot(Axis(1), axis));
            }
        }

        static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

        static Shape Of(Collider2D c) { return new Shape { center = c.Center, half = c.Half, radius = c.Radius, angle = c.Angle }; }

        static bool Overlap(Shape a, Shape b)
        {
            if (a.radius >= 0 && b.radius >= 0) return Vector2.Distance(a.center, b.center) <= a.radius + b.radius;
            if (a.radius >= 0) { var t = a; a = b; b = t; }
            if (b.radius >= 0)
            {
                var p = a.ToLocal(b.center);
                var near = new Vector2(Mathf.Clamp(p.x, -a.half.x, a.half.x), Mathf.Clamp(p.y, -a.half.y, a.half.y));
                return Vector2.Distance(p, near) <= b.radius;
            }
            var d = b.center - a.center;
            for (int i = 0; i < 4; i++)
            {
                var axis = i < 2 ? a.Axis(i) : b.Axis(i - 2);
                if (Math.Abs(Dot(d, axis)) > a.Extent(axis) + b.Extent(axis)) return false;
            }
            return true;
        }

        static IEnumerable<Collider2D> Colliders(int mask)
        {
            return Runtime.behaviours.OfType<Collider2D>().Where(c => c.Live(mask)).ToList();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            var query = new Shape { center = point, radius = radius };
            return Colliders(layerMask).Where(c => Overlap(query, Of(c))).ToArray();
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            var found = OverlapCircleAll(point, radius, layerMask);
            int n = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, n);
            return n;
        }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            var query = new Shape { center = point, half = size / 2, radius = -1, angle = angle };
            return Colliders(layerMask).FirstOrDefault(c => Overlap(query, Of(c)));
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            var hits = LinecastAll(start, end, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        /// <summary>Every collider the segment enters, nearest first.</summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = -1)
        {
            var hits = new List<(float, RaycastHit2D)>();
            foreach (var c in Colliders(layerMask))
            {
                float t = Entry(Of(c), start, end);
                if (t >= 0) hits.Add((t, new RaycastHit2D { collider = c, point = start + (end - start) * t }));
            }
            return hits.OrderBy(h => h.Item1).Select(h => h.Item2).ToArray();
        }

        /// <summary>Where along start→end (0 to 1) the segment enters the shape, or -1.</summary>
        static float Entry(Shape s, Vector2 start, Vector2 end)
        {
            Vector2 a = s.ToLocal(start), b = s.ToLocal(end), d = b - a;
            if (s.radius >= 0)
            {
                float qa = Dot(d, d), qb = 2 * Dot(a, d), qc = Dot(a, a) - s.radius * s.radius;
                if (qc <= 0) return 0;
                float disc = qb * qb - 4 * qa * qc;
                if (qa == 0 || disc < 0) return -1;
                float t = (-qb - (float)Math.Sqrt(disc)) / (2 * qa);
                return t >= 0 && t <= 1 ? t : -1;
            }
            float lo = 0, hi = 1;
            float[] from = { a.x, a.y }, dir = { d.x, d.y }, half = { s.half.x, s.half.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9f)
                {
                    if (Math.Abs(from[i]) > half[i]) return -1;
                    continue;
                }
                float t1 = (-half[i] - from[i]) / dir[i], t2 = (half[i] - from[i]) / dir[i];
                lo = Math.Max(lo, Math.Min(t1, t2));
                hi = Math.Min(hi, Math.Max(t1, t2));
                if (lo > hi) return -1;
            }
            return lo;
        }

        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>One fixed step: OnTriggerEnter2D to both objects of each pair that starts to overlap.</summary>
        internal static void Step()
        {
            var live = Colliders(-1).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // Any overlapping pair with a trigger counts, with no Rigidbody2D needed, and
                    // only OnTriggerEnter2D is sent. Unity requires a Rigidbody2D on one of the
                    // two colliders and also sends stay and exit messages.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !Overlap(Of(a), Of(b))) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.Live(-1) && b.Live(-1)) a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    if (a.Live(-1) && b.Live(-1)) b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
            touching = now;
            foreach (var go in Runtime.objects.ToArray())
                foreach (var system in go.GetComponents<ParticleSystem>()) system.Step();
        }

        internal static void Reset() { touching.Clear(); }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// Adds velocity times dt and nothing else, where a Unity Rigidbody also applies gravity by
        /// default and collides.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var go in Runtime.objects.ToArray())
                foreach (var body in go.GetComponents<Rigidbody>())
                    if (go.activeInHierarchy) body.position = body.position + body.velocity * dt;
        }
    }
}
