// Stand-in for the Unity engine: physics values (LayerMask, RaycastHit, Ray, flags and modes), message options, inspector attributes.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;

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

    // Physics.Raycast leaves it blank: nothing reads the hit.
    public struct RaycastHit
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
