// Stand-in for the Unity engine's physics (UnityEngine): colliders as world-space boxes, raycasts, trigger messages, rigidbodies drifting by their velocity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        // Host-facing: names a user layer.
        public static void SetLayerName(int layer, string name) => names[layer] = name;
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;

        internal override bool EnabledSelf => m_Enabled;
        internal abstract Vector3 LocalCenter { get; }
        internal abstract Vector3 LocalSize { get; }
        internal bool Live => !destroyed && m_Enabled && !owner.isAsset && owner.activeInHierarchy;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        // The axis-aligned world box around the collider's transformed local box.
        public Bounds bounds
        {
            // The box is computed even for a disabled collider or an inactive object, where the
            // engine returns an empty bounding box.
            get
            {
                Vector3 h = LocalSize * 0.5f, min = Vector3.one * float.PositiveInfinity, max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 w = transform.TransformPoint(LocalCenter + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;

        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;

        internal override Vector3 LocalCenter => center;
        /// <summary>
        /// A capsule is treated as the box around it, so raycasts and trigger overlaps can hit the
        /// corner space that the engine's rounded capsule leaves empty. For example, radius 0.5,
        /// height 2 and direction 1 give a 1×2×1 box.
        /// </summary>
        internal override Vector3 LocalSize => Capsule(radius, height, direction);

        internal static Vector3 Capsule(float radius, float height, int direction)
        {
            float d = 2f * radius, h = Math.Max(height, d);
            return new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;

        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => CapsuleCollider.Capsule(radius, height, 1);
        public bool isGrounded { get; private set; }

        // Moves axis by axis; a step that would overlap a solid collider is undone and reported through OnControllerColliderHit.
        public void Move(Vector3 motion)
        {
            // There is no capsule sweep, slope limit, step offset or skin width as in the engine,
            // and no CollisionFlags result. A blocked axis step is undone whole, so the controller
            // stops where it was instead of sliding up to contact.
            var hits = new List<ControllerColliderHit>();
            isGrounded = false;
            for (int axis = 0; axis < 3; axis++)
            {
                Vector3 step = Vector3.Scale(motion, new Vector3(axis == 0 ? 1 : 0, axis == 1 ? 1 : 0, axis == 2 ? 1 : 0));
                if (step == Vector3.zero)
                {
                    continue;
                }
                transform.position += step;
                Bounds mine = bounds;
                Collider blocker = Physics.Colliders().FirstOrDefault(c => !c.isTrigger && (object)c.owner != owner && c.bounds.Intersects(mine));
                if (blocker != null)
                {
                    transform.position -= step;
                    isGrounded |= axis == 1 && motion.y < 0f;
                    hits.Add(new ControllerColliderHit { controller = this, collider = blocker, point = blocker.bounds.ClosestPoint(transform.position), normal = -step.normalized, moveDirection = motion.normalized, moveLength = motion.magnitude });
                }
            }
            foreach (ControllerColliderHit hit in hits)
            {
                foreach (Component c in owner.components.Where(c => c is MonoBehaviour).ToList())
                {
                    Engine.CallMessage(c, Engine.FindMethod(c.GetType(), "OnControllerColliderHit", 1), hit);
                }
            }
        }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public float moveLength { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f, drag;
        public bool isKinematic;

        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                float m = mass > 0f ? mass : 1f, dt = Time.fixedDeltaTime;
                // The change lands in velocity at once, so reading velocity right after AddForce
                // already shows it. The engine applies added forces during its next physics step.
                velocity += mode == ForceMode.Impulse ? force / m : mode == ForceMode.VelocityChange ? force : mode == ForceMode.Acceleration ? force * dt : force * (dt / m);
            }
        }

        // No gravity here (nothing would hold bodies up): a body only drifts by its velocity, slowed by drag.
        internal void Integrate(float dt)
        {
            if (!isKinematic && velocity != Vector3.zero)
            {
                // The body passes through other colliders. This stub has no collision response and
                // sends no OnCollision messages, unlike the engine.
                transform.position += velocity * dt;
                velocity *= Math.Max(0f, 1f - drag * dt);
            }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer;
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static bool queriesHitTriggers { get; set; } = true;

        internal static List<Collider> Colliders() => Engine.LiveObjects(false).SelectMany(g => g.components).OfType<Collider>().Where(c => c.Live).ToList();
        internal static void ResetState() => contacts.Clear();

        // Moves bodies, then sends OnTriggerEnter/Stay/Exit for each pair of a trigger and another collider whose boxes overlap.
        internal static void Step(float dt)
        {
            Engine.LiveObjects(false).SelectMany(g => g.components).OfType<Rigidbody>().ToList().ForEach(rb => rb.Integrate(dt));
            var all = Colliders().Select(c => (c, box: c.bounds)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var (a, ab) in all.Where(x => x.c.isTrigger))
            {
                // No Rigidbody is needed on either side here. The engine sends trigger messages
                // only when one collider of the pair has a Rigidbody or is a CharacterController.
                foreach (var (b, _) in all.Where(x => (object)x.c.owner != a.owner && !(x.c.isTrigger && x.c.instanceId < a.instanceId) && ab.Intersects(x.box)))
                {
                    now.Add(a.instanceId < b.instanceId ? (a, b) : (b, a));
                }
            }
            // A collider that is disabled, deactivated or destroyed drops out of the overlap set,
            // so its partner still gets OnTriggerExit here. The engine sends no exit message in
            // those cases.
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
            {
                Send(pair, m => m.OnTriggerExit);
            }
            foreach (var pair in now)
            {
                Send(pair, contacts.Contains(pair) ? m => m.OnTriggerStay : m => m.OnTriggerEnter);
            }
            contacts = now;
        }

        static void Send((Collider a, Collider b) pair, Func<Engine.Messages, MethodInfo> pick)
        {
            foreach (var (to, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
            {
                if (to.owner && to.owner.activeInHierarchy)
                {
                    foreach (Component c in to.owner.components.Where(c => c is MonoBehaviour && !c.destroyed).ToList())
                    {
                        Engine.CallMessage(c, pick(Engine.Messages.Of(c.GetType())), other);
                    }
                }
            }
        }

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // Ray against the collider's box (slab test); a ray starting inside it does not hit it, as in the engine.
        static bool CastOne(Collider c, Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Bounds b = c.bounds;
            float tmin = 0f, tmax = maxDistance;
            int axisHit = -1;
            for (int i = 0; i < 3; i++)
            {
                float d = Axis(dir, i), o = Axis(origin, i), lo = Axis(b.min, i), hi = Axis(b.max, i);
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = Math.Min((lo - o) / d, (hi - o) / d), t2 = Math.Max((lo - o) / d, (hi - o) / d);
                if (t1 > tmin)
                {
                    tmin = t1;
                    axisHit = i;
                }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax)
                {
                    return false;
                }
            }
            if (axisHit >= 0)
            {
                float s = -Math.Sign(Axis(dir, axisHit));
                hit = new RaycastHit { collider = c, distance = tmin, point = origin + dir * tmin, normal = new Vector3(axisHit == 0 ? s : 0f, axisHit == 1 ? s : 0f, axisHit == 2 ? s : 0f) };
            }
            return axisHit >= 0;
        }

        // The nearest hit among active, enabled colliders on the mask's layers (triggers too unless told otherwise).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            hitInfo = default;
            bool any = false;
            foreach (Collider c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger)))
            {
                if (CastOne(c, origin, direction.normalized, maxDistance, out RaycastHit h) && (!any || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    any = true;
                }
            }
            return any;
        }
    }
}
