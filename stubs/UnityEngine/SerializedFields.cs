// Stand-in for the Unity engine: which fields the engine keeps with an object (the inspector's data), used when an
// object is cloned and when a data asset is read. Written from the engine's documented serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly engine = typeof(Object).Assembly;

        /// <summary>
        /// The fields kept with an object of the type: of the game's classes, the public or [SerializeField] fields
        /// of a type the engine can keep; of the engine's own components, their whole state.
        /// </summary>
        public static FieldInfo[] Of(Type type)
        {
            lock (cache)
            {
                if (!cache.TryGetValue(type, out var fields))
                {
                    var all = new List<FieldInfo>();
                    for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    {
                        all.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(f => !f.IsInitOnly && !f.IsNotSerialized &&
                                        (t.Assembly == engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsKept(f.FieldType))));
                    }

                    cache[type] = fields = all.ToArray();
                }

                return fields;
            }
        }

        /// <summary>Whether the engine keeps a value of the type: its own value types (vectors, colors...), no dictionaries, interfaces or delegates.</summary>
        public static bool IsKept(Type type)
        {
            if (type.IsArray)
            {
                return IsKept(type.GetElementType());
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsKept(type.GetGenericArguments()[0]);
            }

            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsValueType && type.Assembly == engine ||
                   !type.IsInterface && !type.IsAbstract && !type.IsGenericType && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type);
        }

        /// <summary>A copy of a kept value: engine objects are mapped (or kept as they are), lists and data classes copied deeply.</summary>
        public static object Copy(object value, Func<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map(obj);
                case string _:
                    return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(Copy(array.GetValue(i), map), i);
                    }

                    return copy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(Copy(item, map));
                    }

                    return listCopy;
            }

            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.Assembly == engine || !type.IsSerializable)
            {
                return value;
            }

            var data = Activator.CreateInstance(type, true);
            CopyFields(value, data, map);
            return data;
        }

        public static void CopyFields(object source, object target, Func<Object, Object> map)
        {
            foreach (var field in Of(source.GetType()))
            {
                field.SetValue(target, Copy(field.GetValue(source), map));
            }
        }
    }
}
