/*
 * Registers two substitutes for the same interface before loading the scene. It expects the scene
 * to call DoWork twice on the first and once on the second, so the order of registration decides
 * which mock receives which call.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using NSubstitute;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.Mocking
{
    public class MocksTest : BaseLoadSceneForTest
    {
        protected override string SceneName => @"MocksTestScene";

       [UnityTest]
        public IEnumerator Inject_mocks()
        {
            // Arrange
            IMockedBean mock1 = Substitute.For<IMockedBean>();
            IMockedBean mock2 = Substitute.For<IMockedBean>();

            Mocks.Add<IMockedBean>(mock1);
            Mocks.Add<IMockedBean>(mock2);
            
            // Act
            yield return LoadScene();

            // Assert
            mock1.Received(2).DoWork();
            mock2.Received(1).DoWork();

            yield return null;
        }
    }
}
