// Stand-in for the Unity engine: ScriptableObject and TextAsset (data assets), written from what the game's code calls.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var asset = Create(type);
            asset.Enable();
            return asset;
        }

        internal static ScriptableObject Create(Type type)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = type.Name;
            return asset;
        }

        /// <summary>Calls OnEnable, as the engine does once an asset is created or loaded.</summary>
        internal void Enable() =>
            GetType().GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }
}
