// Stand-in for the Unity engine's physics (UnityEngine): colliders as world-space boxes, raycasts, trigger messages, character controller, rigidbody.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static void SetLayerName(int layer, string name) => names[layer] = name;

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0)
                {
                    mask |= 1 << l;
                }
            }
            return mask;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Collider collider => m_Collider;

        public Transform transform => m_Collider != null ? m_Collider.transform : null;

        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;

        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        internal override bool EnabledSelf => m_Enabled;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);

        internal abstract Vector3 LocalCenter { get; }

        internal abstract Vector3 LocalSize { get; }

        public Bounds bounds
        {
            get
            {
                Vector3 c = LocalCenter, h = LocalSize * 0.5f;
                Vector3 min = Vector3.one * float.PositiveInfinity, max = Vector3.one * float.NegativeInfinity;
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                    Vector3 w = transform.TransformPoint(c + corner);
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal bool Live => !destroyed && m_Enabled && owner != null && !owner.isAsset && owner.activeInHierarchy;

        public Vector3 ClosestPoint(Vector3 position)
        {
            Bounds b = bounds;
            return Vector3.Max(b.min, Vector3.Min(b.max, position));
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        internal override Vector3 LocalCenter => m_Center;

        internal override Vector3 LocalSize => m_Size;
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        internal override Vector3 LocalCenter => m_Center;

        internal override Vector3 LocalSize => Vector3.one * (2f * m_Radius);
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] float m_Height = 2f;
        [SerializeField] int m_Direction = 1;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        public float height
        {
            get => m_Height;
            set => m_Height = value;
        }

        public int direction
        {
            get => m_Direction;
            set => m_Direction = value;
        }

        internal override Vector3 LocalCenter => m_Center;

        internal override Vector3 LocalSize
        {
            get
            {
                float d = 2f * m_Radius, h = Math.Max(m_Height, d);
                return new Vector3(m_Direction == 0 ? h : d, m_Direction == 1 ? h : d, m_Direction == 2 ? h : d);
            }
        }
    }

    public class MeshCollider : BoxCollider
    {
        public bool convex { get; set; }
    }

    public class CharacterController : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] float m_Height = 2f;
        public float slopeLimit = 45f;
        public float stepOffset = 0.3f;
        public float skinWidth = 0.08f;
        public float minMoveDistance = 0.001f;
        public bool detectCollisions = true;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        public float height
        {
            get => m_Height;
            set => m_Height = value;
        }

        public bool isGrounded { get; private set; }

        public Vector3 velocity { get; private set; }

        public CollisionFlags collisionFlags { get; private set; }

        internal override Vector3 LocalCenter => m_Center;

        internal override Vector3 LocalSize => new Vector3(2f * m_Radius, Math.Max(m_Height, 2f * m_Radius), 2f * m_Radius);

        // Moves axis by axis; a move that would overlap a solid collider is cancelled on that axis and reported.
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            var flags = CollisionFlags.None;
            var hits = new List<ControllerColliderHit>();
            for (int axis = 0; axis < 3; axis++)
            {
                float amount = Physics.Axis(motion, axis);
                if (amount == 0f)
                {
                    continue;
                }
                Vector3 step = Physics.OnAxis(axis, amount);
                transform.position += step;
                Collider blocker = Physics.Solids().FirstOrDefault(c => c != this && c.owner != owner && c.bounds.Intersects(bounds));
                if (blocker != null)
                {
                    transform.position -= step;
                    flags |= axis != 1 ? CollisionFlags.Sides : amount < 0f ? CollisionFlags.Below : CollisionFlags.Above;
                    Vector3 n = Physics.OnAxis(axis, -Math.Sign(amount));
                    hits.Add(new ControllerColliderHit
                    {
                        controller = this,
                        collider = blocker,
                        point = blocker.ClosestPoint(transform.position),
                        normal = n,
                        moveDirection = motion.normalized,
                        moveLength = motion.magnitude,
                    });
                }
            }
            collisionFlags = flags;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            foreach (ControllerColliderHit hit in hits)
            {
                foreach (Component c in owner.components.ToArray())
                {
                    Engine.CallMessage(c, Engine.Messages.Of(c.GetType()).OnControllerColliderHit, hit);
                }
            }
            return flags;
        }

        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime + Physics.gravity * Time.deltaTime);
            return isGrounded;
        }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }

        public Collider collider { get; internal set; }

        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;

        public GameObject gameObject => collider != null ? collider.gameObject : null;

        public Transform transform => collider != null ? collider.transform : null;

        public Vector3 point { get; internal set; }

        public Vector3 normal { get; internal set; }

        public Vector3 moveDirection { get; internal set; }

        public float moveLength { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }

        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;

        public GameObject gameObject => collider != null ? collider.gameObject : null;

        public Transform transform => collider != null ? collider.transform : null;

        public Vector3 relativeVelocity { get; internal set; }

        public int contactCount => 0;
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public float drag;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints constraints;

        public Vector3 velocity { get; set; }

        public Vector3 linearVelocity
        {
            get => velocity;
            set => velocity = value;
        }

        public Vector3 angularVelocity { get; set; }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void MovePosition(Vector3 position) => transform.position = position;

        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            float dt = Time.fixedDeltaTime;
            float m = mass > 0f ? mass : 1f;
            velocity += mode switch
            {
                ForceMode.Impulse => force / m,
                ForceMode.VelocityChange => force,
                ForceMode.Acceleration => force * dt,
                _ => force * (dt / m),
            };
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);

        public bool IsSleeping() => velocity.sqrMagnitude < 1e-6f;

        public void WakeUp()
        {
        }

        public void Sleep() => velocity = Vector3.zero;

        // No gravity (nothing holds bodies up here): a body only drifts by the velocity it was given, slowed by drag.
        internal void Integrate(float dt)
        {
            if (isKinematic || velocity.sqrMagnitude == 0f)
            {
                return;
            }
            transform.position += velocity * dt;
            velocity *= Math.Max(0f, 1f - drag * dt);
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool autoSyncTransforms { get; set; }

        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<Collider> Colliders() => Engine.LiveObjects(false).SelectMany(g => g.components).OfType<Collider>().Where(c => c.Live);

        internal static IEnumerable<Collider> Solids() => Colliders().Where(c => !c.isTrigger);

        internal static void ResetState() => contacts.Clear();

        public static void SyncTransforms()
        {
        }

        // One step: moves bodies by their velocity, then sends OnTriggerEnter/Stay/Exit for every trigger pair.
        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.LiveObjects(false).ToList())
            {
                foreach (Rigidbody rb in go.components.OfType<Rigidbody>().ToList())
                {
                    if (!rb.destroyed)
                    {
                        rb.Integrate(dt);
                    }
                }
            }
            List<Collider> all = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in all.Where(c => c.isTrigger))
            {
                Bounds ab = a.bounds;
                foreach (Collider b in all)
                {
                    if (b == a || b.owner == a.owner || (b.isTrigger && b.instanceId < a.instanceId))
                    {
                        continue;
                    }
                    if (ab.Intersects(b.bounds))
                    {
                        now.Add(a.instanceId < b.instanceId ? (a, b) : (b, a));
                    }
                }
            }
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

        static void Send((Collider a, Collider b) pair, Func<Engine.Messages, System.Reflection.MethodInfo> pick)
        {
            Deliver(pair.a, pair.b, pick);
            Deliver(pair.b, pair.a, pick);
        }

        static void Deliver(Collider to, Collider other, Func<Engine.Messages, System.Reflection.MethodInfo> pick)
        {
            GameObject go = to.owner;
            if (go == null || go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    Engine.CallMessage(c, pick(Engine.Messages.Of(c.GetType())), other);
                }
            }
        }

        // Raycasts

        internal static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        internal static Vector3 OnAxis(int i, float value) => new Vector3(i == 0 ? value : 0f, i == 1 ? value : 0f, i == 2 ? value : 0f);

        internal static bool CastOne(Collider c, Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 dir = direction.normalized;
            Bounds b = c.bounds;
            Vector3 min = b.min, max = b.max;
            float tmin = 0f, tmax = maxDistance;
            int axisHit = -1;
            for (int i = 0; i < 3; i++)
            {
                float d = Axis(dir, i), o = Axis(origin, i), lo = Axis(min, i), hi = Axis(max, i);
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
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
            if (axisHit < 0)
            {
                return false;
            }
            Vector3 normal = OnAxis(axisHit, -Math.Sign(Axis(dir, axisHit)));
            hit = new RaycastHit { m_Collider = c, distance = tmin, point = origin + dir * tmin, normal = normal };
            return true;
        }

        static IEnumerable<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !triggers))
                {
                    continue;
                }
                if (CastOne(c, origin, direction, maxDistance, out RaycastHit h))
                {
                    hits.Add(h);
                }
            }
            return hits.OrderBy(h => h.distance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).Any();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var list = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToList();
            hitInfo = list.FirstOrDefault();
            return list.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger)
                && (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
    }
}
