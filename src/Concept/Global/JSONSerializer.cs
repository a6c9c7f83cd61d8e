/*
 * Singleton bean that wraps the FullSerializer library to turn objects into JSON text and back.
 * Each call builds a fresh fsSerializer, so no serializer state is shared between calls.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global
{
    [Singleton]
    public class JSONSerializer : MonoBehaviour, IJSONSerializer, IBean
    {
        public string Serialize(object obj)
        {
            FullSerializer.fsSerializer serializer = new FullSerializer.fsSerializer();
            FullSerializer.fsData data;
            serializer.TrySerialize(obj, out data);

            // ToString renders the filled fsData tree as JSON text.
            return data.ToString();
        }

        public object Deserialize(string str)
        {
            // Untyped form: deserializes with object as the target type.
            return Deserialize<object>(str);
        }

        public T Deserialize<T>(string str)
        {
            FullSerializer.fsData data = FullSerializer.fsJsonParser.Parse(str);
            FullSerializer.fsSerializer serializer = new FullSerializer.fsSerializer();
            // TryDeserialize fills result by reference, starting from default(T).
            T result = default(T);
            serializer.TryDeserialize(data, ref result);
            
            return result;
        }
    }
}
