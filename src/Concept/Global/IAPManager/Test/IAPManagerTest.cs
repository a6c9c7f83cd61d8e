/*
 * Integration tests for the IAP manager. Each test loads IAPManagerTestScene, waits two seconds,
 * gets IIAPManager from the context, and checks purchases, tab listings or reward offers. Mocks
 * for the main-thread executor, preferences and other collaborators are created before LoadScene.
 * The assertions later read the calls recorded on those same mock objects. MockMainThreadExecutor
 * makes scheduled work run at once, so results can be checked without waiting extra frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.MainThread;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NSubstitute.Core;
using Brarorix.Concept.Global.InfoStash;

namespace Brarorix.Concept.Global.IAPManager.Test
{
    public class IAPManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName
        {
            get { return "IAPManagerTestScene"; }
        }

        [UnityTest]
        public IEnumerator BuyInAppWorks()
        {
            // Default preferences: nothing is bought and there are no timed offers, so no IAP is
            // hidden as already purchased.
            MockPreferenceManager();
            MockMainThreadExecutor();
            IGoodsManagerForMock goodsManager = TestUtils.Mock<IGoodsManagerForMock>();
            IAnalyticsManager analyticsManager = TestUtils.Mock<IAnalyticsManager>();

            yield return LoadScene();

            yield return new WaitForSeconds(2f);

            IIAPManager sut = context.GetBean<IIAPManager>();

            // The purchase callback is empty. The test checks only the side effects after a
            // half-second wait.
            sut.Buy("Credits", e => { });
            
            yield return new WaitForSeconds(0.5f);
            
            // Received(1) demands exactly one call: a single Money reward of 1 and a single
            // InAppBuy event named CreditsEvent.
            goodsManager.Received(1).GiveUniversalReward(GoodsType.Money, 1);
            analyticsManager.Received(1).SendEvent(AnalyticsEventType.InAppBuy, "CreditsEvent");
        }

        [UnityTest]
        public IEnumerator AlreadyBoughtOnTimeOffersDoesntShow()
        {
            MockMainThreadExecutor();
            
            IPreferenceManager preferenceManager = TestUtils.Mock<IPreferenceManager>();
            preferenceManager.LoadValue(KeysContainer.InAppKeys.TimedIAPsExpireTime, Arg.Any<Dictionary<string, DateTime>>()).Returns(new Dictionary<string, DateTime>());
            // Preferences report Credits as already bought, so the Credits tab is expected to come
            // back empty.
            List<string> purchasedIAPIds = new List<string>();
            purchasedIAPIds.Add("Credits");
            preferenceManager.LoadValue(KeysContainer.InAppKeys.PurchasedIAPs, Arg.Any<List<string>>()).Returns(purchasedIAPIds);
            
            yield return LoadScene();

            yield return new WaitForSeconds(2f);

            IIAPManager sut = context.GetBean<IIAPManager>();

            List<IAPInfo> result = sut.GetInAppsOfType(IAPViewTab.Credits);
            Assert.AreEqual(result.Count, 0);
        }

        [UnityTest]
        public IEnumerator LevelRewardsWorks()
        {
            MockMainThreadExecutor();
            Action<SceneEvent> loadSceneEvent = null;

            MockPreferenceManager();
            
            // InfoStash reports a won round with ID 1 for the level-reward logic to read.
            MockInfoStashManager();
            
            ILoadSceneManager loadSceneManager = TestUtils.Mock<ILoadSceneManager>();

            // WhenForAnyArgs ignores the arguments written here, so this hook runs for every
            // AddListener call. The type check keeps only the handler registered for
            // LoadSceneEvent.
            loadSceneManager.WhenForAnyArgs(x => x.AddListener(new LoadSceneEvent(), Arg.Any<Action<SceneEvent>>(), Arg.Any<EventContextType>()))
                .Do(info =>
                {
                    if (info[0] is LoadSceneEvent)
                    {
                        loadSceneEvent = (Action<SceneEvent>) info[1];
                    }
                });

            yield return LoadScene();

            yield return new WaitForSeconds(2f);

            IIAPManager sut = context.GetBean<IIAPManager>();

            List<IAPInfo> resultBeforeLoadSceneEvent = sut.GetInAppsOfType(IAPViewTab.Packages);
            Assert.AreEqual(resultBeforeLoadSceneEvent.Count, 1);
            Assert.AreEqual(resultBeforeLoadSceneEvent[0].Id, "Pack");

            // Fires the captured handler as if a scene had loaded. If the manager never registered
            // one, loadSceneEvent is still null and this call throws.
            loadSceneEvent(new LoadSceneEvent());

            List<IAPInfo> resultAfterLoadSceneEvent = sut.GetInAppsOfType(IAPViewTab.Packages);
            // After the event, one level reward is appended after the existing pack, giving [Pack,
            // LevelReward].
            Assert.AreEqual(resultAfterLoadSceneEvent.Count, 2);
            Assert.AreEqual(resultAfterLoadSceneEvent[1].Id, "LevelReward");
        }
        
        [UnityTest]
        public IEnumerator GetInAppListWorks()
        {
            MockMainThreadExecutor();
            MockPreferenceManager();

            yield return LoadScene();

            yield return new WaitForSeconds(2f);

            IIAPManager sut = context.GetBean<IIAPManager>();

            // With nothing purchased, each tab lists exactly one IAP from the test scene: Credits,
            // Gems and Pack.
            List<IAPInfo> result = sut.GetInAppsOfType(IAPViewTab.Credits);
            Assert.AreEqual(result.Count, 1);
            Assert.AreEqual(result[0].Id, "Credits");

            result = sut.GetInAppsOfType(IAPViewTab.Gems);
            Assert.AreEqual(result.Count, 1);
            Assert.AreEqual(result[0].Id, "Gems");

             result = sut.GetInAppsOfType(IAPViewTab.Packages);
            Assert.AreEqual(result.Count, 1);
            Assert.AreEqual(result[0].Id, "Pack");
        }

        private static void MockMainThreadExecutor()
        {
            IMainThreadExecutor mainThread = TestUtils.Mock<IMainThreadExecutor>();
            // Only Run calls with EventContextType.Scene are intercepted. Their action is invoked
            // synchronously on the calling thread.
            mainThread.When(executor => executor.Run(Arg.Any<Action>(), EventContextType.Scene)).Do(
                info => { ((Action) info[0]).Invoke(); });
        }

        /// <summary>
        /// Returns empty collections for purchased IDs and timed-IAP expiry times. Callers in this
        /// class ignore the returned mock.
        /// </summary>
        private static IPreferenceManager MockPreferenceManager()
        {
            IPreferenceManager preferenceManager = TestUtils.Mock<IPreferenceManager>();
            preferenceManager.LoadValue(KeysContainer.InAppKeys.PurchasedIAPs, Arg.Any<List<string>>()).Returns(new List<string>());
            preferenceManager.LoadValue(KeysContainer.InAppKeys.TimedIAPsExpireTime, Arg.Any<Dictionary<string, DateTime>>()).Returns(new Dictionary<string, DateTime>());
            return preferenceManager;
        }

        private static void MockInfoStashManager()
        {
            IInfoStashManager infoStashManager = TestUtils.Mock<IInfoStashManager>();
            infoStashManager.GetRoundStatus().Returns(RoundStatus.Win);
            infoStashManager.GetRoundID().Returns(1);
        }
    }
}
