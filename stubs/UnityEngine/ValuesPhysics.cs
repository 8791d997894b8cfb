// Stand-in for the Unity engine: physics values (LayerMask, Bounds, RaycastHit, Ray, flags and modes), message options, inspector attributes.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;

        /// <summary>
        /// The int is stored but can't be read back, while Unity's LayerMask also exposes it as
        /// value and converts back to int.
        /// </summary>
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
    }

    public enum CollisionFlags
    {
        None = 0,
        Below = 4,
        CollidedBelow = 4
    }

    public enum ForceMode
    {
        Force = 0,
        VelocityChange = 2
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezePosition = 14,
        FreezeRotation = 112
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public struct Ray
    {
        Vector3 o, d;

        public Ray(Vector3 origin, Vector3 direction)
        {
            o = origin;
            d = direction.normalized;
        }

        public Vector3 origin { get { return o; } set { o = value; } }
        public Vector3 direction { get { return d; } set { d = value.normalized; } }
    }

    // A collider's axis-aligned world box.
    public struct Bounds
    {
        public Vector3 min, max;

        public bool Intersects(Bounds other)
        {
            return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y && min.z <= other.max.z && max.z >= other.min.z;
        }
    }

    // Physics.Raycast leaves it blank: nothing reads the hit.
    public struct RaycastHit
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
