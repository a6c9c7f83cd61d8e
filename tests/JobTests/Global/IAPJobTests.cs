using System.Collections;
using System.Linq;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.InfoStash;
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
        private const string OneTimePack = "com.brarorix.concept.pack_t2_ftp";

        private IAPResultEvent result;

        [TearDown]
        public void StoreAnswersUnpaid()
        {
            AppStore.AnswerPaidForTest(false);
        }

        private IEnumerator Buy(string id)
        {
            result = null;
            Global<IIAPManager>().Buy(id, e => result = e);
            // The store answers from a background thread, in real time.
            yield return Until(() => result != null, 5f);
        }

        [UnityTest]
        public IEnumerator G10_a_purchase_gives_its_rewards_only_when_paid_and_a_one_time_offer_is_then_off_sale()
        {
            var analytics = Substitute.For<IAnalyticsManager>();
            Mocks.Add(analytics);
            yield return LoadComposed("InitScene");
            var goods = Global<IGoodsManager>();
            int money = goods.Money, crystalls = goods.Crystalls;

            yield return Buy(OneTimePack);
            Assert.That(result.Success, Is.False);
            Assert.That(result.RewardList, Is.Empty);
            Assert.That(new[] {goods.Money, goods.Crystalls}, Is.EqualTo(new[] {money, crystalls}));
            analytics.DidNotReceive().SendEvent(AnalyticsEventType.InAppBuy, Arg.Any<string>());

            AppStore.AnswerPaidForTest(true);
            yield return Buy(OneTimePack);
            Assert.That(result.Success, Is.True);
            Assert.That(result.RewardList.Select(r => r.RewardType + " " + r.RewardCountOrId), Is.EqualTo(new[] {"Money 1", "Crystalls 1"}));
            Assert.That(new[] {goods.Money, goods.Crystalls}, Is.EqualTo(new[] {money + 1, crystalls + 1}));
            analytics.Received(1).SendEvent(AnalyticsEventType.InAppBuy, "PackT2FtpEvent");

            DestroyEverything();
            yield return LoadComposed("InitScene");
            Assert.That(Global<IIAPManager>().GetInAppsOfType(IAPViewTab.Packages).Select(i => i.Id), Does.Contain("Pack").And.Not.Contain(OneTimePack));
            Assert.That(Global<IIAPManager>().GetInAppsOfType(IAPViewTab.Credits).Select(i => i.Id), Is.EqualTo(new[] {"Credits"}));
        }

        [UnityTest]
        public IEnumerator G10_a_won_round_puts_its_timed_offer_on_sale_once_and_offers_it_as_new()
        {
            yield return LoadComposed("InitScene");
            var iap = Global<IIAPManager>();
            int completed = 0;
            iap.SetMissionCompliteAction(() => completed++);
            SceneRegistry.Register("AfterRound", () => { });
            Global<IInfoStashManager>().SetRoundID(11);
            Global<IInfoStashManager>().SetRoundStatus(RoundStatus.Lose);
            yield return Load("AfterRound", LoadSceneMode.Additive);
            Assert.That(iap.GetInAppsOfType(IAPViewTab.Packages).Select(i => i.Id), Does.Not.Contain("LevelReward"));

            Global<IInfoStashManager>().SetRoundStatus(RoundStatus.Win);
            yield return Load("AfterRound", LoadSceneMode.Additive);
            var offer = iap.GetNewAvailableRewards().Single();
            Assert.That(offer.Id, Is.EqualTo("LevelReward"));
            Assert.That(offer.ExpireTime, Is.EqualTo(System.DateTime.Now.AddHours(24)).Within(1).Minutes);
            Assert.That(iap.GetInAppsOfType(IAPViewTab.Packages).Last().Id, Is.EqualTo("LevelReward"));
            iap.RemoveRewardFromNewList(offer);
            yield return Load("AfterRound", LoadSceneMode.Additive);
            yield return null;
            Assert.That(iap.GetNewAvailableRewards(), Is.Empty);
            // The action runs the frame after each load with a won round.
            Assert.That(completed, Is.EqualTo(2));
        }
    }
}
