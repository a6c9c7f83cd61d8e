/*
 * Checks the menu's home features for a fresh player. PlayerPrefs are wiped before each test, and
 * LoadMenu reaches the menu with the tutorial marked as passed. The tests reach the loaded menu's
 * beans through Scene<T> and the longer-lived ones, such as goods and preferences, through
 * Global<T>, then call the views' click methods directly. The energy tests replace the game's
 * clock with a mock whose lambda reads a local now, so moving now moves game time. A
 * DestroyEverything in the middle of a test stands for a restart: it keeps PlayerPrefs but clears
 * mocks, so the clock is mocked again before reloading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.Crate;
using Brarorix.Concept.Menu.DailyReward;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.Home;
using Brarorix.Concept.Menu.Level;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Concept.Menu.Toolbar;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Concept.Round.UIPanel;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Menu
{
    /// <summary>
    /// The home jobs of the menu: level, energy, daily reward, crates, the reward pop-up, home, the
    /// toolbar, the back button and the yes/no dialog, each for a fresh player.
    /// </summary>
    public class HomeJobTests : JobTest
    {
        /// <summary>
        /// Runs before LoadMenu in each test, so nothing a previous test saved carries over.
        /// </summary>
        [SetUp]
        public void FreshPlayer()
        {
            PlayerPrefs.DeleteAll();
        }

        [UnityTest]
        public IEnumerator M1_experience_past_the_threshold_levels_up_refills_energy_gives_crystals_and_shows_it()
        {
            yield return LoadMenu();
            var energy = Scene<IEnergyManager>();
            // Energy starts full at 10. Spending 4 leaves 6, and the level-up below is expected to
            // refill it to 10.
            energy.ChangeEnergy(-4);
            var goods = Scene<IGoodsManager>();
            var crystalls = goods.Crystalls;

            // 120 experience takes a fresh player to level 2, which is expected to add 4 crystals
            // and open the level-up view as well.
            Scene<ILevelManager>().AddExp(120);

            Assert.That(Scene<ILevelManager>().GetLevel(), Is.EqualTo(2));
            Assert.That(energy.GetEnergyCount(), Is.EqualTo(10));
            Assert.That(goods.Crystalls, Is.EqualTo(crystalls + 4));
            Assert.That(Scene<ILevelUpView>().GetGameObject().activeSelf, Is.True);
            var display = Scene<IHomeView>().GetGameObject().GetComponentInChildren<LevelDisplay>(true);
            Assert.That(display.Level.text, Is.EqualTo("等级.2"));
            Assert.That(display.Progress.value, Is.EqualTo(10f));
        }

        [UnityTest]
        public IEnumerator M2_energy_is_spent_comes_back_every_five_minutes_across_a_restart_and_is_refilled()
        {
            var now = DateTime.Now;
            MockTime(() => now);
            yield return LoadMenu();
            Scene<IEnergyManager>().ChangeEnergy(-5);
            // Twelve minutes after spending 5 of 10, two five-minute refills give 7, and the next
            // refill is 3 minutes away, as the timer shows.
            now = now.AddMinutes(12);

            ((ToolbarView) Scene<IToolbarView>()).AddEnergyClick();
            var view = (EnergyView) Scene<IEnergyView>();
            Assert.That(view.EnergyText.text, Is.EqualTo("7/10"));
            Assert.That(view.TimerText.text, Is.EqualTo("03:00"));

            // Restart: objects and mocks are gone but PlayerPrefs stay, so MockTime is set again
            // before reloading and the energy spent is read back.
            DestroyEverything();
            MockTime(() => now);
            // Three more minutes, 15 in all since the spend, give the third refill: 8.
            now = now.AddMinutes(3);
            yield return LoadMenu();
            var energy = Scene<IEnergyManager>();
            Assert.That(energy.GetEnergyCount(), Is.EqualTo(8));
            // Raising the maximum and restoring fills energy to the new maximum, 12; with energy
            // full, no refill is pending.
            energy.IncreaseMaxEnergy();
            energy.RestoreEnergy();
            Assert.That(energy.GetEnergyCount(), Is.EqualTo(12));
            Assert.That(energy.GetTimeToNextEnergy(), Is.EqualTo(TimeSpan.Zero));
        }

        [UnityTest]
        public IEnumerator Energy_counts_no_refill_while_full_nor_back_when_the_clock_is_set_back()
        {
            var now = DateTime.Now;
            MockTime(() => now);
            yield return LoadMenu();
            var energy = Scene<IEnergyManager>();
            // An hour passes at full energy before the spend. Four minutes after spending 2,
            // energy is still 8 and the next refill is 1 minute away, so time spent full banks
            // nothing.
            now = now.AddHours(1);
            energy.ChangeEnergy(-2);
            now = now.AddMinutes(4);
            Assert.That(energy.GetEnergyCount(), Is.EqualTo(8));
            Assert.That(energy.GetTimeToNextEnergy(), Is.EqualTo(TimeSpan.FromMinutes(1)));

            // Setting the clock back two hours neither gives nor takes energy. After spending 1 to
            // reach 7, five minutes of the new time bring one back.
            now = now.AddHours(-2);
            energy.ChangeEnergy(-1);
            Assert.That(energy.GetEnergyCount(), Is.EqualTo(7));
            now = now.AddMinutes(5);
            Assert.That(energy.GetEnergyCount(), Is.EqualTo(8));
        }

        [UnityTest]
        public IEnumerator M3_the_daily_reward_opened_from_home_is_given_once_a_day()
        {
            yield return LoadMenu();
            var goods = Global<IGoodsManager>();
            var money = goods.Money;
            var home = (HomeView) Scene<IHomeView>();
            // A fresh player has an unclaimed reward, so home highlights it.
            Assert.That(home.DailyRewardHighlighter.activeSelf, Is.True);

            home.DailyRewardClick();
            var daily = (DailyRewardView) Scene<IDailyRewardView>();
            Assert.That(daily.GetComponentsInChildren<DayRewardUIItem>().Select(day => day.CurrentDayText.text),
                Is.EqualTo(new[] {"1", "2", "3", "4", "5", "6", "7"}));
            daily.GetRewardButtonPressed();
            Assert.That(goods.Money, Is.EqualTo(money + 100));
            var rewardView = (RewardView) Scene<IRewardView>();
            Assert.That(Shown(rewardView), Is.EqualTo(new[] {"100"}));
            rewardView.AcceptClick();

            // A second press on the same day gives nothing.
            daily.GetRewardButtonPressed();
            Assert.That(goods.Money, Is.EqualTo(money + 100));
            // Waiting just over a second lets the countdown tick, and the next reward is just
            // under a day away.
            yield return new WaitForSeconds(1.1f);
            Assert.That(daily.TimerText.text, Does.StartWith("23:59:"));
            daily.Close();
            Assert.That(home.DailyRewardHighlighter.activeSelf, Is.False);
        }

        [UnityTest]
        public IEnumerator M4_a_crate_gives_its_rewards_from_the_crate_database_and_shows_them()
        {
            yield return LoadMenu();
            var goods = Global<IGoodsManager>();
            var crystalls = goods.Crystalls;
            var crates = Scene<ICrateManager>();
            var rewardView = (RewardView) Scene<IRewardView>();

            // The first crate of a kind always holds a top reward.
            crates.OpenCrate(GoodsType.BronzeCrate);
            // The first bronze crate gives 5 crystals, shown as a single reward.
            Assert.That(goods.Crystalls, Is.EqualTo(crystalls + 5));
            Assert.That(Shown(rewardView), Is.EqualTo(new[] {"5"}));
            rewardView.AcceptClick();

            crates.OpenCrate(GoodsType.GoldCrate);
            // The gold crate shows three rewards, and the saved count of gold crates opened
            // becomes 1.
            Assert.That(Shown(rewardView).Length, Is.EqualTo(3));
            Assert.That(Global<IPreferenceManager>().LoadValue(KeysContainer.CratesKeys[GoodsType.GoldCrate], 0), Is.EqualTo(1));
        }

        [UnityTest]
        public IEnumerator M11_the_reward_pop_up_shows_each_rewards_icon_and_count()
        {
            yield return LoadMenu();
            var rewardView = (RewardView) Scene<IRewardView>();
            rewardView.OpenWithRewards(new Dictionary<GoodsType, int> {{GoodsType.Money, 50}, {GoodsType.BoughtWeapons, 1}});

            var items = rewardView.Content.GetComponentsInChildren<RewardUIItem>();
            // The items are expected in the order the dictionary was filled.
            Assert.That(items.Select(item => item.CountText.text), Is.EqualTo(new[] {"50", "1"}));
            Assert.That(items[0].Icon.sprite, Is.SameAs(Global<IItemManager>().GetItemConfig(GoodsType.Money).Icon));
            // A bought weapon's icon comes from the weapon manager, since GetItemConfig gives null
            // for that goods type.
            Assert.That(items[1].Icon.sprite, Is.SameAs(Global<IWeaponManager>().GetWeaponWithMaxUpgrades(1).Sprite));
            rewardView.AcceptClick();
            // Accepting closes the pop-up, and a single reward reopens it with one shown item.
            rewardView.OpenWithSingleReward(GoodsType.Crystalls, 3);
            Assert.That(Shown(rewardView), Is.EqualTo(new[] {"3"}));
        }

        [UnityTest]
        public IEnumerator M13_home_opens_with_the_toolbar_escape_goes_back_home_then_exits_and_yes_or_no_runs_the_answer()
        {
            yield return LoadMenu();
            var panels = Global<IPanelManager>();
            var home = (HomeView) Scene<IHomeView>();
            Assert.That(panels.GetCurrentOpenedContentView(), Is.SameAs(home));
            Assert.That(Scene<IToolbarView>().GetGameObject().activeSelf, Is.True);

            // Play makes the loadout the current content view, and Escape goes back to home.
            home.PlayClick();
            Assert.That(panels.GetCurrentOpenedContentView(), Is.SameAs(Scene<ILoadoutView>()));
            yield return PressEscape();
            Assert.That(panels.GetCurrentOpenedContentView(), Is.SameAs(home));
            // At home, a second Escape starts the exit flow; its log line is expected before the
            // key is pressed.
            LogAssert.Expect(LogType.Log, "MisatraSdkObject: androidinitExit asked (exit flow).");
            yield return PressEscape();

            var answers = new List<string>();
            var dialog = (YesOrNoPopupView) Scene<IYesOrNoPopupView>();
            // The arguments are the header, the message, the no action, the yes action and then a
            // yes label, so YesClick followed by NoClick records yes and then no.
            dialog.OpenWithMessage("Sure?", "Really?", () => answers.Add("no"), () => answers.Add("yes"), null, "Go");
            Assert.That(dialog.YesButtonText.text, Is.EqualTo("Go"));
            // The back key waits while a pop-up is open.
            yield return PressEscape();
            Assert.That(dialog.GetGameObject().activeSelf, Is.True);
            dialog.YesClick();
            dialog.OpenWithMessage("Sure?", "Really?", () => answers.Add("no"), () => answers.Add("yes"));
            dialog.NoClick();
            Assert.That(answers, Is.EqualTo(new[] {"yes", "no"}));
            // After both answers, no pop-up stays open and home is still the content view.
            Assert.That(panels.IsHaveOpenedPopup(), Is.False);
            Assert.That(panels.GetCurrentOpenedContentView(), Is.SameAs(home));

            // The flag picks the gems text and hides the no button, leaving a single choice.
            dialog.OpenNotEnoghCurrencyPopup(true);
            Assert.That(dialog.HeaderText.text, Is.EqualTo("Not enough gems"));
            Assert.That(dialog.NoButton.activeSelf, Is.False);
        }

        /// <summary>
        /// Only active reward items are read, in hierarchy order.
        /// </summary>
        private static string[] Shown(RewardView rewardView)
        {
            return rewardView.Content.GetComponentsInChildren<RewardUIItem>().Select(item => item.CountText.text).ToArray();
        }

        /// <summary>
        /// The key is held for exactly one frame and then released.
        /// </summary>
        private static IEnumerator PressEscape()
        {
            Input.SetKey(KeyCode.Escape, true);
            yield return null;
            Input.SetKey(KeyCode.Escape, false);
        }
    }
}
