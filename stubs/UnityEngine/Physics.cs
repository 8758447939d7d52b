// Stand-in for the Unity engine's physics, plain: Rigidbody2D integration with gravity and forces,
// dynamic bodies pushed out of box colliders, trigger and collision messages, 2D raycasts and
// linecasts against (rotated) boxes; 3D box colliders, rays and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Simulates 2D physics in a simplified way and gives a smaller 3D layer. Physics2D.Simulate
    /// first moves each active Rigidbody2D by gravity, accumulated force and drag. It then runs up
    /// to four passes that push dynamic bodies out of solid box colliders. Last, it rebuilds the
    /// trigger and contact pair sets and sends Enter, Stay and Exit messages by comparing them with
    /// the previous step's sets, which are static state that Reset clears. Raycasts test every
    /// active collider one by one and sort the hits by distance, while 3D Physics.Simulate only
    /// tracks trigger pairs.
    /// </summary>
    public enum ForceMode2D { Force, Impulse }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Rigidbody2D : Component
    {
        [SerializeField] Vector2 m_Velocity;
        [SerializeField] float m_Mass = 1, m_GravityScale = 1, m_Drag, m_AngularDrag = 0.05f, m_AngularVelocity;
        [SerializeField] RigidbodyType2D m_BodyType;
        [SerializeField] bool m_Simulated = true;
        [SerializeField] RigidbodyConstraints2D m_Constraints;
        internal Vector2 force;
        internal Vector2? movePosition;
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public float mass { get => m_Mass; set => m_Mass = value; }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public RigidbodyType2D bodyType { get => m_BodyType; set => m_BodyType = value; }
        public bool isKinematic { get => m_BodyType == RigidbodyType2D.Kinematic; set => m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public RigidbodyConstraints2D constraints { get => m_Constraints; set => m_Constraints = value; }
        public bool freezeRotation { get => (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0; set => m_Constraints = value ? m_Constraints | RigidbodyConstraints2D.FreezeRotation : m_Constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        public bool fixedAngle { get => freezeRotation; set => freezeRotation = value; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.eulerAngles = new Vector3(0, 0, value); }
        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Force) force += f;
            else m_Velocity += f / Math.Max(m_Mass, 1e-4f);
        }
        public void MovePosition(Vector2 p) => movePosition = p;
        internal bool Active => !destroyed && m_Simulated && gameObject.activeInHierarchy;
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal bool Active => !destroyed && enabled && gameObject.activeInHierarchy && (attachedRigidbody == null || attachedRigidbody.simulated);
        internal abstract Vector2 Center { get; }
        internal abstract Vector2 HalfSize { get; }
        internal float Angle => transform.eulerAngles.z * Mathf.Deg2Rad;
        public Bounds bounds
        {
            get
            {
                Vector2 h = HalfSize; float a = Angle, c = Math.Abs((float)Math.Cos(a)), s = Math.Abs((float)Math.Sin(a));
                var ext = new Vector2(h.x * c + h.y * s, h.x * s + h.y * c);
                return new Bounds(new Vector3(Center.x, Center.y, transform.position.z), new Vector3(ext.x * 2, ext.y * 2, 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
        internal override Vector2 Center => transform.TransformPoint(offset);
        internal override Vector2 HalfSize { get { var s = transform.lossyScale; return new Vector2(Math.Abs(m_Size.x * s.x) / 2, Math.Abs(m_Size.y * s.y) / 2); } }
    }



    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; set; }
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = false;
        static HashSet<(Collider2D, Collider2D)> triggerPairs = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> contactPairs = new HashSet<(Collider2D, Collider2D)>();
        const float ContactSlop = 0.01f;
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        internal static void Reset() { triggerPairs.Clear(); contactPairs.Clear(); ignoredLayers.Clear(); gravity = new Vector2(0, -9.81f); queriesHitTriggers = true; queriesStartInColliders = false; }
        /// <summary>The layer collision matrix of the project's physics settings.</summary>
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add((a, b)); ignoredLayers.Add((b, a)); } else { ignoredLayers.Remove((a, b)); ignoredLayers.Remove((b, a)); }
        }
        static bool Ignored(Collider2D a, Collider2D b) => ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer));
        /// <summary>A collider leaves play (destroyed): its trigger and contact pairs end now, while both sides can still be read.</summary>
        internal static void Removing(Collider2D c)
        {
            foreach (var p in triggerPairs.Where(p => p.Item1 == c || p.Item2 == c).ToList()) { triggerPairs.Remove(p); Trigger(p, "OnTriggerExit2D"); }
            foreach (var p in contactPairs.Where(p => p.Item1 == c || p.Item2 == c).ToList()) { contactPairs.Remove(p); Contact(p, "OnCollisionExit2D"); }
        }
        internal static Vector2 Rotate(Vector2 v, float a) { float c = (float)Math.Cos(a), s = (float)Math.Sin(a); return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c); }

        static List<Collider2D> Colliders() => Engine.AllSceneObjects().SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.Active).ToList();
        static bool IsDynamic(Rigidbody2D rb) => rb != null && rb.Active && rb.bodyType == RigidbodyType2D.Dynamic;

        internal static void Simulate(float dt)
        {
            var bodies = Engine.AllSceneObjects().SelectMany(g => g.GetComponents<Rigidbody2D>()).Where(b => b.Active).ToList();
            foreach (var rb in bodies)
            {
                if (rb.movePosition.HasValue) { rb.position = rb.movePosition.Value; rb.movePosition = null; }
                if (rb.bodyType != RigidbodyType2D.Dynamic) { if (rb.bodyType == RigidbodyType2D.Kinematic) rb.position += rb.velocity * dt; rb.force = Vector2.zero; continue; }
                // Only linear velocity and position are integrated, so rotation and angular
                // velocity never change, unlike Unity, where dynamic bodies also turn under torque
                // and contacts.
                Vector2 v = rb.velocity + (gravity * rb.gravityScale + rb.force / Math.Max(rb.mass, 1e-4f)) * dt;
                rb.force = Vector2.zero;
                if (rb.drag > 0) v *= 1f / (1f + rb.drag * dt);
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                rb.velocity = v;
                rb.position += v * dt;
            }
            var cols = Colliders();
            for (int iter = 0; iter < 4; iter++)
            {
                bool moved = false;
                foreach (var a in cols)
                {
                    if (a.isTrigger) continue;
                    var ra = a.attachedRigidbody;
                    if (!IsDynamic(ra)) continue;
                    foreach (var b in cols)
                    {
                        if (b == a || b.isTrigger) continue;
                        var rbB = b.attachedRigidbody;
                        if (rbB == ra || Ignored(a, b)) continue;
                        // Penetration, like Overlap, compares axis-aligned bounds, so a rotated
                        // box is pushed out and reported by its enclosing rectangle, unlike Unity,
                        // which uses the box's actual rotated shape.
                        if (!Penetration(a, b, out Vector2 push)) continue;
                        bool split = IsDynamic(rbB);
                        Vector2 pa = split ? push * 0.5f : push;
                        ra.position += pa;
                        Vector2 n = push.normalized;
                        float into = Vector2.Dot(ra.velocity, n);
                        if (into < 0) ra.velocity -= n * into;
                        if (split)
                        {
                            rbB.position -= pa;
                            float intoB = Vector2.Dot(rbB.velocity, -n);
                            if (intoB < 0) rbB.velocity += n * intoB;
                        }
                        moved = true;
                    }
                }
                if (!moved) break;
            }
            // trigger and collision messages (a child's colliders report before its parent's)
            cols = cols.OrderByDescending(c => Depth(c.transform)).ToList();
            var newTriggers = new HashSet<(Collider2D, Collider2D)>();
            var newContacts = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var a = cols[i]; var b = cols[j];
                    var ra = a.attachedRigidbody; var rbB = b.attachedRigidbody;
                    if (ra == null && rbB == null) continue;
                    if ((ra != null && ra == rbB) || Ignored(a, b)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (Overlap(a, b, 0)) newTriggers.Add(key);
                    }
                    else if ((IsDynamic(ra) || IsDynamic(rbB)) && Overlap(a, b, ContactSlop)) newContacts.Add(key);
                }
            var oldTriggers = triggerPairs; var oldContacts = contactPairs;
            triggerPairs = newTriggers; contactPairs = newContacts;
            foreach (var p in oldTriggers.Where(p => !newTriggers.Contains(p)).ToList()) Trigger(p, "OnTriggerExit2D");
            foreach (var p in oldContacts.Where(p => !newContacts.Contains(p)).ToList()) Contact(p, "OnCollisionExit2D");
            foreach (var p in newTriggers.ToList()) Trigger(p, oldTriggers.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var p in newContacts.ToList()) Contact(p, oldContacts.Contains(p) ? "OnCollisionStay2D" : "OnCollisionEnter2D");
        }
        static int Depth(Transform t) { int d = 0; for (; t.parent != null; t = t.parent) d++; return d; }
        static void Deliver(Collider2D self, string msg, object arg)
        {
            if (self.destroyed || self.gameObject == null || self.gameObject.destroyed) return;
            Messages.Send(self.gameObject, msg, new[] { arg });
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject && !rb.gameObject.destroyed) Messages.Send(rb.gameObject, msg, new[] { arg });
        }
        static void Trigger((Collider2D a, Collider2D b) p, string msg) { Deliver(p.a, msg, p.b); Deliver(p.b, msg, p.a); }
        static void Contact((Collider2D a, Collider2D b) p, string msg)
        {
            Deliver(p.a, msg, new Collision2D { collider = p.b });
            Deliver(p.b, msg, new Collision2D { collider = p.a });
        }
        internal static bool Touching(Collider2D a, Collider2D b) => a.Active && b.Active && Overlap(a, b, ContactSlop);
        static bool Overlap(Collider2D a, Collider2D b, float slop)
        {
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x < y.max.x + slop && x.max.x > y.min.x - slop && x.min.y < y.max.y + slop && x.max.y > y.min.y - slop;
        }
        static bool Penetration(Collider2D a, Collider2D b, out Vector2 push)
        {
            push = Vector2.zero;
            Bounds x = a.bounds, y = b.bounds;
            float ox = Math.Min(x.max.x, y.max.x) - Math.Max(x.min.x, y.min.x);
            float oy = Math.Min(x.max.y, y.max.y) - Math.Max(x.min.y, y.min.y);
            if (ox <= 1e-4f || oy <= 1e-4f) return false;
            if (oy <= ox) push = new Vector2(0, x.center.y >= y.center.y ? oy : -oy);
            else push = new Vector2(x.center.x >= y.center.x ? ox : -ox, 0);
            return true;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : default;
        }
        /// <summary>
        /// minDepth and maxDepth are ignored in this stub, unlike Unity, which keeps only colliders
        /// whose Z lies within that range.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth) => Raycast(origin, direction, distance, layerMask);
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) => Linecast(start, end, DefaultRaycastLayers);
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            var d = end - start;
            return Raycast(start, d, d.magnitude, layerMask);
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var dir = direction.normalized; // zero: a test of the origin point alone
            var list = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !queriesHitTriggers) continue;
                if (RayBox(origin, dir, c, out float t, out Vector2 n) && t <= distance)
                    list.Add(new RaycastHit2D { point = origin + dir * t, normal = n, distance = t, collider = c });
            }
            return list.OrderBy(h => h.distance).ToArray();
        }
        static bool RayBox(Vector2 origin, Vector2 dir, Collider2D c, out float t, out Vector2 normal)
        {
            t = 0; normal = Vector2.zero;
            float ang = c.Angle;
            Vector2 o = Rotate(origin - c.Center, -ang), d = Rotate(dir, -ang), h = c.HalfSize;
            if (Math.Abs(o.x) < h.x && Math.Abs(o.y) < h.y && !queriesStartInColliders) return false;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; Vector2 nmin = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float oo = axis == 0 ? o.x : o.y, dd = axis == 0 ? d.x : d.y, hh = axis == 0 ? h.x : h.y;
                if (Math.Abs(dd) < 1e-8f) { if (oo < -hh || oo > hh) return false; continue; }
                float t1 = (-hh - oo) / dd, t2 = (hh - oo) / dd;
                Vector2 n1 = axis == 0 ? new Vector2(-1, 0) : new Vector2(0, -1);
                if (t1 > t2) { (t1, t2) = (t2, t1); n1 = -n1; }
                if (t1 > tmin) { tmin = t1; nmin = n1; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmax < 0) return false; // the box ends before the ray's start
            if (tmin < 0) { if (!queriesStartInColliders) return false; tmin = 0; }
            t = tmin; normal = Rotate(nmin, ang);
            return true;
        }
    }

    // ---- 3D ----
    public class Rigidbody : Component
    {
        [SerializeField] bool m_IsKinematic, m_UseGravity = true;
        [SerializeField] RigidbodyConstraints m_Constraints;
        [SerializeField] Vector3 m_Velocity;
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        /// <summary>
        /// The body is empty in this stub, so forces never change velocity or position, unlike
        /// Unity, which applies the force to the rigidbody.
        /// </summary>
        public void AddForce(Vector3 f, ForceMode m = ForceMode.Force) { }
        /// <summary>
        /// The stub sets the transform at once, unlike Unity, which moves the body during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
    }
    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true, m_IsTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Active => !destroyed && m_Enabled && gameObject.activeInHierarchy;
        internal abstract Vector3 LocalCenter { get; }
        internal abstract Vector3 LocalSize { get; }
        public Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(LocalCenter), Vector3.zero);
                Vector3 h = LocalSize * 0.5f;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(LocalCenter + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
                return b;
            }
        }
        internal bool RayHit(Ray ray, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - LocalCenter;
            Vector3 d = transform.InverseTransformDirection(ray.direction);
            Vector3 s = transform.lossyScale;
            d = new Vector3(d.x / (s.x == 0 ? 1 : s.x), d.y / (s.y == 0 ? 1 : s.y), d.z / (s.z == 0 ? 1 : s.z));
            Vector3 h = LocalSize * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axisMin = -1; float signMin = 0;
            for (int a = 0; a < 3; a++)
            {
                if (Math.Abs(d[a]) < 1e-9f) { if (o[a] < -h[a] || o[a] > h[a]) return false; continue; }
                float t1 = (-h[a] - o[a]) / d[a], t2 = (h[a] - o[a]) / d[a]; float sign = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); sign = 1; }
                if (t1 > tmin) { tmin = t1; axisMin = a; signMin = sign; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin < 0 || axisMin < 0) return false;
            Vector3 local = o + d * tmin + LocalCenter;
            Vector3 world = transform.TransformPoint(local);
            t = Vector3.Distance(ray.origin, world);
            var n = Vector3.zero; n[axisMin] = signMin;
            normal = transform.TransformDirection(n).normalized;
            return true;
        }
    }
    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center, m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        internal override Vector3 LocalCenter => m_Center;
        internal override Vector3 LocalSize => m_Size;
    }
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;
        static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
        internal static void Reset() { triggerPairs.Clear(); }
        static List<Collider> Colliders() => Engine.AllSceneObjects().SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Active).ToList();
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(ray, maxDistance, layerMask, q);
            hit = all.Length > 0 ? all[0] : default;
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            bool hitTriggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            var list = new List<RaycastHit>();
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !hitTriggers)) continue;
                if (c.RayHit(ray, out float t, out Vector3 n) && t <= maxDistance)
                    list.Add(new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = c });
            }
            return list.OrderBy(h => h.distance).ToArray();
        }
        static Bounds Shrunk(Bounds b) { b.extents = b.extents - Vector3.one * 1e-3f; return b; }
        /// <summary>
        /// This stub only tracks trigger overlaps. Unlike Unity, it applies no gravity or velocity
        /// to 3D rigidbodies, resolves no collisions and never sends OnCollision messages.
        /// </summary>
        internal static void Simulate()
        {
            var cols = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var a = cols[i]; var b = cols[j];
                    if (!(a.isTrigger || b.isTrigger) || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (Shrunk(a.bounds).Intersects(Shrunk(b.bounds))) now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            foreach (var p in now.ToList()) Send(p, triggerPairs.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in triggerPairs.Where(p => !now.Contains(p)).ToList()) Send(p, "OnTriggerExit");
            triggerPairs = now;
        }
        static void Send((Collider a, Collider b) p, string msg)
        {
            if (!p.a.destroyed && !p.a.gameObject.destroyed) Messages.Send(p.a.gameObject, msg, new object[] { p.b });
            if (!p.b.destroyed && !p.b.gameObject.destroyed) Messages.Send(p.b.gameObject, msg, new object[] { p.a });
        }
    }
}
