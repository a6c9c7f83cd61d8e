/*
 * Integration test that loads the crate test scene and drives CrateManager with substituted
 * preference and goods managers from its context. It first fixes the saved count at 0 and then at
 * 10, and expects the bronze crate's simple and top rewards. It then runs 100 rounds of ten
 * openings with a count that rises on every load. Each round must grant ten rewards, and the first
 * top reward must come at count 5 or later. The results depend on the scene's bronze crate curve
 * and pools.
 */
using System.Collections;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using NSubstitute;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Crate.Test
{
    public class CrateManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "CrateManagerTestScene";

        [UnityTest]
        public IEnumerator Crate_Give_Reward()
        {
            yield return LoadScene();

            ICrateManager manager                       = context.GetBean<ICrateManager>();
            IPreferenceManager preferenceManager        = context.GetBean<IPreferenceManager>();
            IGoodsManagerForMock testManager            = context.GetBean<IGoodsManagerForMock>();

            preferenceManager.LoadValue(
                KeysContainer.CratesKeys[GoodsType.BronzeCrate], Arg.Any<int>()).Returns(0);
            manager.OpenCrate(GoodsType.BronzeCrate);
            testManager.Received().GiveUniversalReward(GoodsType.Money, 1);

            preferenceManager.LoadValue(
                KeysContainer.CratesKeys[GoodsType.BronzeCrate], Arg.Any<int>()).Returns(10);
            manager.OpenCrate(GoodsType.BronzeCrate);
            testManager.Received().GiveUniversalReward(GoodsType.Crystalls, 1);

            for (int i = 0; i < 100; i++)
            {
                testManager.ClearReceivedCalls();
                int openCount                  = 0;  
                int gettedTopRewardStep        = -1;
                // Each LoadValue call adds 1 to the local count and returns it, so the ten
                // openings see counts 1 to 10.
                preferenceManager.LoadValue(
                    KeysContainer.CratesKeys[GoodsType.BronzeCrate], Arg.Any<int>()).Returns(ci => openCount += 1);

                    testManager.When(goodsManager => goodsManager.GiveUniversalReward(GoodsType.Crystalls, 1))
                    .Do((info) =>
                    {
                        if(gettedTopRewardStep == -1)
                            gettedTopRewardStep     = openCount;
                    });
                
                for (int j = 0; j < 10; j++)
                {
                    manager.OpenCrate(GoodsType.BronzeCrate);
                }
                // Ten grants for ten openings means the bronze crate has one reward slot.
                testManager.Received(10).GiveUniversalReward(Arg.Any<GoodsType>(), Arg.Any<int>());
                Assert.That(gettedTopRewardStep, Is.GreaterThanOrEqualTo(5));
            }
            yield return null;
        }
    }
}
