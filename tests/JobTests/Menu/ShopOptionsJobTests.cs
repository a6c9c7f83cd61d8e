/*
 * Plays the menu's in-app shop, one-time offer, reward ads and options screens as a fresh player
 * whose PlayerPrefs are cleared around each test. Shop tabs are identified by the IDs of the
 * active IAPItem children. The reward-ad test swaps in an NSubstitute ads manager, captures its
 * result callback and invokes it by hand while the clock is mocked. The options test restarts the
 * menu to check what stays stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Menu.Home;
using Brarorix.Concept.Menu.IAP;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.OneTimeOffer;
using Brarorix.Concept.Menu.Options;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Concept.Menu.Toolbar;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Menu
{
    /// <summary>
    /// M10 and M12: the shop and its offers, the options and the language list, for a fresh player.
    /// </summary>
    public class ShopOptionsJobTests : JobTest
    {
        [SetUp, TearDown]
        public void FreshPlayer()
        {
            // Runs as both SetUp and TearDown, so a language or volume stored by one test never
            // reaches the next.
            PlayerPrefs.DeleteAll();
        }

        [UnityTest]
        public IEnumerator M10_the_shop_shows_each_tab_and_a_won_challenge_round_offers_its_weapon_at_a_discount()
        {
            yield return LoadMenu();
            var toolbar = (ToolbarView) Scene<IToolbarView>();
            var shop = (IAPView) Scene<IIAPView>();
            // Each toolbar button opens the shop on one tab, which shows exactly one offer ID.
            toolbar.PurchaseCurrency();
            Assert.That(Offers(shop), Is.EqualTo(new[] {"Credits"}));
            toolbar.FreeGemsClick();
            Assert.That(Offers(shop), Is.EqualTo(new[] {"Gems"}));
            toolbar.PackageRecommendClick();
            Assert.That(Offers(shop), Is.EqualTo(new[] {"Pack"}));

            // Weapon 2 is set as the overridden weapon before the return from the round, and the
            // offer that follows is priced at 20.
            Global<IInfoStashManager>().SetOverridedWeaponsInfo(new[] {new OverridedWeaponInfo {WeaponID = 2}});
            yield return BackFromRound(50, 3);
            var oneTimeOffer = (OneTimeOfferView) Scene<IOneTimeOfferView>();
            Assert.That(oneTimeOffer.gameObject.activeSelf, Is.True);
            // The discount text holds the discount negated, for example -25, so negating the
            // parsed value gives the percentage.
            int discount = -int.Parse(Text(oneTimeOffer, "discountText"));
            Assert.That(Text(oneTimeOffer, "oldPriceText"), Is.EqualTo("20"));
            // Integer division: at 25% the new price is 20 - 500 / 100 = 15.
            Assert.That(Text(oneTimeOffer, "newPriceText"), Is.EqualTo((20 - 20 * discount / 100).ToString()));
        }

        [UnityTest]
        public IEnumerator M10_a_reward_ad_runs_once_its_pause_is_over_and_gives_its_rewards_only_on_success()
        {
            var now = DateTime.Now;
            var ads = Substitute.For<IAdsManager>();
            ads.IsRewardReady().Returns(true);
            Action<AdsResult> answer = null;
            // Arg.Do keeps the callback of the most recent RunRewardAds call, so the test can
            // report its outcome.
            ads.RunRewardAds(Arg.Do<Action<AdsResult>>(a => answer = a));
            MockTime(() => now);
            Mocks.Add(ads);
            yield return LoadMenu();
            ((ToolbarView) Scene<IToolbarView>()).FreeGemsClick();
            var controller = Scene<IIAPUIController>();
            var rewards = new List<IAPReward> {new IAPReward {RewardType = GoodsType.Crystalls, RewardCountOrId = 5}};
            var goods = Global<IGoodsManager>();
            int crystalls = goods.Crystalls;

            controller.AdsClicked(IAPViewTab.Gems, rewards);
            // Right after the load, a click runs no ad.
            ads.DidNotReceive().RunRewardAds(Arg.Any<Action<AdsResult>>());
            now = now.AddSeconds(AdsManager.RewardShowMinTime);
            // After a full pause, two clicks start only one ad. The final Received(2) counts this
            // run and the later one.
            controller.AdsClicked(IAPViewTab.Gems, rewards);
            controller.AdsClicked(IAPViewTab.Gems, rewards);
            // A failed ad grants nothing.
            answer(AdsResult.Failed);
            Assert.That(goods.Crystalls, Is.EqualTo(crystalls));
            now = now.AddSeconds(AdsManager.RewardShowMinTime);
            controller.AdsClicked(IAPViewTab.Gems, rewards);
            // Success adds the 5 crystals and shows the reward view.
            answer(AdsResult.Success);

            ads.Received(2).RunRewardAds(Arg.Any<Action<AdsResult>>());
            Assert.That(goods.Crystalls, Is.EqualTo(crystalls + 5));
            Assert.That(Scene<IRewardView>().GetGameObject().activeSelf, Is.True);
        }

        [UnityTest]
        public IEnumerator M12_a_language_picked_in_the_options_translates_the_menu_and_it_and_a_volume_set_there_are_kept()
        {
            yield return LoadMenu();
            ((HomeView) Scene<IHomeView>()).OptionsClick();
            var options = (OptionsView) Scene<IOptionsView>();
            // Volume is set before the language change, and both are checked again after a full
            // restart.
            options.MusicVolumeChanged(0.2f);
            options.LanguageClick();
            var languages = ((LanguageView) Scene<ILanguageView>()).ContentPlace.GetComponentsInChildren<LanguageItem>();
            Assert.That(languages.Select(l => l.LanguageNameText.text), Is.EqualTo(new[] {"English", "Русский"}));
            // Only the current language, English, is marked as selected.
            Assert.That(languages.Select(l => l.SelectedLanguageImage.gameObject.activeSelf), Is.EqualTo(new[] {true, false}));
            languages[1].ItemClick();
            Assert.That(languages[1].SelectedLanguageImage.gameObject.activeSelf, Is.True);
            Assert.That(MissionTask(), Is.EqualTo("Убейте всех врагов"));

            // Nothing clears PlayerPrefs before the reload, so the language and volume read back
            // have outlived DestroyEverything.
            DestroyEverything();
            yield return LoadMenu();
            Assert.That(MissionTask(), Is.EqualTo("Убейте всех врагов"));
            Assert.That(Global<ISoundManager>().GetMusicVolume(), Is.EqualTo(0.2f));
            ((HomeView) Scene<IHomeView>()).OptionsClick();
            Assert.That(((OptionsView) Scene<IOptionsView>()).MusicSlider.value, Is.EqualTo(0.2f));
        }

        private static IEnumerable<string> Offers(IAPView shop)
        {
            // Without the include-inactive flag, only the active IAPItems count, which are the
            // open tab's offers.
            return shop.GetComponentsInChildren<IAPItem>().Select(i => i.curId);
        }

        private static string MissionTask()
        {
            // Opens the missions view and returns its task text, which follows the chosen
            // language.
            var missions = (MissionsView) Scene<IMissionsView>();
            missions.Open();
            return missions.TaskText.text;
        }

        /// <summary>
        /// The menu loaded again after a won round of the line, as the round leaves it.
        /// </summary>
        private static IEnumerator BackFromRound(int roundId, int lineId)
        {
            // Records a won round so that loading Menu behaves as a return from it; the reward of
            // zeros adds nothing.
            var stash = Global<IInfoStashManager>();
            stash.SetRoundID(roundId);
            stash.SetLineID(lineId);
            stash.SetRoundStatus(RoundStatus.Win);
            stash.SetRewardForRound(new MissionReward(0, 0, 0, 0, 0, 0, 0, 0));
            yield return Load("Menu");
            // The limited offer opens the frame after the load and its timer ticks every half second.
            yield return Frames(40);
        }
    }
}
