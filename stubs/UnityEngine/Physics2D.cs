// Stand-in for Unity (not the engine): 2D trigger colliders, casts and trigger messages, written from the game's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        [NonSerialized] Matrix4x4 cachedMatrix;
        [NonSerialized] internal bool dirty = true;
        [NonSerialized] Vector2[] worldPoints;
        [NonSerialized] internal Vector2 min, max;

        internal virtual Vector2[] LocalPoints { get { return new Vector2[0]; } }
        internal virtual float WorldRadius { get { return 0; } }
        // world points: a circle's centre, an edge's points; min and max bound them (with the radius)
        internal Vector2[] World()
        {
            Matrix4x4 m = transform.localToWorldMatrix, c = cachedMatrix;
            if (dirty || worldPoints == null || m.m00 != c.m00 || m.m01 != c.m01 || m.m03 != c.m03 || m.m10 != c.m10 || m.m11 != c.m11 || m.m13 != c.m13)
            {
                Vector2[] local = LocalPoints;
                worldPoints = new Vector2[local.Length];
                float r = WorldRadius;
                min = new Vector2(float.MaxValue, float.MaxValue);
                max = new Vector2(float.MinValue, float.MinValue);
                for (int i = 0; i < local.Length; i++)
                {
                    Vector2 p = worldPoints[i] = m.MultiplyPoint3x4(local[i]);
                    min = new Vector2(Math.Min(min.x, p.x - r), Math.Min(min.y, p.y - r));
                    max = new Vector2(Math.Max(max.x, p.x + r), Math.Max(max.y, p.y + r));
                }
                cachedMatrix = m;
                dirty = false;
            }
            return worldPoints;
        }
        public Bounds bounds
        {
            get
            {
                World();
                Vector3 c = (min + max) / 2;
                c.z = transform.position.z;
                return new Bounds(c, max - min);
            }
        }
        internal bool Live { get { return !destroyed && enabled && go.inScene && go.activeInHierarchy; } }
    }

    public class CircleCollider2D : Collider2D
    {
        float radiusField = 0.5f;
        public float radius { get { return radiusField; } set { radiusField = value; dirty = true; } }
        internal override Vector2[] LocalPoints { get { return new[] { Vector2.zero }; } }
        internal override float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radiusField * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        Vector2[] pointsField = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public Vector2[] points { get { return (Vector2[])pointsField.Clone(); } set { pointsField = (Vector2[])value.Clone(); dirty = true; } }
        public int pointCount { get { return pointsField.Length; } }
        internal override Vector2[] LocalPoints { get { return pointsField; } }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public float distance;
        public Collider2D collider;
        public Transform transform { get { return collider ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
    }

    public static class Physics2D
    {
        internal static HashSet<long> touching = new HashSet<long>();

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
        static Vector2 Closest(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float len = e.sqrMagnitude;
            float u = len > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, e) / len) : 0;
            return a + e * u;
        }
        // first distance along the ray at which a circle of radius r centred on it reaches q
        static float RayCircle(Vector2 o, Vector2 d, Vector2 q, float r)
        {
            Vector2 f = o - q;
            float b = Vector2.Dot(f, d), c = Vector2.Dot(f, f) - r * r, disc = b * b - c;
            if (disc < 0)
                return float.PositiveInfinity;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 ? t : float.PositiveInfinity;
        }
        static float RaySegment(Vector2 o, Vector2 d, Vector2 a, Vector2 b, float r, float reach)
        {
            float sa = Cross(d, a - o), sb = Cross(d, b - o), la = Vector2.Dot(a - o, d), lb = Vector2.Dot(b - o, d);
            if ((sa > r && sb > r) || (sa < -r && sb < -r) || (la < -r && lb < -r) || (la > reach + r && lb > reach + r))
                return float.PositiveInfinity;
            if ((o - Closest(o, a, b)).magnitude <= r)
                return 0;
            if (reach <= 0)
                return float.PositiveInfinity;
            float best = Math.Min(RayCircle(o, d, a, r), RayCircle(o, d, b, r));
            Vector2 e = b - a;
            float denom = Cross(d, e);
            if (Math.Abs(denom) < 1e-9f || e.sqrMagnitude == 0)
                return best;
            Vector2 n = new Vector2(-e.y, e.x).normalized * r;
            for (int side = 0; side < 2; side++)
            {
                Vector2 p = side == 0 ? a + n : a - n;
                float t = Cross(p - o, e) / denom, u = Cross(p - o, d) / denom;
                if (t >= 0 && u >= 0 && u <= 1)
                    best = Math.Min(best, t);
            }
            return best;
        }

        // a circle of radius r moved from o along d (normalized) up to distance; a zero move is an overlap test
        static bool Cast(Collider2D c, Vector2 o, Vector2 d, float r, float distance, out RaycastHit2D hit)
        {
            hit = new RaycastHit2D();
            Vector2[] pts = c.World();
            float reach = d == Vector2.zero ? 0 : distance;
            Vector2 end = o + d * reach;
            if (pts.Length == 0 || Math.Max(o.x, end.x) + r < c.min.x || Math.Min(o.x, end.x) - r > c.max.x
                || Math.Max(o.y, end.y) + r < c.min.y || Math.Min(o.y, end.y) - r > c.max.y)
                return false;
            float cr = c.WorldRadius, best = float.PositiveInfinity;
            Vector2 at = o;
            if (c is CircleCollider2D)
            {
                Vector2 q = pts[0];
                if ((o - q).magnitude <= r + cr)
                    best = 0;
                else if (reach > 0)
                    best = RayCircle(o, d, q, r + cr);
                if (best <= reach)
                {
                    Vector2 centre = o + d * best;
                    at = r == 0 && best == 0 ? o : q + (centre - q == Vector2.zero ? Vector2.right : (centre - q).normalized) * cr;
                }
            }
            else
            {
                for (int i = 0; i + 1 < pts.Length; i++)
                {
                    float t = RaySegment(o, d, pts[i], pts[i + 1], r, reach);
                    if (t < best)
                    {
                        best = t;
                        at = Closest(o + d * t, pts[i], pts[i + 1]);
                    }
                }
            }
            if (best > reach)
                return false;
            hit = new RaycastHit2D { collider = c, distance = best, point = at };
            return true;
        }

        // the scene's colliders, found again when objects or components come or go
        static List<Collider2D> All()
        {
            if (listed != Engine.changes)
            {
                colliders.Clear();
                foreach (GameObject go in Engine.objects)
                    foreach (Component comp in go.components)
                        if (comp is Collider2D c)
                            colliders.Add(c);
                listed = Engine.changes;
            }
            return colliders;
        }
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static int listed = -1;

        /// <summary>
        /// The default mask of -1 takes every layer, Ignore Raycast too, while Unity's default
        /// leaves that layer out.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 d = direction.normalized;
            foreach (Collider2D c in All())
                if ((layerMask & (1 << c.go.layer)) != 0 && c.Live && Cast(c, origin, d, radius, distance, out RaycastHit2D hit))
                    hits.Add(hit);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            RaycastHit2D[] hits = CircleCastAll(origin, radius, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            return CircleCast(origin, 0, direction, distance, layerMask);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is EdgeCollider2D)
            {
                if (b is EdgeCollider2D)
                    return false;
                Collider2D t = a; a = b; b = t;
            }
            return Cast(b, a.World()[0], Vector2.zero, a.WorldRadius, 0, out RaycastHit2D hit);
        }
        // OnTriggerEnter2D to both sides on the frame two colliders, one a trigger, begin to overlap
        internal static void SendTriggers()
        {
            // No Rigidbody2D is asked for here: any two live colliders on different objects, one a
            // trigger, get the message, while Unity sends trigger messages only when one of them
            // has a Rigidbody2D.
            List<Collider2D> all = All().FindAll(c => c.Live);
            HashSet<long> now = new HashSet<long>();
            List<Collider2D[]> begun = new List<Collider2D[]>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.go == b.go || (!a.isTrigger && !b.isTrigger) || !Overlap(a, b))
                        continue;
                    long key = ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);
                    now.Add(key);
                    if (!touching.Contains(key))
                        begun.Add(new[] { a, b });
                }
            touching = now;
            foreach (Collider2D[] pair in begun)
                for (int side = 0; side < 2; side++)
                    foreach (Component comp in pair[side].go.components.ToArray())
                        if (comp is MonoBehaviour mb && mb.enabled && !mb.destroyed)
                            Engine.Call(mb, "OnTriggerEnter2D", pair[1 - side]);
        }
    }
}
