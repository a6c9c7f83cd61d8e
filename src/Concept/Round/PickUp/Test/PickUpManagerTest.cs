/*
 * Tests the pickup manager against a loaded scene where the area check and the object pool are
 * mocks. StartTest makes every position count as inside the area. It makes the pool create a fresh
 * copy of the scene's money prefab on each take and destroy objects when they are returned. The
 * tests drop pickups at the scene's drop point, find them by type, check that they landed within
 * 30 units, and check that they are gone after a wait. The collect test sends MoneyCollected calls
 * into a local counter.
 */
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.AvaliableArea;
using NSubstitute;
using NUnit.Framework;
using System.Collections;
using UnityEngine;
using UnityEngine.TestTools;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Test.Integration;
using Brarorix.Injectro.Test;
using Brarorix.Concept.Round.GameStatus;
using Assert = NUnit.Framework.Assert;
using Brarorix.Concept.Common.Pool;

namespace Brarorix.Concept.Round.PickUp.Test
{

    /// <summary>
    /// Scene-based tests for the pickup manager; each test loads the scene through StartTest before
    /// asking the context for beans.
    /// </summary>
    public class PickUpManagerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// Set by StartTest from the loaded scene, so it stays null until after yield return
        /// StartTest().
        /// </summary>
        private PickUpTestContent testContent;

        protected override string SceneName => "PickUpManagerTestScene";

        [UnityTest]
        public IEnumerator Drop_PickUp_Test()
        {
            yield return StartTest();

            IPickUpManager pickUpManager = context.GetBean<IPickUpManager>();
            pickUpManager.DropPickUp(PickUpType.MoneySmall,testContent.DropPoint.position);
            yield return new WaitForSeconds(0.5f);
            BasePickUpObject instantatedPickUp = Object.FindObjectOfType<BasePickUpObject>();
            Assert.IsNotNull(instantatedPickUp);
            // The argument order means this passes when 30 >= distance: a distance of 4.2 passes,
            // and 31 fails.
            Assert.GreaterOrEqual(30, Vector3.Distance(instantatedPickUp.transform.position, testContent.DropPoint.position));
            // No pickup may remain after three more seconds; under the pool mock, a returned
            // object is destroyed, and Unity applies Destroy at the end of the frame.
            yield return new WaitForSeconds(3);
            Assert.IsNull(Object.FindObjectOfType<BasePickUpObject>());
        }

        [UnityTest]
        public IEnumerator Drop_Many_PickUp_Test()
        {
            yield return StartTest();

            IPickUpManager pickUpManager = context.GetBean<IPickUpManager>();
            pickUpManager.DropPickUp(
                new PickUpType[]{ PickUpType.MoneySmall,PickUpType.MoneySmall,PickUpType.MoneySmall},
                testContent.DropPoint.position);
            yield return new WaitForSeconds(1);
            BasePickUpObject[] instantatedPickUps = Object.FindObjectsOfType<BasePickUpObject>();
            // Each GetFromPool call instantiates a separate copy, so three requested types should
            // give exactly three scene objects.
            Assert.AreEqual(instantatedPickUps.Length, 3);
            foreach (var instantatedPickUp in instantatedPickUps)
            {
                Assert.GreaterOrEqual(30, Vector3.Distance(instantatedPickUp.transform.position, testContent.DropPoint.position));
            }
            yield return new WaitForSeconds(3);
            Assert.AreEqual(Object.FindObjectsOfType<BasePickUpObject>().Length, 0);
        }

        [UnityTest]
        public IEnumerator Player_Collect_Money_PickUp_Test()
        {
            // Mocks are created before StartTest so they exist when the scene and context load.
            var gameStatusManager = TestUtils.Mock<IGameStatusManager>();
            var scenarioManager = TestUtils.Mock<IScenarioManager>();
            yield return StartTest();

            IPickUpManager pickUpManager = context.GetBean<IPickUpManager>();
            
            int money = 0;
            IGameplayEvents gameplayEventsProcessor = new GameplayEventsProcessor(context);
            scenarioManager.GetEventsProcessor().Returns(gameplayEventsProcessor);
            // Every MoneyCollected(amount) call adds its amount to the captured local money
            // variable.
            gameStatusManager.When(manager => manager.MoneyCollected(Arg.Any<int>())).Do(info =>
            {
                money += (int)info[0];
            });
            pickUpManager.DropPickUp(PickUpType.MoneySmall, testContent.DropPoint.position);
            yield return new WaitForSeconds(0.5f);
            BasePickUpObject instantatedPickUp = Object.FindObjectOfType<BasePickUpObject>();
            Assert.IsNotNull(instantatedPickUp);
            pickUpManager.PlayerCollectPickUp(instantatedPickUp);
            // There is no wait before this check, so collecting must reach MoneyCollected within
            // the PlayerCollectPickUp call itself.
            Assert.GreaterOrEqual(money, 1);
        }

        IEnumerator StartTest()
        {
            var avaliableAreaManager = TestUtils.Mock<IAvaliableAreaManager>();
            var poolManager = TestUtils.Mock<IPoolManager>();
            
            yield return LoadScene();
            testContent = Object.FindObjectOfType<PickUpTestContent>();
            // IsInArea returns true for any position passed in.
            avaliableAreaManager.IsInArea(Arg.Any<Vector3>()).Returns(info=>true);
            // These stubs are set after LoadScene because they need testContent from the loaded
            // scene; each take returns a new instance rather than a reused one.
            poolManager.GetFromPool(Arg.Any<BasePickUpObject>()).Returns(info=>Object.Instantiate(testContent.SmollMoneyPickUpObject));
            poolManager.When(manager => manager.ReturnToPool(Arg.Any<BasePickUpObject>())).Do(info =>
            {
                Object.Destroy(((BasePickUpObject)info[0]).gameObject);
            });
        }
    }
}
