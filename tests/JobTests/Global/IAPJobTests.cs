/*
 * Drives the global in-app purchase manager through the composed first scene and checks what each
 * purchase changes: the result event, the Money and Crystalls balances, the analytics call and the
 * store's catalogue after a restart. Buy clears the shared result field, starts the purchase and
 * waits up to five seconds for the callback to fill it, so each test reads result only after
 * yielding to Buy. The TearDown turns the store back to unpaid answers after every test. The
 * second test plays a lost and then a won round from the missions screen and checks the timed
 * offer that follows.
 */
using System.Collections;
using System.Linq;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Menu.LimitedOffer;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Result;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using Services;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// G10: in-app purchases in the first scene, bought through the app store stand-in, which answers
    /// unpaid unless this test's own call sets it to pay.
    /// </summary>
    public class IAPJobTests : JobTest
    {
        /// <summary>
        /// Product id of the one-time pack; after a paid purchase and a restart it must be gone
        /// from the Packages tab.
        /// </summary>
        private const string OneTimePack = "com.brarorix.concept.pack_t2_ftp";

        /// <summary>
        /// Written only by the Buy callback; null means no answer has arrived yet.
        /// </summary>
        private IAPResultEvent result;

        /// <summary>
        /// Runs after every test, pass or fail, so a paid answer set by one test cannot reach the
        /// next.
        /// </summary>
        [TearDown]
        public void StoreAnswersUnpaid()
        {
            AppStore.AnswerPaidForTest(false);
        }

        private IEnumerator Buy(string id)
        {
            // Cleared first so the wait below cannot be met by the previous purchase's event.
            result = null;
            Global<IIAPManager>().Buy(id, e => result = e);
            // The store answers from a background thread, in real time.
            yield return Until(() => result != null, 5f);
        }

        [UnityTest]
        public IEnumerator G10_a_purchase_gives_its_rewards_only_when_paid_and_a_one_time_offer_is_then_off_sale()
        {
            // Added before LoadComposed so the scene can be composed with it; the Received and
            // DidNotReceive checks below read its calls.
            var analytics = Substitute.For<IAnalyticsManager>();
            Mocks.Add(analytics);
            yield return LoadComposed("InitScene");
            var goods = Global<IGoodsManager>();
            // Balances before any purchase; both balance checks compare against these.
            int money = goods.Money, crystalls = goods.Crystalls;

            // First purchase with the store answering unpaid: no success, no rewards, no balance
            // change and no InAppBuy event.
            yield return Buy(OneTimePack);
            Assert.That(result.Success, Is.False);
            Assert.That(result.RewardList, Is.Empty);
            Assert.That(new[] {goods.Money, goods.Crystalls}, Is.EqualTo(new[] {money, crystalls}));
            analytics.DidNotReceive().SendEvent(AnalyticsEventType.InAppBuy, Arg.Any<string>());

            // From here the store answers paid until the TearDown resets it.
            AppStore.AnswerPaidForTest(true);
            yield return Buy(OneTimePack);
            Assert.That(result.Success, Is.True);
            // Rewards are compared as 'type count' strings, so the pack must give exactly one
            // Money and then one Crystalls reward.
            Assert.That(result.RewardList.Select(r => r.RewardType + " " + r.RewardCountOrId), Is.EqualTo(new[] {"Money 1", "Crystalls 1"}));
            Assert.That(new[] {goods.Money, goods.Crystalls}, Is.EqualTo(new[] {money + 1, crystalls + 1}));
            // Exactly one InAppBuy event for the whole test, so the unpaid purchase above sent
            // none.
            analytics.Received(1).SendEvent(AnalyticsEventType.InAppBuy, "PackT2FtpEvent");

            // Tearing everything down and composing again shows the one-time purchase is kept
            // across a restart, not only in memory.
            DestroyEverything();
            yield return LoadComposed("InitScene");
            Assert.That(Global<IIAPManager>().GetInAppsOfType(IAPViewTab.Packages).Select(i => i.Id), Does.Contain("Pack").And.Not.Contain(OneTimePack));
            Assert.That(Global<IIAPManager>().GetInAppsOfType(IAPViewTab.Credits).Select(i => i.Id), Is.EqualTo(new[] {"Credits"}));
        }

        [UnityTest]
        public IEnumerator G10_a_round_started_from_the_missions_screen_puts_its_timed_offer_on_sale_only_once_won()
        {
            // The menu scene provides the missions view opened in the loop below.
            yield return LoadMenu();
            // The round played in these scenes is job R9's; here they are empty.
            foreach (var scene in new[] {"RoundMainT1_Tutorial", "LocationSceneAlpha"})
            {
                SceneRegistry.Register(scene, () => { });
            }

            var iap = Global<IIAPManager>();
            // Lose comes first, then Win; at each round's start the offer must still be absent, so
            // the lost round put nothing on sale.
            foreach (var status in new[] {RoundStatus.Lose, RoundStatus.Win})
            {
                var missions = (MissionsView) Scene<IMissionsView>();
                missions.Open();
                missions.PlayClick();
                yield return WaitForScene("LocationSceneAlpha");
                // The play button of the missions screen selects round 11 and loads
                // LocationSceneAlpha, registered empty above.
                Assert.That(Global<IInfoStashManager>().GetRoundID(), Is.EqualTo(11));
                Assert.That(iap.GetInAppsOfType(IAPViewTab.Packages).Select(i => i.Id), Does.Not.Contain("LevelReward"));

                // The round's result, as its scenario leaves it.
                Global<IInfoStashManager>().SetRoundStatus(status);
                // A reward of zero in every field, so no balance can move because of the round
                // itself.
                Global<IInfoStashManager>().SetRewardForRound(new MissionReward(0, 0, 0, 0, 0, 0, 0, 0));
                Global<ILoadSceneManager>().LoadSceneAsync("Menu");
                yield return WaitForScene("Menu");
                // The offer opens the frame after the load and its timer ticks every half second.
                yield return Frames(40);
            }

            var offer = (LimitedOfferView) Scene<ILimitedOfferView>();
            Assert.That(offer.gameObject.activeSelf, Is.True);
            Assert.That(Text(offer, "packPriceText"), Is.Not.Empty);
            // The countdown starts at 24 hours; 23:59:50 to 23:59:59 allows up to ten seconds
            // since the offer opened.
            Assert.That(Text(offer, "timerText"), Does.Match("^23:59:5[0-9]$"));
            // The won round's offer is appended as the last Packages entry.
            Assert.That(iap.GetInAppsOfType(IAPViewTab.Packages).Last().Id, Is.EqualTo("LevelReward"));
            Assert.That(iap.GetNewAvailableRewards(), Is.Empty);

            var goods = Global<IGoodsManager>();
            int money = goods.Money, crystalls = goods.Crystalls;
            // Accepting buys through the store, which answers unpaid here, so the view closes and
            // the balances stay as they were.
            offer.AcceptButtonClick();
            // Up to five seconds for the store's answer to close the view.
            yield return Until(() => !offer.gameObject.activeSelf, 5f);
            Assert.That(offer.gameObject.activeSelf, Is.False);
            Assert.That(new[] {goods.Money, goods.Crystalls}, Is.EqualTo(new[] {money, crystalls}));
        }
    }
}
