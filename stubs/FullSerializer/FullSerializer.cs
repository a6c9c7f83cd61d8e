// Replacement for the FullSerializer library (third-party, not served by NuGet): only what the game calls, the
// JSON work handed to Newtonsoft.Json.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    /// <summary>A parsed JSON value.</summary>
    public sealed class fsData
    {
        internal fsData(JToken token) => Token = token;

        internal JToken Token { get; }

        public override string ToString() => Token.ToString(Formatting.None);
    }

    public static class fsJsonParser
    {
        public static fsData Parse(string input) => new fsData(JToken.Parse(input));
    }

    public class fsSerializer
    {
        private static readonly JsonSerializer json = JsonSerializer.Create();

        public void TrySerialize(object instance, out fsData data)
        {
            data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, json));
        }

        /// <summary>Fills result from the data; a whole number read as object comes back as an int where it fits.</summary>
        public void TryDeserialize<T>(fsData data, ref T result)
        {
            object value = data.Token.ToObject(typeof(T), json);
            if (typeof(T) == typeof(object) && value is long number && number >= int.MinValue && number <= int.MaxValue)
            {
                value = (int)number;
            }

            result = (T)value;
        }
    }
}

namespace FullSerializer.Internal
{
    public static class fsPortableReflection
    {
        /// <summary>The type's reflection data: on this runtime, the type itself.</summary>
        public static Type Resolve(Type type) => type;
    }
}
