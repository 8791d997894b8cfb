// Small working replacement of UnitySerializer's SerializeThis attribute: a marker, nothing reads it.
using System;

namespace Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SerializeThisAttribute : Attribute
    {
    }
}
