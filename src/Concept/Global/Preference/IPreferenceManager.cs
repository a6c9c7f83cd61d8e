using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Preference
{
    /// <summary>
    /// Keeps values of any type under string keys across game launches.
    /// </summary>
    public interface IPreferenceManager : IBean
    {
        T LoadValue<T>(string key, T defaultValue);
        void SaveValue<T>(string key, T value);
        void EmergencySave();
    }
}
