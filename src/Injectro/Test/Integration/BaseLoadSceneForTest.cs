/*
 * Base for scene-driven tests. LoadScene loads either the scene named by SceneName (default
 * TestScene) or a given scene, in Single mode unless told otherwise. It polls once per frame until
 * the load is done, then stores SceneContext.Instance in context. TearDown clears Mocks after each
 * test.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine.SceneManagement;

namespace Brarorix.Injectro.Test.Integration
{
    public class BaseLoadSceneForTest
    {
        protected InjectroContext context;

        protected virtual string SceneName
        {
            get { return "TestScene"; }
        }


        public IEnumerator LoadScene()
        {
            yield return LoadScene(SceneName);
        }

        public IEnumerator LoadScene(string sceneName, LoadSceneMode loadingMode = LoadSceneMode.Single)
        {
            var asyncOperation = SceneManager.LoadSceneAsync(sceneName, loadingMode);
            while (!asyncOperation.isDone)
            {
                yield return null;
            }

            context = SceneContext.Instance;
        }

        [TearDown]
        public void ClearMocks()
        {
            Mocks.ClearMocks();
        }
    }
}
