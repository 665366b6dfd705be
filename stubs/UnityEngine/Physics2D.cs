// Stand-in for the Unity engine: 2D physics (bodies, colliders, raycasts, contacts, trigger and collision
// messages) and layers; the project's own settings come from Resources/ProjectSettings.txt.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Simulate steps every live body and pushes dynamic bodies out of other solid colliders. It
    /// then pairs overlapping colliders that have a suitable body, with solid ones counting within
    /// a 0.01 gap. It sends Exit2D for pairs gone since the last call, then Enter2D or Stay2D in
    /// pair order. Pair state stays in static fields until Reset clears it, and trigger queries and
    /// user layer names come from the project settings.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool simulated { get; set; } = true;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyConstraints2D constraints { get; set; }
        bool moving; Vector2 target;

        public void MovePosition(Vector2 position) { moving = true; target = position; }

        internal void Step(float dt)
        {
            Vector3 p = transform.position;
            if (moving) { moving = false; transform.position = new Vector3(target.x, target.y, p.z); return; }
            Vector2 v = isKinematic ? velocity : velocity + Physics2D.gravity * (gravityScale * dt);
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
            velocity = v;
            if (v.x != 0f || v.y != 0f) transform.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
        }
    }

    public class PhysicsMaterial2D : Object { }

    public class Collider : Component { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        public Bounds bounds
        {
            get
            {
                Vector2 mn, mx; Box(out mn, out mx);
                return new Bounds(new Vector3((mn.x + mx.x) * 0.5f, (mn.y + mx.y) * 0.5f, transform.position.z), new Vector3(mx.x - mn.x, mx.y - mn.y, 0f));
            }
        }

        internal virtual void Box(out Vector2 min, out Vector2 max) { Corners(Vector2.zero, out min, out max); }
        internal virtual bool Circle(out Vector2 center, out float radius) { center = Vector2.zero; radius = 0f; return false; }

        internal void Corners(Vector2 half, out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.PositiveInfinity, float.PositiveInfinity); max = -min;
            for (int i = 0; i < 4; i++)
            {
                Vector3 c = transform.TransformPoint(new Vector3(offset.x + (i % 2 == 0 ? -half.x : half.x), offset.y + (i < 2 ? -half.y : half.y), 0f));
                min = new Vector2(Mathf.Min(min.x, c.x), Mathf.Min(min.y, c.y));
                max = new Vector2(Mathf.Max(max.x, c.x), Mathf.Max(max.y, c.y));
            }
        }

        internal Rigidbody2D body { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal bool live
        {
            get { if (this == null || !enabled || !gameObject.activeInHierarchy) return false; Rigidbody2D b = body; return b == null || b.simulated; }
        }

        internal bool Contains(Vector2 p)
        {
            Vector2 c; float r;
            if (Circle(out c, out r)) return (p - c).sqrMagnitude <= r * r;
            Vector2 mn, mx; Box(out mn, out mx);
            return p.x >= mn.x && p.x <= mx.x && p.y >= mn.y && p.y <= mx.y;
        }

        // Ray (unit direction d) against the shape: distance and surface normal of the first hit.
        internal bool Ray(Vector2 o, Vector2 d, out float t, out Vector2 n)
        {
            t = 0f; n = -d;
            if (Contains(o)) return true;
            Vector2 c; float r;
            if (Circle(out c, out r))
            {
                Vector2 m = o - c;
                float b = Vector2.Dot(m, d), q = m.sqrMagnitude - r * r, disc = b * b - q;
                if (b > 0f || disc < 0f) return false;
                t = -b - Mathf.Sqrt(disc);
                n = (o + d * t - c).normalized;
                return true;
            }
            Vector2 mn, mx; Box(out mn, out mx);
            float tmin = 0f, tmax = float.PositiveInfinity;
            for (int a = 0; a < 2; a++)
            {
                float oa = a == 0 ? o.x : o.y, da = a == 0 ? d.x : d.y, lo = a == 0 ? mn.x : mn.y, hi = a == 0 ? mx.x : mx.y;
                if (Mathf.Abs(da) < 1e-9f) { if (oa < lo || oa > hi) return false; continue; }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                float tn = Mathf.Min(t1, t2), tf = Mathf.Max(t1, t2);
                if (tn > tmin) { tmin = tn; n = a == 0 ? new Vector2(da > 0f ? -1f : 1f, 0f) : new Vector2(0f, da > 0f ? -1f : 1f); }
                tmax = Mathf.Min(tmax, tf);
                if (tmin > tmax) return false;
            }
            t = tmin;
            return true;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        internal override void Box(out Vector2 min, out Vector2 max) { Corners(size * 0.5f, out min, out max); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool Circle(out Vector2 center, out float r)
        {
            Vector3 c = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
            Vector3 s = transform.lossyScale;
            center = new Vector2(c.x, c.y);
            r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return true;
        }

        internal override void Box(out Vector2 min, out Vector2 max)
        {
            Vector2 c; float r; Circle(out c, out r);
            min = new Vector2(c.x - r, c.y - r); max = new Vector2(c.x + r, c.y + r);
        }
    }

    /// <summary>
    /// Only the other object is carried; Unity's Collision2D also offers contacts,
    /// relativeVelocity, collider, otherCollider and rigidbody, which are absent here.
    /// </summary>
    public class Collision2D
    {
        GameObject other;
        internal Collision2D(GameObject other) { this.other = other; }
        public GameObject gameObject { get { return other; } }
        public Transform transform { get { return other != null ? other.transform : null; } }
    }

    public struct RaycastHit2D
    {
        internal Collider2D hitCollider;
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get { return hitCollider; } }
        public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.hitCollider != null; }
    }

    public class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers = HitTriggers();
        public static bool queriesStartInColliders = true;

        const float touch = 0.01f, slop = 1e-4f;   // solid colliders this close are in contact; overlaps this small stay
        class Pair { public GameObject ga, gb; public object toA, toB; public string kind; }
        static Dictionary<long, Pair> pairs = new Dictionary<long, Pair>();
        static List<long> order = new List<long>();

        /// <summary>
        /// Distance and layerMask must be given here, whereas Unity's Raycast defaults them to
        /// infinity and the default raycast layers and also takes depth limits.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = default(RaycastHit2D);
            Vector2 d = direction.normalized;
            if (d.sqrMagnitude == 0f) return best;
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
                float t; Vector2 n;
                if (!c.Ray(origin, d, out t, out n) || t > distance || t >= bestT) continue;
                if (t == 0f && !queriesStartInColliders && c.Contains(origin)) continue;
                bestT = t;
                best = new RaycastHit2D { hitCollider = c, point = origin + d * t, normal = n, distance = t, fraction = float.IsInfinity(distance) ? 0f : t / distance };
            }
            return best;
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = -5)
        {
            Vector2 mn = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y)), mx = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y));
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
                Vector2 cc, bmn, bmx; float r;
                if (c.Circle(out cc, out r))
                {
                    Vector2 p = new Vector2(Mathf.Clamp(cc.x, mn.x, mx.x), Mathf.Clamp(cc.y, mn.y, mx.y));
                    if ((cc - p).sqrMagnitude <= r * r) hits.Add(c);
                    continue;
                }
                c.Box(out bmn, out bmx);
                if (bmn.x <= mx.x && mn.x <= bmx.x && bmn.y <= mx.y && mn.y <= bmx.y) hits.Add(c);
            }
            return hits.ToArray();
        }

        static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Component c in Object.AllComponents()) { Collider2D col = c as Collider2D; if ((object)col != null && col.live) list.Add(col); }
            return list;
        }

        // Whether the shapes overlap or come within the gap of each other.
        static bool Overlap(Collider2D a, Collider2D b, float gap = 0f)
        {
            Vector2 ca, cb, mn, mx; float ra, rb;
            bool ia = a.Circle(out ca, out ra), ib = b.Circle(out cb, out rb);
            if (ia && ib) return (ca - cb).sqrMagnitude <= (ra + rb + gap) * (ra + rb + gap);
            if (ia || ib)
            {
                (ia ? b : a).Box(out mn, out mx);
                Vector2 c = ia ? ca : cb; float r = (ia ? ra : rb) + gap;
                Vector2 p = new Vector2(Mathf.Clamp(c.x, mn.x, mx.x), Mathf.Clamp(c.y, mn.y, mx.y));
                return (c - p).sqrMagnitude <= r * r;
            }
            Vector2 mn2, mx2;
            a.Box(out mn, out mx); b.Box(out mn2, out mx2);
            return mn.x <= mx2.x + gap && mn2.x <= mx.x + gap && mn.y <= mx2.y + gap && mn2.y <= mx.y + gap;
        }

        static void Send(GameObject go, string msg, object arg)
        {
            if (go != null) go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }

        static bool Dynamic(Rigidbody2D body) { return body != null && !body.isKinematic; }

        // Moves a dynamic body out of the solid colliders of other objects it overlaps, the deepest first, along
        // the axis of least overlap of their bounds, and takes away its velocity into them.
        static void Separate(Rigidbody2D body, List<Collider2D> cols, List<Rigidbody2D> bodies)
        {
            for (int pass = 0; pass < 4; pass++)
            {
                float most = 0f; Vector2 push = Vector2.zero;
                for (int i = 0; i < cols.Count; i++)
                {
                    if (cols[i].isTrigger || (object)bodies[i] != body) continue;
                    Vector2 amn, amx, bmn, bmx; cols[i].Box(out amn, out amx);
                    for (int j = 0; j < cols.Count; j++)
                    {
                        if (cols[j].isTrigger || (object)bodies[j] == body) continue;
                        cols[j].Box(out bmn, out bmx);
                        float ox = Mathf.Min(amx.x, bmx.x) - Mathf.Max(amn.x, bmn.x), oy = Mathf.Min(amx.y, bmx.y) - Mathf.Max(amn.y, bmn.y);
                        if (ox <= slop || oy <= slop || ox * oy <= most || !Overlap(cols[i], cols[j])) continue;
                        most = ox * oy;
                        push = ox < oy ? new Vector2(amn.x + amx.x < bmn.x + bmx.x ? -ox : ox, 0f) : new Vector2(0f, amn.y + amx.y < bmn.y + bmx.y ? -oy : oy);
                    }
                }
                if (most == 0f) return;
                body.transform.position += new Vector3(push.x, push.y, 0f);
                Vector2 v = body.velocity;
                if (push.x * v.x < 0f) v.x = 0f;
                if (push.y * v.y < 0f) v.y = 0f;
                body.velocity = v;
            }
        }

        internal static void Simulate(float dt)
        {
            List<Component> all = new List<Component>(Object.AllComponents());
            foreach (Component c in all)
            {
                Rigidbody2D rb = c as Rigidbody2D;
                if ((object)rb != null && rb != null && rb.simulated && rb.gameObject.activeInHierarchy) rb.Step(dt);
            }
            List<Collider2D> cols = Colliders();
            List<Rigidbody2D> bodies = cols.ConvertAll(c => c.body);
            HashSet<Rigidbody2D> separated = new HashSet<Rigidbody2D>();
            foreach (Rigidbody2D body in bodies) if (Dynamic(body) && separated.Add(body)) Separate(body, cols, bodies);
            Dictionary<long, Pair> now = new Dictionary<long, Pair>();
            List<long> nowOrder = new List<long>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    bool solid = !a.isTrigger && !b.isTrigger;
                    if (solid ? !Dynamic(ra) && !Dynamic(rb) : ra == null && rb == null) continue;
                    if (ra != null && (object)ra == (object)rb) continue;
                    if (!Overlap(a, b, solid ? touch : 0f)) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    long key = ia < ib ? ((long)ia << 32) ^ (uint)ib : ((long)ib << 32) ^ (uint)ia;
                    if (now.ContainsKey(key)) continue;
                    now[key] = !solid ? new Pair { ga = a.gameObject, gb = b.gameObject, toA = b, toB = a, kind = "OnTrigger" }
                        : new Pair { ga = a.gameObject, gb = b.gameObject, toA = new Collision2D(rb != null ? rb.gameObject : b.gameObject), toB = new Collision2D(ra != null ? ra.gameObject : a.gameObject), kind = "OnCollision" };
                    nowOrder.Add(key);
                }
            List<long> oldOrder = order; Dictionary<long, Pair> old = pairs;
            pairs = now; order = nowOrder;
            foreach (long k in oldOrder)
            {
                if (now.ContainsKey(k)) continue;
                Pair p = old[k];
                Send(p.ga, p.kind + "Exit2D", p.toA);
                Send(p.gb, p.kind + "Exit2D", p.toB);
            }
            foreach (long k in nowOrder)
            {
                Pair p = now[k];
                string msg = p.kind + (old.ContainsKey(k) ? "Stay2D" : "Enter2D");
                Send(p.ga, msg, p.toA);
                Send(p.gb, msg, p.toB);
            }
        }

        internal static void Reset()
        {
            pairs = new Dictionary<long, Pair>(); order = new List<long>();
            gravity = new Vector2(0f, -9.81f); queriesHitTriggers = HitTriggers(); queriesStartInColliders = true;
        }

        static bool HitTriggers() { return ProjectSettings.Get("Queries Hit Triggers") != "false"; }
    }

    public struct LayerMask
    {
        static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++) if (layerName != null && (i < builtin.Length ? builtin[i] : ProjectSettings.Get("User Layer " + i)) == layerName) return i;
            return -1;
        }
    }
}
