/*
 * Play-mode tests for the daily tasks manager, run by loading a test scene. Each test stubs the
 * preference and time mocks before LoadScene, so the stubs are in place when the scene builds the
 * manager, then takes the manager from the context and checks it. The first test covers two cases:
 * a fresh set is generated and saved when the last refresh was a day ago, and a stored set is
 * loaded when the refresh is current. The second test covers progress counting and reward payout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using NSubstitute;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.DailyTasks.Test
{
    public class DailyTasksManagerTest : Brarorix.Injectro.Test.Integration.BaseLoadSceneForTest
    {
        protected override string SceneName => "DailyTasksManagerTestScene";
        
        [UnityTest]
        public IEnumerator Load_And_Save_Tasks()
        {
            var preferenceManager = TestUtils.Mock<IPreferenceManager>();
            var timeManager = TestUtils.Mock<ITimeManager>();
            
            // date is okay
            timeManager.GetCurrentDateTime().Returns(DateTime.Now);
            //last time refreshed was yesterday
            preferenceManager.LoadValue<DateTime>("LastRefreshDailyTasks", Arg.Any<DateTime>())
                .Returns(DateTime.Now.AddDays(-1));

            DailyTask[] savedTasks = null;
            // Captures the array the manager saves under this key. In NSubstitute's call info,
            // index 1 is the second argument of SaveValue.
            preferenceManager.When(manager =>
                manager.SaveValue("LastDailyTasksKey", Arg.Any<DailyTask[]>()))
                .Do(info => savedTasks = (DailyTask[])info[1]);

            yield return LoadScene();

            var dailyTasksManager = context.GetBean<IDailyTasksManager>();
            var generateTasks = dailyTasksManager.GetCurrentTasks();
            Assert.That(generateTasks.Length, Is.EqualTo(10));
            // NUnit compares arrays element by element, so this checks that the saved array holds
            // the same tasks the manager returns.
            Assert.That(savedTasks, Is.EqualTo(generateTasks));
            
            // Re-stubbing with the current time makes the refresh look already done, so the second
            // load is expected to read the stored tasks instead of generating new ones.
            preferenceManager.LoadValue<DateTime>("LastRefreshDailyTasks", Arg.Any<DateTime>())
                .Returns(DateTime.Now);
            preferenceManager.LoadValue<DailyTask[]>("LastDailyTasksKey", Arg.Any<DailyTask[]>())
                .Returns(new[]
                {
                    new DailyTask { TaskType = DailyTaskType.KillMobs },
                    new DailyTask { TaskType = DailyTaskType.KillMobs },
                    new DailyTask { TaskType = DailyTaskType.KillMobs },
                });
            
            yield return LoadScene();

            dailyTasksManager = context.GetBean<IDailyTasksManager>();
            generateTasks = dailyTasksManager.GetCurrentTasks();
            // Three tasks are expected, matching the stubbed stored array rather than the ten
            // generated earlier.
            Assert.That(generateTasks.Length, Is.EqualTo(3));
        }

        [UnityTest]
        public IEnumerator Perform_And_Take_Rewards()
        {
            var preferenceManager = TestUtils.Mock<IPreferenceManager>();
            var timeManager = TestUtils.Mock<ITimeManager>();
            
            // date is okay
            timeManager.GetCurrentDateTime().Returns(DateTime.Now);
            //last time refreshed was yesterday
            preferenceManager.LoadValue<DateTime>("LastRefreshDailyTasks", Arg.Any<DateTime>())
                .Returns(DateTime.Now.AddDays(-1));

            yield return LoadScene();
            
            var dailyTasksManager = context.GetBean<IDailyTasksManager>();
            // The goods manager comes from the context as a mock, so reward payouts can be checked
            // with Received.
            var mockGoodsManager = context.GetBean<IGoodsManagerForMock>();
            var tasks = dailyTasksManager.GetCurrentTasks();
            foreach (var dailyTask in tasks)
            {
                Assert.That(dailyTask.CurrentCount, Is.EqualTo(0));
            }
            
            // The test expects only the second task to count kills, and the third task to count
            // spent energy.
            dailyTasksManager.EnemyKilled();
            Assert.That(tasks[0].CurrentCount, Is.EqualTo(0));
            Assert.That(tasks[1].CurrentCount, Is.EqualTo(1));
            Assert.That(tasks[2].CurrentCount, Is.EqualTo(0));

            dailyTasksManager.EnergySpend(5);
            Assert.That(tasks[0].CurrentCount, Is.EqualTo(0));
            Assert.That(tasks[1].CurrentCount, Is.EqualTo(1));
            Assert.That(tasks[2].CurrentCount, Is.EqualTo(5));

            // Without a cap the count would be 5 + 100 = 105; the test expects it to stop at 10.
            dailyTasksManager.EnergySpend(100);
            Assert.That(tasks[2].CurrentCount, Is.EqualTo(10));

            dailyTasksManager.TakeTaskReward(tasks[2]);
            // Taking the third task's reward is expected to grant 10 crystals.
            mockGoodsManager.Received().GiveUniversalReward(GoodsType.Crystalls, 10);
        }
    }
}
