/*
 * Uses an NSubstitute processor to count how often the hook callbacks fire for beans in
 * HooksTestScene.
 */
using System.Collections;
using NSubstitute;
using NUnit.Framework;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration.Hooks;
using UnityEngine.TestTools;
using Is = NUnit.Framework.Is;

namespace Brarorix.Injectro.Test.Integration.Hook
{
    public class ResolveReturnHooksTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "HooksTestScene";

        [UnityTest]
        public IEnumerator PostResolved_by_singleton_bean()
        {
            var processor = Substitute.For<IHookProcessor>();
            // The substitute is added before LoadScene, so calls made while the scene's beans are
            // resolved can be counted.
            Mocks.Add<IHookProcessor>(processor);
            yield return LoadScene();
            processor.Received(1).PostResolved();
            yield return null;
        }

        [UnityTest]
        public IEnumerator PostResolved_and_PreReturned_by_prototype_bean()
        {
            var processor = Substitute.For<IHookProcessor>();
            Mocks.Add<IHookProcessor>(processor);
            yield return LoadScene();
            var bean = context.CreatePrototype<HooksProto>();
            context.ReturnBean(bean);
            // Two PostResolved calls are expected: one from the bean resolved with the scene and
            // one from the created prototype. Returning the prototype accounts for the single
            // PreReturned call.
            processor.Received(2).PostResolved();
            processor.Received(1).PreReturned();
            yield return null;
        }
    }
}
