using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Injectro.Core
{
    /// <summary>
    /// The context whose beans live for the whole game: its scene's objects survive scene changes.
    /// Every scene context falls back to it; it never sees scene beans. A second global scene
    /// loaded later is dropped and the first context stays.
    /// </summary>
    public class GlobalContext : InjectroContext
    {
        public static GlobalContext Instance { get; private set; }

        /// <summary>
        /// Raised once the global beans are injected and post-resolved.
        /// </summary>
        internal static event Action Resolved;

        protected override InjectroContext Fallback => null;

        protected override Transform DefaultParent => transform;

        private void Awake()
        {
            if (Instance != null)
            {
                foreach (var root in gameObject.scene.GetRootGameObjects())
                {
                    DestroyImmediate(root);
                }

                return;
            }

            Instance = this;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene != gameObject.scene)
            {
                return;
            }

            SceneManager.sceneLoaded -= OnSceneLoaded;
            var roots = scene.GetRootGameObjects();
            foreach (var root in roots)
            {
                DontDestroyOnLoad(root);
            }

            ResolveScene(roots);
            Resolved?.Invoke();
        }
    }
}
