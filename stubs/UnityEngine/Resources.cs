// Stand-in for the Unity engine: Resources, read from the Resources/ folder beside the program, written from what
// the game's code calls. Text files (.csv, .txt, .json) load as TextAsset; a .json file loads as the data asset
// (ScriptableObject) of the type asked for, its fields filled from the file. Prefabs are editor assets: none load.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] textExtensions = { ".json", ".csv", ".txt" };

        private static string Folder => Path.Combine(Application.dataPath, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            var file = textExtensions.Select(e => Path.Combine(Folder, path + e)).FirstOrDefault(File.Exists);
            if (file == null)
            {
                return null;
            }

            var text = File.ReadAllText(file);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var asset = ScriptableObject.Create(type);
                JsonUtility.FromJsonOverwrite(text, asset);
                asset.name = Path.GetFileName(path);
                asset.Enable();
                return asset;
            }

            return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(text) { name = Path.GetFileName(path) } : null;
        }

        /// <summary>A blank placeholder of a built-in asset (the engine's default font, ...).</summary>
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileNameWithoutExtension(path);
            return asset;
        }
    }
}
