/*
 * Three beans inject each other in a cycle, 1 to 2 to 3 and back to 1. The test loads a scene
 * holding them and expects the container to refuse to post-resolve them. It must log one error
 * that lists all three beans with their full type names and reports an injection loop.
 */
using System;
using System.Collections;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using Object = UnityEngine.Object;

namespace Brarorix.Injectro.Test.Dependency.InjectLoop
{
    public class InjectLoopBean1 : MonoBehaviour, IPostResolved, IBean
    {
        [Inject]
        private InjectLoopBean2 Bean2;

        public void PostResolved()
        {
        }
    }

    public class InjectLoopBean2 : MonoBehaviour, IPostResolved, IBean
    {
        [Inject]
        private InjectLoopBean3 Bean3;

        public void PostResolved()
        {
        }
    }

    public class InjectLoopBean3 : MonoBehaviour, IPostResolved, IBean
    {
        [Inject]
        private InjectLoopBean1 Bean1;

        public void PostResolved()
        {
        }
    }

    public class InjectLoopTest : BaseLoadSceneForTest
    {
        protected override string SceneName
        {
            get { return "InjectLoopTest"; }
        }

        [UnityTest]
        public IEnumerator InjectLoopFail()
        {
            // The expected error is registered before loading because it is logged during the
            // load. Ignoring failing messages keeps any other error logs from failing the test.
            LogAssert.ignoreFailingMessages = true;
            LogAssert.Expect(LogType.Error,
                $"Can not post resolve beans: [InjectLoopBean1 ({typeof(InjectLoopBean1).FullName}),InjectLoopBean2 ({typeof(InjectLoopBean2).FullName}),InjectLoopBean3 ({typeof(InjectLoopBean3).FullName})].\n" + "Injects loop found.");

            yield return LoadScene();
            yield return null;
        }
    }
}
