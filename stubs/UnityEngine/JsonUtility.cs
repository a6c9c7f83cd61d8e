// Stand-in for the Unity engine: JsonUtility, reading the fields the engine keeps with an object by their names,
// the JSON work handed to Newtonsoft.Json. Written from the engine's documented behaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new KeptFieldsResolver() };

        /// <summary>Sets the kept fields of the object that the JSON names; references to engine objects are not read.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);

        /// <summary>The kept fields of the object as JSON; references to engine objects are left out.</summary>
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        private sealed class KeptFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                SerializedFields.Of(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }
}
