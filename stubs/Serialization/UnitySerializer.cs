// Small working replacement of UnitySerializer: the byte work is handed on to System.Text.Json.
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace Serialization
{
    public static class UnitySerializer
    {
        // Public fields and settable properties; read-only properties such as Vector3.normalized
        // are left out, so that engine values hold just their fields.
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    typeInfo =>
                    {
                        if (typeInfo.Kind != JsonTypeInfoKind.Object)
                        {
                            return;
                        }
                        for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
                        {
                            if (typeInfo.Properties[i].Set == null)
                            {
                                typeInfo.Properties.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        };

        public static byte[] Serialize(object item)
        {
            return JsonSerializer.SerializeToUtf8Bytes(item, item == null ? typeof(object) : item.GetType(), options);
        }

        public static T Deserialize<T>(byte[] data)
        {
            return JsonSerializer.Deserialize<T>(data, options);
        }
    }
}
