// Stand-in for UnityEngine's 2D physics: colliders, Rigidbody2D, queries and trigger messages (the Unity engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    // No forces are simulated: velocity is stored, not applied. The body matters for trigger messages.
    public class Rigidbody2D : Component
    {
        bool m_Simulated = true;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;

        public bool simulated
        {
            get => m_Simulated;
            set { m_Simulated = value; if (!value) Physics2D.ExitAll(null, this); }
        }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0f, 0f, value); }
        /// <summary>
        /// MovePosition and MoveRotation move the transform at once in this stub, while Unity
        /// applies them to the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => this.position = position;
        public void MoveRotation(float angle) => rotation = angle;
        public void AddForce(Vector2 force) { }
        internal bool CountsForTriggers => m_Simulated && bodyType != RigidbodyType2D.Static && !m_Dying && !m_Destroyed;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public bool usedByEffector;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t is object; t = t.m_Parent)
                {
                    var rb = t.m_GameObject.GetComponent<Rigidbody2D>();
                    if (rb is object && !rb.m_Dying) return rb;
                }
                return null;
            }
        }

        internal virtual bool GetShape(out Shape2D shape) { shape = default; return false; }
        public bool OverlapPoint(Vector2 point) => GetShape(out var s) && s.Contains(point);
        public Vector2 ClosestPoint(Vector2 position) => GetShape(out var s) ? s.Closest(position) : position;
        internal override void EngineDisable() => Physics2D.ExitAll(this, null);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool GetShape(out Shape2D shape)
        {
            var t = transform;
            Vector3 s = t.lossyScale;
            shape = Shape2D.Circle(t.TransformPoint(offset), radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
            return true;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public float edgeRadius;
        public bool autoTiling;

        /// <summary>
        /// edgeRadius is left out of the shape here, so a box with an edge radius is tested at its
        /// bare size; Unity grows the box by that radius and rounds its corners.
        /// </summary>
        internal override bool GetShape(out Shape2D shape)
        {
            var t = transform;
            Vector3 s = t.lossyScale;
            Quaternion r = t.rotation;
            shape = Shape2D.Box(t.TransformPoint(offset), ((Vector2)(r * Vector3.right)).normalized, ((Vector2)(r * Vector3.up)).normalized,
                Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
            return true;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Vector2 centroid { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform => collider is object ? collider.transform : null;
        public Rigidbody2D rigidbody => collider is object ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider is object;
    }

    // A world-space circle (c, r) or oriented box (c, unit axes ax/ay, half extents hx/hy).
    internal struct Shape2D
    {
        public bool circle;
        public Vector2 c, ax, ay;
        public float r, hx, hy;

        public static Shape2D Circle(Vector2 c, float r) => new Shape2D { circle = true, c = c, r = r };
        public static Shape2D Box(Vector2 c, Vector2 ax, Vector2 ay, float hx, float hy) => new Shape2D { c = c, ax = ax, ay = ay, hx = hx, hy = hy };

        public float ExtentX => circle ? r : Math.Abs(ax.x) * hx + Math.Abs(ay.x) * hy;
        public float ExtentY => circle ? r : Math.Abs(ax.y) * hx + Math.Abs(ay.y) * hy;

        public bool Contains(Vector2 p)
        {
            Vector2 d = p - c;
            if (circle) return d.sqrMagnitude <= r * r;
            return Math.Abs(Vector2.Dot(d, ax)) <= hx && Math.Abs(Vector2.Dot(d, ay)) <= hy;
        }

        public Vector2 Closest(Vector2 p)
        {
            if (Contains(p)) return p;
            Vector2 d = p - c;
            if (circle) return c + d.normalized * r;
            return c + ax * Mathf.Clamp(Vector2.Dot(d, ax), -hx, hx) + ay * Mathf.Clamp(Vector2.Dot(d, ay), -hy, hy);
        }

        float ProjectedRadius(Vector2 n) => circle ? r : hx * Math.Abs(Vector2.Dot(ax, n)) + hy * Math.Abs(Vector2.Dot(ay, n));

        public static bool Overlap(in Shape2D a, in Shape2D b)
        {
            if (a.circle && b.circle) { float rr = a.r + b.r; return (a.c - b.c).sqrMagnitude < rr * rr; }
            if (a.circle || b.circle)
            {
                var circ = a.circle ? a : b;
                var box = a.circle ? b : a;
                return (box.Closest(circ.c) - circ.c).sqrMagnitude < circ.r * circ.r || box.Contains(circ.c);
            }
            Vector2 d = b.c - a.c;
            foreach (var n in new[] { a.ax, a.ay, b.ax, b.ay })
                if (Math.Abs(Vector2.Dot(d, n)) > a.ProjectedRadius(n) + b.ProjectedRadius(n)) return false;
            return true;
        }

        // Distance along a unit direction to the shape grown by `grow` (a swept circle); NaN if missed.
        public float Cast(Vector2 origin, Vector2 dir, float maxDistance, float grow)
        {
            float t;
            if (circle) t = RayCircle(origin, dir, c, r + grow);
            else
            {
                t = Min(RayBox(origin, dir, hx + grow, hy), RayBox(origin, dir, hx, hy + grow));
                if (grow > 0f)
                    for (int sx = -1; sx <= 1; sx += 2)
                        for (int sy = -1; sy <= 1; sy += 2)
                            t = Min(t, RayCircle(origin, dir, c + ax * (hx * sx) + ay * (hy * sy), grow));
            }
            return t <= maxDistance ? t : float.NaN;
        }

        static float Min(float a, float b) => float.IsNaN(a) ? b : float.IsNaN(b) ? a : Math.Min(a, b);

        static float RayCircle(Vector2 o, Vector2 dir, Vector2 center, float radius)
        {
            Vector2 m = o - center;
            float cc = Vector2.Dot(m, m) - radius * radius;
            if (cc <= 0f) return 0f;
            float b = Vector2.Dot(m, dir), disc = b * b - cc;
            if (disc < 0f) return float.NaN;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0f ? t : float.NaN;
        }

        float RayBox(Vector2 origin, Vector2 dir, float hX, float hY)
        {
            Vector2 rel = origin - c;
            float[] o = { Vector2.Dot(rel, ax), Vector2.Dot(rel, ay) }, d = { Vector2.Dot(dir, ax), Vector2.Dot(dir, ay) }, h = { hX, hY };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f) { if (Math.Abs(o[i]) > h[i]) return float.NaN; continue; }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return float.NaN;
            }
            if (tmax < 0f) return float.NaN;
            return Math.Max(tmin, 0f);
        }

        public Vector2 Normal(Vector2 point)
        {
            Vector2 d = point - c;
            if (circle) return d.normalized;
            float u = Vector2.Dot(d, ax) / Math.Max(hx, 1e-6f), v = Vector2.Dot(d, ay) / Math.Max(hy, 1e-6f);
            return Math.Abs(u) >= Math.Abs(v) ? ax * Math.Sign(u) : ay * Math.Sign(v);
        }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static bool queriesHitTriggers = true;
        /// <summary>
        /// No query in this stub reads this flag: a ray or circle cast that starts inside a
        /// collider hits it at distance 0 whatever its value, while Unity leaves such colliders out
        /// when it is false.
        /// </summary>
        public static bool queriesStartInColliders = true;
        static readonly bool[,] s_IgnoreLayers = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { s_IgnoreLayers[layer1, layer2] = s_IgnoreLayers[layer2, layer1] = ignore; }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => s_IgnoreLayers[layer1, layer2];

        // ---- queries ----
        static IEnumerable<(Collider2D col, Shape2D shape)> Candidates(int layerMask, float minDepth, float maxDepth)
        {
            foreach (var c in World.colliders.ToArray())
            {
                if (c.m_Destroyed || !c.m_Live || (!queriesHitTriggers && c.isTrigger)) continue;
                if ((layerMask & (1 << c.m_GameObject.layer)) == 0) continue;
                float z = c.transform.position.z;
                if (z < minDepth || z > maxDepth) continue;
                if (c.GetShape(out var s)) yield return (c, s);
            }
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var probe = Shape2D.Circle(point, radius);
            var list = new List<Collider2D>();
            foreach (var (col, s) in Candidates(layerMask, minDepth, maxDepth)) if (Shape2D.Overlap(probe, s)) list.Add(col);
            return list.ToArray();
        }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var all = OverlapCircleAll(point, radius, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : null;
        }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var list = new List<Collider2D>();
            foreach (var (col, s) in Candidates(layerMask, minDepth, maxDepth)) if (s.Contains(point)) list.Add(col);
            return list.ToArray();
        }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var all = OverlapPointAll(point, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : null;
        }

        // A zero direction is a point query: every collider containing the origin, at distance 0.
        static List<RaycastHit2D> Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            var hits = new List<(RaycastHit2D hit, int order)>();
            bool point = direction.sqrMagnitude < 1e-12f;
            Vector2 dir = point ? Vector2.zero : direction.normalized;
            if (distance < 0f || float.IsNaN(distance)) distance = float.PositiveInfinity;
            foreach (var (col, s) in Candidates(layerMask, minDepth, maxDepth))
            {
                float t = point ? (radius > 0f ? (Shape2D.Overlap(Shape2D.Circle(origin, radius), s) ? 0f : float.NaN) : (s.Contains(origin) ? 0f : float.NaN))
                                : s.Cast(origin, dir, distance, radius);
                if (float.IsNaN(t)) continue;
                Vector2 centroid = origin + dir * t;
                Vector2 p = radius > 0f ? s.Closest(centroid) : centroid;
                hits.Add((new RaycastHit2D
                {
                    collider = col, point = p, centroid = centroid, distance = t, normal = point ? Vector2.zero : s.Normal(p),
                    fraction = float.IsInfinity(distance) || distance == 0f ? 0f : t / distance,
                }, hits.Count));
            }
            hits.Sort((a, b) => a.hit.distance != b.hit.distance ? a.hit.distance.CompareTo(b.hit.distance) : a.order.CompareTo(b.order));
            return hits.ConvertAll(h => h.hit);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var hits = Cast(origin, 0f, direction, distance, layerMask, minDepth, maxDepth);
            return hits.Count > 0 ? hits[0] : default;
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Cast(origin, 0f, direction, distance, layerMask, minDepth, maxDepth).ToArray();
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var hits = Cast(origin, radius, direction, distance, layerMask, minDepth, maxDepth);
            return hits.Count > 0 ? hits[0] : default;
        }
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Cast(origin, radius, direction, distance, layerMask, minDepth, maxDepth).ToArray();

        // ---- trigger messages (once per fixed step) ----
        sealed class Item { public Collider2D col; public Shape2D shape; public Rigidbody2D body; public bool moving; public float minX, maxX, minY, maxY; }
        static readonly Dictionary<long, (Collider2D a, Collider2D b)> s_Contacts = new Dictionary<long, (Collider2D, Collider2D)>();

        static long Key(Collider2D a, Collider2D b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        internal static void Simulate()
        {
            var items = new List<Item>();
            foreach (var c in World.colliders.ToArray())
            {
                if (c.m_Destroyed || !c.m_Live || !c.GetShape(out var s)) continue;
                var rb = c.attachedRigidbody;
                float ex = s.ExtentX, ey = s.ExtentY;
                items.Add(new Item { col = c, shape = s, body = rb, moving = rb is object && rb.CountsForTriggers,
                    minX = s.c.x - ex, maxX = s.c.x + ex, minY = s.c.y - ey, maxY = s.c.y + ey });
            }
            items.Sort((p, q) => p.minX.CompareTo(q.minX));
            var now = new Dictionary<long, (Collider2D a, Collider2D b)>();
            for (int i = 0; i < items.Count; i++)
            {
                var a = items[i];
                for (int j = i + 1; j < items.Count && items[j].minX <= a.maxX; j++)
                {
                    var b = items[j];
                    if (b.minY > a.maxY || b.maxY < a.minY) continue;
                    // Pairs in which neither collider is a trigger are dropped, so solid contacts
                    // never push colliders apart and never produce OnCollisionEnter2D or the other
                    // collision messages that Unity sends.
                    if (!(a.col.isTrigger || b.col.isTrigger) || !(a.moving || b.moving)) continue;
                    if (a.body is object && ReferenceEquals(a.body, b.body)) continue;
                    if (s_IgnoreLayers[a.col.m_GameObject.layer & 31, b.col.m_GameObject.layer & 31]) continue;
                    if (!Shape2D.Overlap(a.shape, b.shape)) continue;
                    bool aFirst = a.col.GetInstanceID() < b.col.GetInstanceID();
                    now[Key(a.col, b.col)] = aFirst ? (a.col, b.col) : (b.col, a.col);
                }
            }
            var exits = new List<long>();
            foreach (var key in s_Contacts.Keys) if (!now.ContainsKey(key)) exits.Add(key);
            exits.Sort();
            foreach (var key in exits)
            {
                if (!s_Contacts.TryGetValue(key, out var pair)) continue;
                s_Contacts.Remove(key);
                Send(pair.a, pair.b, false);
            }
            var enters = new List<long>();
            foreach (var key in now.Keys) if (!s_Contacts.ContainsKey(key)) enters.Add(key);
            enters.Sort();
            foreach (var key in enters)
            {
                var pair = now[key];
                if (!pair.a.m_Live || !pair.b.m_Live || s_Contacts.ContainsKey(key)) continue;
                s_Contacts[key] = pair;
                Send(pair.a, pair.b, true);
            }
        }

        // Exit at once for every contact of a collider (disabled, deactivated, destroyed) or of a body (no longer simulated).
        internal static void ExitAll(Collider2D collider, Rigidbody2D body)
        {
            if (s_Contacts.Count == 0) return;
            var gone = new List<long>();
            foreach (var kv in s_Contacts)
            {
                var (a, b) = kv.Value;
                if (collider is object ? (ReferenceEquals(a, collider) || ReferenceEquals(b, collider))
                                       : (ReferenceEquals(a.attachedRigidbody, body) || ReferenceEquals(b.attachedRigidbody, body))) gone.Add(kv.Key);
            }
            gone.Sort();
            foreach (var key in gone)
            {
                if (!s_Contacts.TryGetValue(key, out var pair)) continue;
                s_Contacts.Remove(key);
                Send(pair.a, pair.b, false);
            }
        }

        /// <summary>
        /// Only enter and exit messages go out; Unity also sends OnTriggerStay2D on every step
        /// while a contact lasts, which this stub never does.
        /// </summary>
        static void Send(Collider2D a, Collider2D b, bool enter)
        {
            Deliver(a, b, enter);
            Deliver(b, a, enter);
        }

        // To every script on the collider's object and, if different, on its body's object (disabled scripts too, as Unity).
        static void Deliver(Collider2D self, Collider2D other, bool enter)
        {
            var go = self.m_GameObject;
            if (go is null || go.m_Destroyed) return;
            DeliverTo(go, other, enter);
            var rb = self.attachedRigidbody;
            if (rb is object && !ReferenceEquals(rb.m_GameObject, go)) DeliverTo(rb.m_GameObject, other, enter);
        }

        static void DeliverTo(GameObject go, Collider2D other, bool enter)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken)
                    Messages.Call(mb, enter ? mb.Table.TriggerEnter : mb.Table.TriggerExit, other);
        }

        // ---- OnMouseEnter/Over/Exit/Down/Up/UpAsButton from the pointer's world point ----
        static Collider2D s_Hover, s_Pressed;

        /// <summary>
        /// While the button stays down after a press, no OnMouseDrag is sent, unlike Unity, which
        /// sends it every frame until release.
        /// </summary>
        internal static void MouseEvents()
        {
            Collider2D hit = null;
            var cam = Camera.main;
            if (cam is object)
            {
                Vector2 p = cam.ScreenToWorldPoint(Input.mousePosition);
                float bestZ = float.PositiveInfinity;
                foreach (var (col, s) in Candidates(DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity))
                {
                    float z = col.transform.position.z;
                    if (s.Contains(p) && z < bestZ) { hit = col; bestZ = z; }
                }
            }
            if (!ReferenceEquals(s_Hover, hit))
            {
                if (s_Hover) Mouse(s_Hover, t => t.MouseExit);
                s_Hover = hit;
                if (hit is object) Mouse(hit, t => t.MouseEnter);
            }
            if (hit is object)
            {
                Mouse(hit, t => t.MouseOver);
                if (Input.GetMouseButtonDown(0)) { s_Pressed = hit; Mouse(hit, t => t.MouseDown); }
            }
            if (s_Pressed is object && Input.GetMouseButtonUp(0))
            {
                var pressed = s_Pressed;
                s_Pressed = null;
                if (pressed)
                {
                    Mouse(pressed, t => t.MouseUp);
                    if (ReferenceEquals(pressed, hit)) Mouse(pressed, t => t.MouseUpAsButton);
                }
            }
        }

        static void Mouse(Collider2D col, Func<Messages.Table, Messages.Msg> which)
        {
            var go = col.m_GameObject;
            if (go is null || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) Messages.Call(mb, which(mb.Table));
        }

        internal static void Reset() { s_Contacts.Clear(); s_Hover = null; s_Pressed = null; }
    }
}
