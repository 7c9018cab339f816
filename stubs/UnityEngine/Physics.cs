// Stand-in for the Unity engine: plain physics (colliders, triggers, raycasts, rigidbodies, mouse on colliders). Written from the game scripts' calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's basic physics. Colliders work out their bounds, closest points and ray hits
    /// from their box or round shape. Physics runs raycasts over the live colliders. Each fixed
    /// step moves the rigidbodies, then sends trigger, collision and mouse messages.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public struct LayerMask
    {
        /// <summary>Layer names by index: 0 Default, 1 TransparentFX, 2 Ignore Raycast, 4 Water, 5 UI, 6 Character.</summary>
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Character" };
        int m_mask;
        public int value { get => m_mask; set => m_mask = value; }
        public static implicit operator LayerMask(int mask) => new LayerMask { m_mask = mask };
        /// <summary>
        /// Names resolve only from the fixed table above, so any other name gives -1 here, while
        /// Unity reads the layer names set in the project.
        /// </summary>
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider?.gameObject;
        public Vector3 moveDirection { get; internal set; }
    }

    #region Colliders
    public abstract class Collider : Component
    {
        internal bool m_enabled = true;
        public bool enabled { get => m_enabled; set => m_enabled = value; }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Live => !m_destroyed && m_enabled && m_go != null && m_go.activeInHierarchy;

        /// <summary>World-space axis-aligned bounds.</summary>
        public abstract Bounds bounds { get; }
        /// <summary>The point of the collider nearest to a world point (the point itself when inside).</summary>
        public abstract Vector3 ClosestPoint(Vector3 position);
        internal abstract bool Intersect(Ray ray, out float distance, out Vector3 normal);
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            ray = new Ray(ray.origin, ray.direction.normalized);
            if (!Live || !Intersect(ray, out float d, out Vector3 n) || d > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = this };
            return true;
        }
        /// <summary>Core segment and radius for round shapes (spheres, capsules); false for boxes.</summary>
        internal virtual bool Core(out Vector3 a, out Vector3 b, out float radius) { a = b = Vector3.zero; radius = 0; return false; }

        internal static float MaxAbs(Vector3 v) => Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z)));
    }

    /// <summary>Box in local space (center, size); also the shape used for mesh colliders (the mesh bounds).</summary>
    public abstract class BoxShape : Collider
    {
        internal abstract Bounds LocalBox { get; }
        public override Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                var b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
        public override Vector3 ClosestPoint(Vector3 position)
            => transform.TransformPoint(LocalBox.ClosestPoint(transform.InverseTransformPoint(position)));
        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformVector(ray.direction);
            Bounds box = LocalBox;
            float tMin = 0f, tMax = float.MaxValue;
            int axis = -1; float sign = 0;
            distance = 0; normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float min = box.min[i], max = box.max[i];
                if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < min || o[i] > max) return false; continue; }
                float t1 = (min - o[i]) / d[i], t2 = (max - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1f; }
                if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            distance = tMin;
            Vector3 local = Vector3.zero;
            if (axis >= 0) local[axis] = sign;
            normal = axis >= 0 ? transform.TransformDirection(local).normalized : -ray.direction;
            return true;
        }
    }

    public class BoxCollider : BoxShape
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }

    public class MeshCollider : BoxShape
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Only the mesh's local bounds box is tested, so rays and overlaps also hit the box's
        /// empty corners; Unity's MeshCollider tests the mesh itself, or its convex hull when
        /// convex.
        /// </summary>
        internal override Bounds LocalBox => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }

    /// <summary>Spheres and capsules: a segment swept by a radius.</summary>
    public abstract class RoundShape : Collider
    {
        internal abstract void Segment(out Vector3 a, out Vector3 b, out float radius);
        internal override bool Core(out Vector3 a, out Vector3 b, out float radius) { Segment(out a, out b, out radius); return true; }
        public override Bounds bounds
        {
            get
            {
                Segment(out Vector3 a, out Vector3 b, out float r);
                var box = new Bounds(a, Vector3.one * 2f * r);
                box.Encapsulate(new Bounds(b, Vector3.one * 2f * r));
                return box;
            }
        }
        internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }
        public override Vector3 ClosestPoint(Vector3 position)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            Vector3 c = OnSegment(a, b, position), d = position - c;
            return d.magnitude <= r ? position : c + d.normalized * r;
        }
        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            distance = float.MaxValue;
            foreach (Vector3 c in new[] { a, b })
                if (SphereHit(ray, c, r, out float t) && t < distance) distance = t;
            Vector3 axis = b - a;
            float len = axis.magnitude;
            if (len > 1e-6f)
            {
                axis /= len;
                Vector3 d = ray.direction - Vector3.Dot(ray.direction, axis) * axis, oa = ray.origin - a;
                Vector3 o = oa - Vector3.Dot(oa, axis) * axis;
                float qa = Vector3.Dot(d, d), qb = 2f * Vector3.Dot(o, d), qc = Vector3.Dot(o, o) - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    float t = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
                    if (t < 0f && qc <= 0f) t = 0f;
                    float along = Vector3.Dot(ray.GetPoint(t) - a, axis);
                    if (t >= 0f && along >= 0f && along <= len && t < distance) distance = t;
                }
            }
            normal = Vector3.zero;
            if (distance == float.MaxValue) return false;
            Vector3 p = ray.GetPoint(distance);
            normal = (p - OnSegment(a, b, p)).normalized;
            return true;
        }
        static bool SphereHit(Ray ray, Vector3 c, float r, out float t)
        {
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r;
            t = 0f;
            if (q <= 0f) return true;
            float disc = b * b - q;
            if (disc < 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            return t >= 0f;
        }
    }

    public class SphereCollider : RoundShape
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        internal override void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = transform.TransformPoint(center);
            r = radius * MaxAbs(transform.lossyScale);
        }
    }

    public class CapsuleCollider : RoundShape
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;
        internal override void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            r = radius * Mathf.Max(Mathf.Abs(s[(direction + 1) % 3]), Mathf.Abs(s[(direction + 2) % 3]));
            Vector3 axis = Vector3.zero;
            axis[direction] = 1f;
            Vector3 c = transform.TransformPoint(center), worldAxis = transform.TransformDirection(axis);
            float half = Mathf.Max(0f, height * Mathf.Abs(s[direction]) * 0.5f - r);
            a = c - worldAxis * half;
            b = c + worldAxis * half;
        }
    }

    #endregion

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>
        /// The transform moves at once here; Unity's MovePosition moves the body during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            // Every mode changes velocity at once here, so velocity read right after the call
            // already includes it; Unity applies added forces during the next physics step.
            velocity += mode switch
            {
                ForceMode.Force => force * dt / mass,
                ForceMode.Acceleration => force * dt,
                ForceMode.Impulse => force / mass,
                _ => force,
            };
        }

        /// <summary>Velocity and gravity for one fixed step; lands on non-trigger colliders below.</summary>
        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            if (drag > 0f) velocity *= Mathf.Clamp01(1f - drag * dt);
            Vector3 delta = velocity * dt;
            // Only the position flags are read; the rotation flags have no effect here because
            // nothing in this stub rotates a body.
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) delta.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) delta.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) delta.z = 0;
            if (delta.y < 0f)
            {
                Collider[] own = GetComponentsInChildren<Collider>().Where(c => c.Live && !c.isTrigger).ToArray();
                Vector3 p = transform.position;
                float feet = own.Length > 0 ? own.Min(c => c.bounds.min.y) : p.y;
                var ray = new Ray(new Vector3(p.x, feet + 0.05f, p.z), Vector3.down);
                if (Physics.Cast(ray, 0.05f - delta.y, ~0, QueryTriggerInteraction.Ignore, own, out RaycastHit hit))
                {
                    delta.y = hit.point.y - feet;
                    velocity = new Vector3(velocity.x, 0f, velocity.z);
                }
            }
            if (delta != Vector3.zero) transform.position += delta;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        internal static IEnumerable<Collider> Live() => Engine.AllActiveComponents<Collider>().Where(c => c.m_enabled);

        #region Raycasts
        internal static bool Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q, ICollection<Collider> ignore, out RaycastHit hit)
        {
            hit = default;
            // A public raycast (no ignore list) misses the colliders its origin is inside, as Unity's does.
            RaycastHit[] hits = All(ray, maxDistance, layerMask, q).Where(h => ignore == null ? h.distance > 0f : !ignore.Contains(h.collider)).ToArray();
            if (hits.Length == 0) return false;
            hit = hits[0];
            return true;
        }

        static IEnumerable<RaycastHit> All(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            ray = new Ray(ray.origin, ray.direction.normalized);
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !triggers) continue;
                if (c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
            }
            return hits.OrderBy(h => h.distance);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);
        #endregion

        #region Overlaps, triggers and collisions
        internal static bool Overlap(Collider a, Collider b)
        {
            Bounds ba = a.bounds, bb = b.bounds;
            ba.Expand(0.001f);
            if (!ba.Intersects(bb)) return false;
            if (!b.Core(out Vector3 p, out Vector3 q, out float r))
            {
                if (!a.Core(out p, out q, out r)) return true;     // box against box: their bounds overlap
                (a, b) = (b, a);
            }
            for (int i = 0; i <= 8; i++)
            {
                Vector3 s = Vector3.Lerp(p, q, i / 8f);
                if ((a.ClosestPoint(s) - s).sqrMagnitude <= r * r + 1e-6f) return true;
                if (p == q) break;
            }
            return false;
        }

        static readonly Dictionary<(Collider, Collider), bool> s_contacts = new Dictionary<(Collider, Collider), bool>();
        internal static void ResetState() { s_contacts.Clear(); s_mouseOver = null; s_mouseDown = null; }

        /// <summary>One fixed step: rigidbodies move, then trigger and collision messages on both objects.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Engine.AllActiveComponents<Rigidbody>()) rb.Integrate(dt);
            // Sweep along x over the world bounds; only pairs with a trigger or a rigidbody count.
            var all = Live().Select(c => (c, box: c.bounds, rb: c.attachedRigidbody)).OrderBy(e => e.box.min.x).ToList();
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count && all[j].box.min.x <= all[i].box.max.x + 0.001f; j++)
                {
                    var (a, b) = (all[i].c, all[j].c);
                    // A pair counts here when either side is a trigger or has any rigidbody,
                    // kinematic or not. Unity needs a Rigidbody on at least one side, so it sends
                    // nothing for two static colliders even when one is a trigger. It also sends
                    // no collision messages between a kinematic body and a static collider.
                    bool moving = a.isTrigger || b.isTrigger || all[i].rb != null || all[j].rb != null;
                    if (!moving || a.gameObject == b.gameObject || all[i].rb != null && all[i].rb == all[j].rb) continue;
                    // Overlapping solid colliders only get messages; nothing here pushes them
                    // apart, unlike Unity, which separates non-kinematic bodies on contact.
                    if (!Overlap(a, b)) continue;
                    now[a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a)] = a.isTrigger || b.isTrigger;
                }
            foreach (var pair in now)
                Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, s_contacts.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in s_contacts)
                if (!now.ContainsKey(pair.Key) && Object.Alive(pair.Key.Item1) && Object.Alive(pair.Key.Item2))
                    Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
            s_contacts.Clear();
            foreach (var pair in now) s_contacts[pair.Key] = pair.Value;
        }

        static void Notify(Collider a, Collider b, bool trigger, string phase)
        {
            void To(Collider self, Collider other)
            {
                object arg = trigger ? other : new Collision { collider = other, relativeVelocity = (other.attachedRigidbody?.velocity ?? Vector3.zero) - (self.attachedRigidbody?.velocity ?? Vector3.zero) };
                string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
                Engine.Send(self.gameObject, message, arg, true);
                Rigidbody rb = self.attachedRigidbody;
                if (rb != null && rb.gameObject != self.gameObject) Engine.Send(rb.gameObject, message, arg, true);
            }
            To(a, b);
            To(b, a);
        }
        #endregion

        #region Mouse on colliders
        static Collider s_mouseOver, s_mouseDown;

        /// <summary>OnMouseEnter/Over/Exit/Down/Drag/Up/UpAsButton from the device's mouse and Camera.main.</summary>
        internal static void MouseEvents()
        {
            Camera cam = Camera.main;
            Collider over = null;
            if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, cam.farClipPlane)) over = hit.collider;
            if (!Object.Alive(s_mouseOver) || !s_mouseOver.Live) s_mouseOver = null;
            if (over != s_mouseOver)
            {
                if (s_mouseOver != null) Engine.Send(s_mouseOver.gameObject, "OnMouseExit");
                s_mouseOver = over;
                if (over != null) Engine.Send(over.gameObject, "OnMouseEnter");
            }
            if (over != null) Engine.Send(over.gameObject, "OnMouseOver");
            if (Input.GetMouseButtonDown(0) && over != null)
            {
                s_mouseDown = over;
                Engine.Send(over.gameObject, "OnMouseDown");
            }
            if (s_mouseDown != null && !Object.Alive(s_mouseDown)) s_mouseDown = null;
            if (s_mouseDown != null)
            {
                if (Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0)) Engine.Send(s_mouseDown.gameObject, "OnMouseDrag");
                else
                {
                    Engine.Send(s_mouseDown.gameObject, "OnMouseUp");
                    if (over == s_mouseDown) Engine.Send(s_mouseDown.gameObject, "OnMouseUpAsButton");
                    s_mouseDown = null;
                }
            }
        }
        #endregion
    }
}
