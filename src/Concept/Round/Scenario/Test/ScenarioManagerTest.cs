/*
 * Play-mode tests that load a test scene, move one prepared scenario's children and wait-task
 * components under the scene's ScenarioManager, and then drive that scenario by feeding events
 * through its events processor. PrepareForScenario creates substitutes for the player,
 * scene-loading, path and remote-config managers before LoadScene runs. It captures the callbacks
 * those substitutes receive and fires them by hand after the location scene is loaded additively,
 * so the scenario starts without real scene or map loading. Each test then checks calls on the
 * managers: spawns with exact counts, moves, camera modes, messages, rewards, and either
 * SetRoundStatus(Win) or a single Close on the game view.
 */
using System;
using System.Collections;
using System.Reflection;
using NSubstitute;
using NUnit.Framework;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Scenario.Test
{
    /// <summary>
    /// LoadScene, context and Mocks used below are inherited from this base class, not declared
    /// here.
    /// </summary>
    public class ScenarioManagerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// Loaded additively in PrepareForScenario and then reported to the captured scene listener
        /// as a freshly loaded scene.
        /// </summary>
        private const string LocationSceneName = "ScenarioManagerTestLocation";

        /// <summary>
        /// Reassigned by every PrepareForScenario call: loadSceneManager and playerManager are
        /// substitutes built there, while infoStashManager, cameraManager, swarmManager and
        /// gameView are read from context after the scene loads.
        /// </summary>
        private ILoadSceneManager loadSceneManager;
        private ISwarmManager swarmManager;
        private IPlayerManager playerManager;
        private ICameraManager cameraManager;
        private ScenarioManager scenarioManager;
        private IInfoStashManager infoStashManager;
        private IGameView gameView;
        /// <summary>
        /// Only the boss test assigns this, and it does so before PrepareForScenario so that its
        /// When/Do hooks exist before the scene is loaded.
        /// </summary>
        private IBossManager bossManager;
        private IRemoteConfigManager remoteConfigManager;

        protected override string SceneName => "ScenarioManagerTestScene";

        [UnityTest]
        public IEnumerator Scenario_Spawn_And_WaitKillEnemies()
        {
            // Index 0 picks the first Transform in ScenarioManagerTestStuff.Scenarios, so the
            // scene's scenario list decides what each test exercises.
            yield return PrepareForScenario(0);

            // The fourth SpawnEnemy argument is matched exactly, so this checks one spawn call
            // carrying 10; the ten kill events that follow must satisfy the scenario before the
            // second spawn, which carries 5.
            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 10, Arg.Any<string>());
            for (int i = 0; i < 10; ++i)
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);

            // No yield comes between the kills and this check, so the second spawn has to happen
            // synchronously inside the EnemyKilled calls.
            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 5, Arg.Any<string>());

            // WaitForSeconds follows Time.timeScale, so the 1.1 s here is scaled game time, not
            // real time.
            yield return new WaitForSeconds(1.1f);
            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_Move_And_WaitMove()
        {
            yield return PrepareForScenario(1);

            // Received() without a count accepts any number of MoveOnRoute calls, as long as there
            // is at least one.
            playerManager.Received().MoveOnRoute(Arg.Any<Transform[]>());
            scenarioManager.GetEventsProcessor().PlayerReachedFinalRoutePoint();
            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator Scenario_WaitHP()
        {
            yield return PrepareForScenario(2);

            // The player substitute reports 100 HP from GetCurrentPlayerHP; these events drop the
            // value to 70 and then raise it to 90 before the ten kills that should end the round
            // with Close.
            scenarioManager.GetEventsProcessor().PlayerHPChanged(70);
            scenarioManager.GetEventsProcessor().PlayerHPChanged(90);
            for (int i = 0; i < 10; ++i)
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);

            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator Scenario_WaitGlobalPlayerDie()
        {
            yield return PrepareForScenario(3);

            // Scenario 3 needs 30 kills before a spawn of 1, and only the PlayerDie event
            // afterwards should close the view.
            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 30, Arg.Any<string>());
            for (int i = 0; i < 30; ++i)
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 1, Arg.Any<string>());
            scenarioManager.GetEventsProcessor().PlayerDie();
            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator Scenario_WaitGlobalScearioEnd_Or_PlayerDie_Condition1()
        {
            // Scenarios 4 and 5 start the same way, with 11 kills and then a move; this one ends
            // by reaching the route end (win), and the next one ends by player death (Close).
            yield return PrepareForScenario(4);

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 11, Arg.Any<string>());
            for (int i = 0; i < 11; ++i)
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);

            playerManager.Received().MoveOnRoute(Arg.Any<Transform[]>());
            scenarioManager.GetEventsProcessor().PlayerReachedFinalRoutePoint();
            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_WaitGlobalScearioEnd_Or_PlayerDie_Condition2()
        {
            yield return PrepareForScenario(5);

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 11, Arg.Any<string>());
            for (int i = 0; i < 11; ++i)
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);

            playerManager.Received().MoveOnRoute(Arg.Any<Transform[]>());
            scenarioManager.GetEventsProcessor().PlayerDie();
            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator Scenario_GlobalWait_And_Win()
        {
            yield return PrepareForScenario(6);

            // No events are sent, so only the passing of scaled time can end this scenario.
            yield return new WaitForSeconds(1.1f);
            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_GlobalWait_And_Lose()
        {
            yield return PrepareForScenario(7);

            yield return new WaitForSeconds(1.1f);
            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator Scenario_SpawnEnemies_And_LoseHP()
        {
            yield return PrepareForScenario(8);

            // Spawns of 1, 2 and 3 alternate with HP reports of 95, 85 and 80, and each wave's
            // kills must come in before the next spawn is checked.
            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 1, Arg.Any<string>());
            scenarioManager.GetEventsProcessor().PlayerHPChanged(95);
            for (int i = 0; i < 1; ++i)
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 2, Arg.Any<string>());
            scenarioManager.GetEventsProcessor().PlayerHPChanged(85);
            for (int i = 0; i < 2; ++i)
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);

            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 3, Arg.Any<string>());
            scenarioManager.GetEventsProcessor().PlayerHPChanged(80);

            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator Scenario_Wait_Kill_Enemy_Type()
        {
            yield return PrepareForScenario(11);

            // The five kills with an empty type must not count, as the DidNotReceive check proves,
            // and only the five "TestEnemy" kills complete the wait.
            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 5, Arg.Any<string>());
            for (int i = 0; i < 5; ++i)
                scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            infoStashManager.DidNotReceive().SetRoundStatus(RoundStatus.Win);

            for (int i = 0; i < 5; ++i)
                scenarioManager.GetEventsProcessor().EnemyKilled("TestEnemy");
            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_Wait_Headshot_Enemy_Type()
        {
            yield return PrepareForScenario(12);

            // Same check as the kill-type test, but counting headshots: untyped headshots must not
            // finish the wait, while "TestEnemy" headshots must.
            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 5, Arg.Any<string>());
            for (int i = 0; i < 5; ++i)
                scenarioManager.GetEventsProcessor().HeadshotPerformed(string.Empty);
            infoStashManager.DidNotReceive().SetRoundStatus(RoundStatus.Win);

            for (int i = 0; i < 5; ++i)
                scenarioManager.GetEventsProcessor().HeadshotPerformed("TestEnemy");
            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_Wait_Headshot()
        {
            yield return PrepareForScenario(13);

            // Here untyped headshots do count, so five of them are enough to win.
            swarmManager.Received(1).SpawnEnemy(Arg.Any<string>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>(), 5, Arg.Any<string>());
            for (int i = 0; i < 5; ++i)
                scenarioManager.GetEventsProcessor().HeadshotPerformed(string.Empty);
            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Scenario_MissionRewards()
        {
            yield return PrepareForScenario(14);

            // Five kills sent back to back, with no yield between them, plus one headshot should
            // give KillPoints 5, MultikillCount 5 and HeadShotsPoints 1.
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);

            scenarioManager.GetEventsProcessor().HeadshotPerformed(string.Empty);



            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
            // The reward is set when the round is won, so the call already made is checked.
            infoStashManager.Received().SetRewardForRound(Arg.Is<MissionReward>(reward =>
                reward.HeadShotsPoints == 1 && reward.KillPoints == 5 && reward.MultikillCount == 5));
        }

        [UnityTest]
        public IEnumerator Scenario_MissionRewards_Fail_Multikill()
        {
            yield return PrepareForScenario(14);

            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);

            // The 3.5 s gap breaks the streak: with 2 kills before it and 3 after, KillPoints
            // stays 5 but MultikillCount is expected to be 3, the length of the streak after the
            // gap.
            yield return new WaitForSeconds(3.5f);

            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            scenarioManager.GetEventsProcessor().HeadshotPerformed(string.Empty);

            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
            infoStashManager.Received().SetRewardForRound(Arg.Is<MissionReward>(reward =>
                reward.HeadShotsPoints == 1 && reward.KillPoints == 5 && reward.MultikillCount == 3));
        }

        [UnityTest]
        public IEnumerator Scenario_WriteMessageActionTask()
        {
            // Created through TestUtils.Mock before the scene loads, like the boss manager, so
            // that the scene's objects are given this substitute.
            IGameUIController gameUIController = TestUtils.Mock<IGameUIController>();
            yield return PrepareForScenario(15);

            // Both the text and the second argument are matched exactly, and exactly one call is
            // allowed.
            gameUIController.Received(1).ShowMessage("Hey!", 1);
        }

        [UnityTest]
        public IEnumerator Scenario_SwapCamera_And_Wait()
        {
            yield return PrepareForScenario(9);

            // Mode "1" is expected right after start, and "2" only after about a second of scaled
            // time has passed.
            cameraManager.Received(1).SetMode("1");

            yield return new WaitForSeconds(1.1f);

            cameraManager.Received(1).SetMode("2");

            yield return new WaitForSeconds(1.1f);

            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator Scenario_Spawn_DoAction_Move_Die_Boss()
        {
            bossManager = TestUtils.Mock<IBossManager>();
            bool bossSpawned = false;
            // Each When/Do hook below records into a local variable, because the boss steps run
            // over several frames and the test can only observe them by polling after frame waits.
            bossManager.When(manager => manager.SpawnBoss(Arg.Any<BaseBoss>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>()))
                .Do((info) =>
                {
                    bossSpawned = true;
                });
            int actionCount = 0;
            bossManager.When(manager => manager.StartActionByID(Arg.Any<int>(), Arg.Any<int>()))
                .Do((info) =>
                {
                    // info[1] is the second argument of StartActionByID; later calls overwrite it,
                    // so the assertion sees the value from the most recent call.
                    actionCount = (int)info[1];
                });
            bool bossMoved = false;
            bossManager.When(manager => manager.MoveOnRoute(Arg.Any<Transform[]>())).Do((info) =>
            {
                bossMoved = true;
            });

            yield return PrepareForScenario(10);
            // Two end-of-frame waits give the scenario frames to advance to the boss spawn before
            // the flag is read.
            yield return TestUtils.WaitForEndFrames(2);
            Assert.That(bossSpawned, Is.EqualTo(true));

            yield return TestUtils.WaitForEndFrames(2);
            Assert.That(actionCount, Is.EqualTo(2));

            // Finishing the actions should lead on to the boss move; reaching the route end and
            // then boss death should close the view exactly once.
            scenarioManager.GetEventsProcessor().BossFinishActions();
            yield return TestUtils.WaitForEndFrames(2);
            Assert.That(bossMoved, Is.EqualTo(true));

            scenarioManager.GetEventsProcessor().BossReachedFinalRoutePoint();

            scenarioManager.GetEventsProcessor().BossDie();
            gameView.Received(1).Close();
        }

        [UnityTest]
        public IEnumerator KillWaitTask_Timeout()
        {
            yield return PrepareForScenario(16);

            // The kill wait in scenario 16 must end through its timeout within 0.5 s of scaled
            // time, since no kill events are sent.
            yield return new WaitForSeconds(0.5f);

            infoStashManager.Received().SetRoundStatus(RoundStatus.Win);
        }

        [UnityTest]
        public IEnumerator Set_GameObject_Active()
        {
            yield return PrepareForScenario(17);
            // GameObject.Find returns only active objects, so the object must start active; the
            // first kill deactivates it and the second reactivates it.
            GameObject gameObject = GameObject.Find("ObjectForTest");
            Assert.IsTrue(gameObject.activeInHierarchy);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            Assert.IsFalse(gameObject.activeInHierarchy);
            scenarioManager.GetEventsProcessor().EnemyKilled(string.Empty);
            Assert.IsTrue(gameObject.activeInHierarchy);
        }

        [TearDown]
        public void ResetTimeScale()
        {
            // Resets the time scale after every test, so a value left changed by one test does not
            // stretch or shrink the WaitForSeconds delays of the next.
            Time.timeScale = 1f;
        }

        private IEnumerator PrepareForScenario(int scenarioIndex)
        {

            remoteConfigManager = TestUtils.Mock<IRemoteConfigManager>();

            playerManager = Substitute.For<IPlayerManager>();
            Mocks.Add(playerManager);
            // The 100 HP baseline is what the HP-change events in the tests are measured against.
            playerManager.GetCurrentPlayerHP().Returns(100);

            loadSceneManager = Substitute.For<ILoadSceneManager>();
            Action<SceneEvent> sceneEvent = null;
            // The listener registered with Scene context is captured and invoked by hand later; if
            // LoadScene never registers one, sceneEvent stays null and the call after the additive
            // load throws.
            loadSceneManager.When(manager => manager.AddListener(Arg.Any<SceneEvent>(), Arg.Any<Action<SceneEvent>>(), EventContextType.Scene)).Do(
                (info) =>
                {
                    sceneEvent = (Action<SceneEvent>)info[1];
                });
            Mocks.Add(loadSceneManager);

            Action loadMapAction = null;
            Action rebuildMapAction = null;
            IPathManager pathManager = TestUtils.Mock<IPathManager>();
            // Both completion callbacks are stored instead of run, and are then invoked at the end
            // in load-then-rebuild order, so map loading completes instantly.
            pathManager.When(manager => manager.LoadMapAsync(Arg.Any<string>(), Arg.Any<Action>())).Do((info) =>
            {
                loadMapAction = (Action)info[1];
            });
            pathManager.When(manager => manager.RebuildMapAsync(Arg.Any<Vector3>(), Arg.Any<Action>())).Do((info) =>
            {
                rebuildMapAction = (Action)info[1];
            });

            // Every long remote-config value reads as 1, whatever parameter name is asked for.
            remoteConfigManager.GetLongValue(Arg.Any<RemoteConfigParameterName>()).Returns(1);
            // All substitutes must be in place before this load so that the scene's objects are
            // built against them.
            yield return LoadScene();

            infoStashManager = context.GetBean<IInfoStashManager>();
            cameraManager = context.GetBean<ICameraManager>();
            swarmManager = context.GetBean<ISwarmManager>();
            gameView = context.GetBean<IGameView>();

            // scenarioIndex must be within the Scenarios array, or this throws.
            Transform scenario = UnityEngine.Object.FindObjectOfType<ScenarioManagerTestStuff>().Scenarios[scenarioIndex];
            scenarioManager = UnityEngine.Object.FindObjectOfType<ScenarioManager>();
            scenarioManager.gameObject.SetActive(true);

            int childCount = scenario.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                // SetParent removes the child from the scenario and shifts the indices down, so
                // index 0 always takes the next child. For example, with 3 children the loop moves
                // the first one three times. childCount is read once beforehand because the live
                // count shrinks as children move.
                Transform child = scenario.GetChild(0);
                child.SetParent(scenarioManager.transform);
            }

            // Components cannot be moved between objects, so each wait task is re-added to the
            // manager by its runtime type and then filled in by reflection.
            BaseWaitTask[] waitTasks = scenario.GetComponents<BaseWaitTask>();
            foreach (BaseWaitTask item in waitTasks)
            {
                BaseWaitTask copy = (BaseWaitTask)scenarioManager.gameObject.AddComponent(item.GetType());
                CopyWaitTask(copy, item);
            }

            // An additive LoadScene finishes in a later frame, but GetSceneByName already returns
            // the scene handle, and the event is raised by hand with Additive mode.
            SceneManager.LoadScene(LocationSceneName, LoadSceneMode.Additive);
            Scene newScene = SceneManager.GetSceneByName(LocationSceneName);
            sceneEvent(new LoadSceneEvent { Mode = LoadSceneMode.Additive, Scene = newScene });

            loadMapAction();
            rebuildMapAction();
        }

        private void CopyWaitTask(BaseWaitTask copy, BaseWaitTask original)
        {
            // This is the same runtime type as the original, since the copy was added with
            // item.GetType().
            Type newType = copy.GetType();
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            // Only writable properties are set, and values are assigned directly, so
            // reference-type values end up shared between the copy and the original.
            foreach (PropertyInfo property in newType.GetProperties(flags))
            {
                if (property.CanWrite)
                {
                    property.SetValue(copy, property.GetValue(original, null), null);
                }
            }
            // GetFields with NonPublic does not return private fields declared in base classes, so
            // only fields declared or inherited as non-private on the copy's type are copied.
            foreach (FieldInfo field in newType.GetFields(flags))
            {
                field.SetValue(copy, field.GetValue(original));
            }

            // GoodWaitCondition is assigned directly as well, outside of the reflection loops.
            copy.GoodWaitCondition = original.GoodWaitCondition;
        }
    }
}
