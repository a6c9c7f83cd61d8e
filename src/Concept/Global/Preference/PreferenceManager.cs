using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Preference
{
    /// <summary>
    /// Keeps values of any type across runs: each is stored in PlayerPrefs as the JSON text the
    /// game's serializer makes of it.
    /// </summary>
    [Singleton]
    public class PreferenceManager : MonoBehaviour, IPreferenceManager
    {
        [Inject] private IJSONSerializer serializer;

        public T LoadValue<T>(string key, T defaultValue)
        {
            return PlayerPrefs.HasKey(key) ? serializer.Deserialize<T>(PlayerPrefs.GetString(key)) : defaultValue;
        }

        public void SaveValue<T>(string key, T value)
        {
            PlayerPrefs.SetString(key, serializer.Serialize(value));
        }

        /// <summary>
        /// Writes the values to disk now rather than when the game quits.
        /// </summary>
        public void EmergencySave()
        {
            PlayerPrefs.Save();
        }
    }
}
