// Stand-in for the Unity engine: scenes and their loading, written from what the game's code calls. The scenes
// themselves are editor assets; here a host or a test registers, by name, the code that builds a scene's objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>A scene's objects, held by the stand-in.</summary>
    internal sealed class SceneData
    {
        private static int lastHandle;

        public readonly int Handle = ++lastHandle;
        public readonly List<GameObject> Roots = new List<GameObject>();
        public string Name;
        public bool IsLoaded;
    }

    public struct Scene
    {
        private readonly SceneData data;

        internal Scene(SceneData data) => this.data = data;

        public string name => data?.Name;

        /// <summary>The scene's path in the build: scenes are registered by name, so the name serves.</summary>
        public string path => data?.Name;

        public bool isLoaded => data != null && data.IsLoaded;

        public GameObject[] GetRootGameObjects() => data?.Roots.ToArray() ?? new GameObject[0];

        internal SceneData Data => data;

        public static bool operator ==(Scene a, Scene b) => a.data == b.data;

        public static bool operator !=(Scene a, Scene b) => a.data != b.data;

        public override bool Equals(object other) => other is Scene scene && scene.data == data;

        public override int GetHashCode() => data?.Handle ?? 0;
    }

    /// <summary>The scenes of the build: what each scene holds, by name. A host or a test fills it.</summary>
    public static class SceneRegistry
    {
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

        /// <summary>Registers the code that creates the objects of the named scene; it runs each time the scene loads.</summary>
        public static void Register(string sceneName, Action build) => Builders[sceneName] = build;
    }

    public static class SceneManager
    {
        private static readonly List<SceneData> loaded = new List<SceneData>();
        private static readonly SceneData dontDestroyOnLoad = new SceneData { Name = "DontDestroyOnLoad", IsLoaded = true };
        private static readonly List<(AsyncOperation operation, string name, LoadSceneMode mode)> pending =
            new List<(AsyncOperation, string, LoadSceneMode)>();
        private static SceneData active;
        private static SceneData building;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        static SceneManager()
        {
            active = new SceneData { Name = "", IsLoaded = true };
            loaded.Add(active);
        }

        /// <summary>The scene that new objects go to: the one being built, else the active one.</summary>
        internal static SceneData TargetScene => building ?? active;

        internal static IEnumerable<SceneData> LoadedScenes() => loaded.Concat(new[] { dontDestroyOnLoad });

        internal static IEnumerable<GameObject> AllGameObjects() =>
            LoadedScenes().SelectMany(s => s.Roots.ToList()).SelectMany(r => r.transform.SelfAndDescendants()).Select(t => t.gameObject);

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            root.OwnerScene?.Roots.Remove(root);
            root.OwnerScene = dontDestroyOnLoad;
            dontDestroyOnLoad.Roots.Add(root);
        }

        public static int sceneCount => loaded.Count;

        public static Scene GetActiveScene() => new Scene(active);

        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                Debug.LogError("SceneManager.SetActiveScene failed; scene is not loaded and therefore cannot be set active");
                return false;
            }

            active = scene.Data;
            return true;
        }

        public static Scene GetSceneByName(string name) => new Scene(loaded.LastOrDefault(s => s.Name == name));

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);

        /// <summary>Starts loading a registered scene; it comes in at the start of the next frame. Unknown names give null.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneName == null || !SceneRegistry.Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }

            var operation = new AsyncOperation();
            pending.Add((operation, sceneName, mode));
            return operation;
        }

        /// <summary>Brings in the scenes whose loading was asked for; called by the frame loop.</summary>
        internal static void ProcessLoads()
        {
            // A load asked for while a scene comes in (a sceneLoaded handler's) comes in with it.
            while (pending.Count > 0)
            {
                var load = pending[0];
                pending.RemoveAt(0);
                Load(load.name, load.mode);
                load.operation.Complete();
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var scene in loaded.ToList())
                {
                    scene.Roots.ToList().ForEach(Object.DestroyImmediate);
                    scene.IsLoaded = false;
                    loaded.Remove(scene);
                    sceneUnloaded?.Invoke(new Scene(scene));
                }
            }

            var data = new SceneData { Name = sceneName, IsLoaded = true };
            loaded.Add(data);
            if (mode == LoadSceneMode.Single)
            {
                active = data;
            }

            building = data;
            EngineLoop.DeferActivation++;
            try
            {
                SceneRegistry.Builders[sceneName]();
            }
            finally
            {
                EngineLoop.DeferActivation--;
                building = null;
            }

            data.Roots.ToList().ForEach(EngineLoop.RefreshActivation);
            sceneLoaded?.Invoke(new Scene(data), mode);
        }
    }
}
