// Stand-in for the Unity engine: AssetBundle and WWW (downloadable content), written from what the game's code
// calls. A bundle built by the editor is engine data; here a bundle file is a JSON list of the asset names and
// scene names it holds. Its assets come out as blank placeholders of the type asked for (missing art); its scenes
// are the registered scenes of those names. As in the engine, a file is not loaded again while a bundle of it is
// loaded, and an unloaded bundle is destroyed. WWW fetches a URL for real over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        [JsonProperty] private string[] assets = new string[0];
        [JsonProperty] private string[] scenes = new string[0];
        private readonly Dictionary<string, Object> loadedAssets = new Dictionary<string, Object>();
        private string file;

        public static AssetBundle LoadFromFile(string path)
        {
            if (loaded.Any(b => b.file == Path.GetFullPath(path)))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }

            return File.Exists(path) ? FromBytes(File.ReadAllBytes(path), Path.GetFullPath(path)) : null;
        }

        internal static AssetBundle FromBytes(byte[] bytes, string file = null)
        {
            var bundle = JsonConvert.DeserializeObject<AssetBundle>(System.Text.Encoding.UTF8.GetString(bytes));
            bundle.file = file;
            loaded.Add(bundle);
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!assets.Contains(name))
            {
                return null;
            }

            if (!loadedAssets.TryGetValue(name, out var asset))
            {
                asset = typeof(T) == typeof(GameObject) ? GameObject.CreatePrefab(name) : (Object)Activator.CreateInstance(typeof(T), true);
                asset.name = name;
                loadedAssets[name] = asset;
            }

            return asset as T;
        }

        public Object[] LoadAllAssets() => assets.Select(LoadAsset<GameObject>).ToArray<Object>();

        public string[] GetAllScenePaths() => scenes.ToArray();

        /// <summary>Frees the bundle; with unloadAllLoadedObjects its loaded assets are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                loadedAssets.Values.ToList().ForEach(DestroyImmediate);
            }

            loadedAssets.Clear();
            loaded.Remove(this);
            DestroyImmediate(this);
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects) => loaded.ToList().ForEach(b => b.Unload(unloadAllObjects));
    }

    /// <summary>A download of a URL, done in the background; yield it to wait until it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task<byte[]> download;

        public WWW(string url) => download = client.GetByteArrayAsync(url);

        public float progress => download.IsCompleted ? 1f : 0f;

        public override bool keepWaiting => !download.IsCompleted;

        public string error => download.IsFaulted ? download.Exception?.GetBaseException().Message : null;

        public byte[] bytes => download.IsCompletedSuccessfully ? download.Result : new byte[0];

        public AssetBundle assetBundle => download.IsCompletedSuccessfully ? AssetBundle.FromBytes(download.Result) : null;

        public void Dispose()
        {
        }
    }
}
