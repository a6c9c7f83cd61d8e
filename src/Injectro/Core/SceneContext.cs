using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Injectro.Core
{
    /// <summary>
    /// The context of one scene. It resolves the scene once it has loaded, after every Awake and
    /// before any Start; beans it lacks come from the global context. When no global context is up,
    /// it loads GlobalContextSceneName first and resolves after the global beans.
    /// </summary>
    public class SceneContext : InjectroContext
    {
        public static SceneContext Instance { get; private set; }

        public string GlobalContextSceneName;

        private bool waitingForGlobal;

        protected override InjectroContext Fallback => GlobalContext.Instance;

        private void Awake()
        {
            Instance = this;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            GlobalContext.Resolved -= Resolve;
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
            if (GlobalContext.Instance == null && !string.IsNullOrEmpty(GlobalContextSceneName))
            {
                waitingForGlobal = true;
                GlobalContext.Resolved += Resolve;
                SceneManager.LoadScene(GlobalContextSceneName, LoadSceneMode.Additive);
                return;
            }

            Resolve();
        }

        private void Resolve()
        {
            if (waitingForGlobal)
            {
                waitingForGlobal = false;
                GlobalContext.Resolved -= Resolve;
            }

            ResolveScene(gameObject.scene.GetRootGameObjects());
        }
    }
}
