/*
 * Play mode test that walks the daily reward controller through claims using mocked time,
 * preferences, goods, weapons and items, and checks which good and amount are credited after each
 * claim. The expected money and crystal amounts rely on the reward data provided by
 * DailyRewardTestScene.
 */
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using UnityEngine.TestTools;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using System;

namespace Brarorix.Concept.Menu.DailyReward.Test {
    public class DailyRewardUIControllerTest : BaseLoadSceneForTest {
        protected override string SceneName => "DailyRewardTestScene";

        [UnityTest]
        public IEnumerator Try_Get_Reward() {
            var timeManagerSubstitute = TestUtils.Mock<ITimeManager>();
            timeManagerSubstitute.GetCurrentDateTime().Returns(DateTime.Now);

            var preferenceManager = TestUtils.Mock<IPreferenceManager>();
            var goodsManagerMock = TestUtils.Mock<IGoodsManagerForMock>();

            var weaponManagerMock = TestUtils.Mock<IWeaponManager>();
            weaponManagerMock.GetWeaponWithMaxUpgrades(Arg.Any<int>()).Returns(new WeaponConfig());

            var itemManagerMock = TestUtils.Mock<IItemManager>();
            itemManagerMock.GetItemConfig(Arg.Any<GoodsType>()).Returns(new ItemConfig());

            // No claim is stored and the state is the first week at day 0, so the first claim is
            // open at once.
            preferenceManager.LoadValue(Arg.Any<string>(), Arg.Any<DateTime>()).Returns((info) => DateTime.MinValue);
            preferenceManager.LoadValue(DailyRewardKeys.CurrentDayIndexKey, Arg.Any<int>()).Returns(0);
            preferenceManager.LoadValue(DailyRewardKeys.CurrentWeekIndexKey, Arg.Any<int>()).Returns(-1);

            yield return LoadScene();

            var dailyRewardUIController = context.GetBean<IDailyRewardUIController>();
            dailyRewardUIController.OnOpen();
            dailyRewardUIController.GetRewardButtonPressed();
            dailyRewardUIController.OnClose();
            // The first day of the first week is expected to credit 0 money.
            goodsManagerMock.Received(1).GiveUniversalReward(GoodsType.Money, 0);
            goodsManagerMock.ClearReceivedCalls();

            // The clock has not moved, so the countdown is close to a full day and this press
            // gives nothing.
            dailyRewardUIController.OnOpen();
            dailyRewardUIController.GetRewardButtonPressed();
            dailyRewardUIController.OnClose();

            goodsManagerMock.DidNotReceive().GiveUniversalReward(Arg.Any<GoodsType>(), Arg.Any<int>());

            //Only for first week(Because its dependent on random)
            for(int i = 1; i < 7; i++) {
                goodsManagerMock.ClearReceivedCalls();
                // Each pass moves the clock i days past the start plus real elapsed time, which
                // just clears the one-day cooldown. Day index i is expected to give i money.
                timeManagerSubstitute.GetCurrentDateTime().Returns(DateTime.Now.AddDays(i));
                dailyRewardUIController.OnOpen();
                dailyRewardUIController.GetRewardButtonPressed();
                dailyRewardUIController.OnClose();
                goodsManagerMock.Received(1).GiveUniversalReward(GoodsType.Money, i);
            }

            // The seventh claim rolled over into a week chosen by StartNewRandomWeek, and these
            // claims expect crystals equal to the day index, from 0 to 6.
            for(int i = 0; i < 7; i++) {
                goodsManagerMock.ClearReceivedCalls();
                // Offsets of 7 to 13 days keep each claim a little over one day after the previous
                // one.
                timeManagerSubstitute.GetCurrentDateTime().Returns(DateTime.Now.AddDays(7 + i));
                dailyRewardUIController.OnOpen();
                dailyRewardUIController.GetRewardButtonPressed();
                dailyRewardUIController.OnClose();
                goodsManagerMock.Received(1).GiveUniversalReward(GoodsType.Crystalls, i);
            }

        }
    }
}
