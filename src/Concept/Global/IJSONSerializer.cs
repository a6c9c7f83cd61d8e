using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global
{
    /// <summary>
    /// Turns objects into JSON text and back.
    /// </summary>
    public interface IJSONSerializer : IBean
    {
        string Serialize(object obj);
        object Deserialize(string str);
        T Deserialize<T>(string str);
    }
}
