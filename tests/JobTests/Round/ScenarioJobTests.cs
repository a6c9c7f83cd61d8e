/*
 * Checks the scenario manager's steps by adding wait tasks to it at run time and feeding its
 * events processor by hand, with the swarm and path managers replaced by substitutes. LoadRound
 * captures the callback passed to the path manager's async rebuild, so each test adds its tasks
 * first and then calls mapReady to start the scenario. Results are read back from the global info
 * stash as the round status and the reward.
 */
using System;
using System.Collections;
using System.Linq;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Scenario.Tasks;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using UnityEngine.UI;

namespace Brarorix.JobTests.Round
{
    /// <summary>
    /// The scenario's rules through the round scene as the host composes it, its scenario from the
    /// round's settings: steps in order, each waiting for its events, and the round ended once by
    /// the waits on the scenario manager.
    /// </summary>
    public class ScenarioJobTests : JobTest
    {
        /// <summary>
        /// Swarm substitute, made anew by each LoadRound, so spawns are recorded rather than
        /// performed.
        /// </summary>
        private ISwarmManager swarmManager;
        /// <summary>
        /// The completion callback captured from RebuildMapAsync; calling it stands in for the map
        /// being done.
        /// </summary>
        private Action mapReady;

        [UnityTest]
        public IEnumerator R9_steps_wait_for_kills_by_type_headshots_and_timeout_then_the_round_is_won_with_its_reward()
        {
            yield return LoadRound();
            var scenario = Scenario();
            var headshots = Add<WaitKillTask>(scenario.transform);
            // The first added step waits for two headshots on BaseEnemy; the second waits for one
            // kill with a 0.5 s timeout, and no kill is sent during it.
            JsonUtility.FromJsonOverwrite("{\"count\":2,\"enemyType\":\"BaseEnemy\",\"headshotsOnly\":true}", headshots);
            JsonUtility.FromJsonOverwrite("{\"count\":1,\"timeout\":0.5}", Add<WaitKillTask>(scenario.transform));
            mapReady();

            var gameView = Scene<IGameView>().GetGameObject();
            var message = gameView.GetComponentsInChildren<Text>(true).First(text => text.name == "messageText");
            Assert.That(gameView.activeSelf, Is.True);
            Assert.That(message.text, Is.EqualTo("Kill all the enemies"));
            // The round's own first step spawns three BaseEnemy at (0, 0, 12), before the added
            // tasks, and must do so exactly once.
            swarmManager.Received(1).SpawnEnemy("BaseEnemy", new Vector3(0, 0, 12), Arg.Any<Quaternion>(), 3, Arg.Any<string>());
            var events = scenario.GetEventsProcessor();
            events.EnemyKilled("BaseEnemy");
            events.EnemyKilled("BaseEnemy");
            // The message is taken down after its 3 s; the next kill comes too late for a multikill.
            yield return new WaitForSeconds(3.5f);
            Assert.That(message.gameObject.activeSelf, Is.False);
            events.EnemyKilled("BaseEnemy");
            // A headshot on another type does not count toward the step, and one headshot on
            // BaseEnemy leaves the two-headshot step running.
            events.HeadshotPerformed("Other");
            events.HeadshotPerformed("BaseEnemy");
            Assert.That(headshots.IsRunning, Is.True);
            events.HeadshotPerformed("BaseEnemy");
            // The second headshot ends that step, and no reward is stored yet because the timed
            // step is still running.
            Assert.That(headshots.IsRunning || Global<IInfoStashManager>().GetRewardForRound() != null, Is.False);

            yield return new WaitForSeconds(0.6f);
            var reward = Global<IInfoStashManager>().GetRewardForRound();
            Assert.That(Global<IInfoStashManager>().GetRoundStatus(), Is.EqualTo(RoundStatus.Win));
            // The reward counts all three headshot events, the one on Other included, and 2
            // multikills for the first two kills.
            Assert.That(new[] {reward.KillCount, reward.KillPoints, reward.HeadShotsCount, reward.MultikillCount}, Is.EqualTo(new[] {3, 3, 3, 2}));
            Assert.That(gameView.activeSelf, Is.False);
        }

        [UnityTest]
        public IEnumerator R9_a_bad_wait_loses_the_round_once_and_the_result_scene_follows()
        {
            yield return LoadRound();
            // A single wait of 0.5 s whose end counts as bad, which the next assertions show as a
            // loss.
            JsonUtility.FromJsonOverwrite("{\"time\":0.5,\"GoodWaitCondition\":false}", Scenario().gameObject.AddComponent<WaitTimeTask>());
            mapReady();
            yield return new WaitForSeconds(0.6f);
            Assert.That(Global<IInfoStashManager>().GetRoundStatus(), Is.EqualTo(RoundStatus.Lose));
            Assert.That(Scene<IGameView>().GetGameObject().activeSelf, Is.False);

            // The scenario's end would win, but the round is over.
            for (int i = 0; i < 3; i++)
            {
                Scenario().GetEventsProcessor().EnemyKilled("BaseEnemy");
            }

            Assert.That(Global<IInfoStashManager>().GetRoundStatus(), Is.EqualTo(RoundStatus.Lose));
            yield return new WaitForSeconds(3.5f);
            // 3.5 s after the loss the result step has taken the game to the menu scene.
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo("Menu"));
        }

        private static ScenarioManager Scenario()
        {
            // The concrete manager is needed for its transform, its game object and its events
            // processor.
            return (ScenarioManager) Scene<IScenarioManager>();
        }

        /// <summary>
        /// The round and its location as a mission started from the menu loads them; the path map waits
        /// for the test.
        /// </summary>
        private IEnumerator LoadRound()
        {
            // Cleared so the wait below sees only the callback from this load.
            mapReady = null;
            swarmManager = Substitute.For<ISwarmManager>();
            Mocks.Add(swarmManager);
            var pathManager = Substitute.For<IPathManager>();
            Mocks.Add(pathManager);
            // A load reports done at once by invoking its second argument, while a rebuild only
            // stores its callback, which leaves the scenario waiting until a test calls mapReady.
            pathManager.WhenForAnyArgs(manager => manager.LoadMapAsync(null, null)).Do(info => ((Action) info[1])());
            pathManager.WhenForAnyArgs(manager => manager.RebuildMapAsync(Vector3.zero, null)).Do(info => mapReady = (Action) info[1]);
            yield return LoadComposed("InitScene");
            yield return Load("RoundMainT1_1");
            yield return Load("LocationSceneAlpha", LoadSceneMode.Additive);
            // Continues once the round has asked for a rebuild, bounded by 30 frames.
            yield return Frames(30, () => mapReady != null);
        }
    }
}
