// Stand-in for the Unity engine: Physics (layer matrix, box raycasts), colliders, Rigidbody, CharacterController, hit records.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static readonly bool[,] ignored = new bool[32, 32];

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        internal static void Reset()
        {
            Array.Clear(ignored, 0, ignored.Length);
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            IgnoreLayerCollision(layer1, layer2, true);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
                throw new ArgumentException("layer numbers must be between 0 and 31");
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored[layer1 & 31, layer2 & 31];
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            return Cast(origin, direction, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            return Cast(origin, direction, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            // hitInfo always comes back empty here, whereas Unity fills in the point, normal,
            // distance and collider of the hit.
            hitInfo = new RaycastHit();
            return Cast(ray.origin, ray.direction, distance, layerMask);
        }

        // Whether an enabled collider box of an active object on a layer in the mask lies within distance.
        // A box that holds the origin is not hit (as PhysX).
        static bool Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            float len = direction.magnitude;
            if (len == 0f || distance < 0f)
                return false;
            Vector3 dir = direction / len;
            foreach (Object o in World.FindAll(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                // Every shape is tested as the axis-aligned box around its local box. So spheres,
                // capsules and rotated boxes can be hit where Unity's exact shapes would miss.
                c.WorldBox(out Vector3 min, out Vector3 max);
                if (Slab(origin, dir, min, max, out float t) && t <= distance)
                    return true;
            }
            return false;
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter)
        {
            tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, mina = { min.x, min.y, min.z }, maxa = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (da[i] == 0f)
                {
                    if (oa[i] < mina[i] || oa[i] > maxa[i])
                        return false;
                    continue;
                }
                float t1 = (mina[i] - oa[i]) / da[i];
                float t2 = (maxa[i] - oa[i]) / da[i];
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tEnter)
                    tEnter = near;
                tExit = Math.Min(tExit, far);
            }
            return tEnter >= 0f && tEnter <= tExit;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The collider's box in its own transform's space.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }

        // Axis-aligned world box around the local box's corners.
        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            LocalBox(out Vector3 c, out Vector3 s);
            Vector3 h = s * 0.5f;
            min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(c.x + ((i & 1) == 0 ? -h.x : h.x), c.y + ((i & 2) == 0 ? -h.y : h.y), c.z + ((i & 4) == 0 ? -h.z : h.z));
                Vector3 w = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
        }

        public Bounds bounds
        {
            get
            {
                Bounds b = new Bounds();
                WorldBox(out b.min, out b.max);
                return b;
            }
        }

        internal Vector3 ClosestPoint(Vector3 p)
        {
            WorldBox(out Vector3 min, out Vector3 max);
            return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = Vector3.one * (radius * 2f);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        // 0 = x, 1 = y, 2 = z.
        public int direction = 1;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            float d = radius * 2f, l = Math.Max(height, d);
            s = new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d);
        }
    }

    public class Rigidbody : Component
    {
        Vector3 v;
        bool sleeping;
        public Vector3 angularVelocity;
        public float mass = 1f;
        bool kinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public float sleepVelocity = 0.14f;

        // Setting it (or a force) wakes the body.
        public Vector3 velocity
        {
            get { return v; }
            set
            {
                v = value;
                sleeping = false;
            }
        }

        // A body made kinematic drops its velocity (a pooled shot fired again starts from rest).
        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                if (value)
                {
                    v = Vector3.zero;
                    angularVelocity = Vector3.zero;
                }
                kinematic = value;
            }
        }

        // A sleeping body stays where it is until something wakes it.
        public void Sleep()
        {
            v = Vector3.zero;
            angularVelocity = Vector3.zero;
            sleeping = true;
        }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
                return;
            // Impulse and Acceleration take the Force path here too, scaled by mass and
            // fixedDeltaTime. Unity instead adds force / mass for Impulse and force times the
            // step, without mass, for Acceleration.
            if (mode == ForceMode.VelocityChange)
                velocity += force;
            else
                velocity += force / mass * Time.fixedDeltaTime;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode)
        {
            AddForce(transform.TransformDirection(force), mode);
        }

        // One physics step: gravity, frozen axes, then the move.
        internal void Step(float dt)
        {
            if (isKinematic || sleeping || destroyed)
                return;
            if (useGravity)
                v += Physics.gravity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
                v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
                v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
                v.z = 0f;
            if (v != Vector3.zero)
                transform.position += v * dt;
        }
    }

    // Moves by the motion given; the host says whether it stands on ground (Host.Ground).
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>
        /// Never read in this stub, while Unity's controller uses it to refuse slopes steeper than
        /// the limit.
        /// </summary>
        public float slopeLimit = 45f;

        internal bool hostGrounded;
        internal CollisionFlags flags;
        Vector3 lastVelocity;
        float fallSpeed;

        public bool isGrounded { get { return (flags & CollisionFlags.Below) != 0; } }
        public CollisionFlags collisionFlags { get { return flags; } }
        public Vector3 velocity { get { return lastVelocity; } }

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            float d = radius * 2f;
            s = new Vector3(d, Math.Max(height, d), d);
        }

        // While grounded a downward motion is dropped and Below reported.
        public CollisionFlags Move(Vector3 motion)
        {
            // A disabled or inactive controller returns None here without a word, whereas Unity
            // logs an error for Move on an inactive controller.
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy)
                return CollisionFlags.None;
            CollisionFlags f = CollisionFlags.None;
            if (hostGrounded && motion.y <= 0f)
            {
                motion.y = 0f;
                f = CollisionFlags.Below;
            }
            // No collider stops or deflects the motion here, while Unity's controller slides along
            // what it hits.
            transform.position += motion;
            flags = f;
            float dt = Time.deltaTime;
            lastVelocity = dt > 0f ? motion / dt : Vector3.zero;
            // Unity delivers a move's controller hits within Move: the host may play them here.
            if (Host.Moved != null)
                Host.Moved(this);
            return flags;
        }

        // Speed in units per second; gravity builds up while not grounded.
        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            fallSpeed = hostGrounded ? 0f : fallSpeed + Physics.gravity.y * dt;
            Move(new Vector3(speed.x, fallSpeed, speed.z) * dt);
            return isGrounded;
        }
    }

    public class ControllerColliderHit
    {
        internal Collider hitCollider;
        internal GameObject hitObject;
        internal Vector3 hitPoint, hitDirection;

        public Collider collider { get { return hitCollider; } }
        public GameObject gameObject { get { return hitObject; } }
        public Transform transform { get { return hitObject.transform; } }
        public Vector3 point { get { return hitPoint; } }
        public Vector3 moveDirection { get { return hitDirection; } }
    }

    public class Collision
    {
        /// <summary>
        /// Only the other object is kept, whereas Unity's Collision also carries contacts, relative
        /// velocity, collider and rigidbody.
        /// </summary>
        internal GameObject other;

        public GameObject gameObject { get { return other; } }
        public Transform transform { get { return other.transform; } }
    }
}
