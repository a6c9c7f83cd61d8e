/*
 * Play mode test that loads the daily reward scene with mocked time and preference managers and
 * checks RewardAvalible against the stored last claim time.
 */
using System.Collections;
using System.Collections.Generic;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using Brarorix.Concept.Common.TestHelpers;
using System;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Preference;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Ads;

namespace Brarorix.Concept.Menu.DailyReward.Test {
    public class DailyRewardManagerTest : BaseLoadSceneForTest {
        protected override string SceneName => "DailyRewardTestScene";

        [UnityTest]
        public IEnumerator DailRewardManager_Check_Avaliable_Works() {
            var timeManagerSubstitute = TestUtils.Mock<ITimeManager>();
            var preferenceManager = TestUtils.Mock<IPreferenceManager>();
            // Every DateTime load returns the time of the call, so the last claim always looks as
            // if it was just made.
            preferenceManager.LoadValue(Arg.Any<string>(), Arg.Any<DateTime>()).Returns((info) => DateTime.Now);

            yield return LoadScene();

            var dailyRewardManager = context.GetBean<IDailyRewardManager>();
            timeManagerSubstitute.GetCurrentDateTime().Returns((info) => DateTime.Now);
            // A gap of almost zero is not more than one day, so no reward is available.
            Assert.IsFalse(dailyRewardManager.RewardAvalible());

            // A gap of 1.1 days exceeds the one-day threshold.
            timeManagerSubstitute.GetCurrentDateTime().Returns((info) => DateTime.Now.AddDays(1.1));
            Assert.IsTrue(dailyRewardManager.RewardAvalible());
        }
    }
}
