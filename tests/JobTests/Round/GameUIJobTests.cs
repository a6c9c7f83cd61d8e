/*
 * Checks the danger indicators of the round's game view against a mocked swarm. Every enemy ID
 * comes back as in radius, each placed at a position from a local dictionary that the test edits
 * between frames. With the camera facing forward, an enemy out of view gets an indicator whose
 * alpha falls with distance and whose angle points toward it. An enemy behind the camera also
 * turns on the turn button.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Round
{
    /// <summary>
    /// The game screen's danger indicators, in the round scene as the host composes it.
    /// </summary>
    public class GameUIJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator R11_enemies_out_of_sight_get_indicators_toward_them_and_one_behind_the_turn_button()
        {
            var enemies = new Dictionary<int, Vector3> {{0, Vector3.forward * 5}, {1, Vector3.right * 10}, {2, Vector3.back * 20}};
            var swarmManager = Substitute.For<ISwarmManager>();
            Mocks.Add(swarmManager);
            List<int> ids;
            // Argument 2, the out list, is filled with all current keys on every call, so a
            // removal from enemies shows up on the next frame.
            swarmManager.WhenForAnyArgs(manager => manager.GetEnemiesIDInRadius(default, default, out ids)).Do(info => info[2] = enemies.Keys.ToList());
            swarmManager.GetEnemyContainerInfoByID(Arg.Any<int>()).Returns(info =>
                new EnemyContainerInfo(new EnemyContainer {InitedObject = new GameObject {transform = {position = enemies[(int) info[0]]}}}));
            Mocks.Add(Substitute.For<IPlayerManager>());
            var cameraManager = Substitute.For<ICameraManager>();
            Mocks.Add(cameraManager);
            cameraManager.GetGameCameraForward().Returns(Vector3.forward);
            yield return LoadComposed("InitScene");
            yield return Load("RoundMainT1_1");
            yield return null;

            var gameView = Scene<IGameView>().GetGameObject().transform;
            var indicators = Shown(gameView).OrderBy(indicator => indicator.CanvasGroup.alpha).ToList();
            // Enemy 0, 5 units straight ahead, is in view and gets no indicator. Alpha is 1 - d /
            // 30, so 20 units behind gives 1/3 and 10 units to the right gives 2/3.
            Assert.That(indicators.Select(indicator => indicator.CanvasGroup.alpha), Is.EqualTo(new[] {1 - 20 / 30f, 1 - 10 / 30f}).Within(1e-4f));
            // Ordered by alpha, the enemy behind points at 180 degrees and the one to the right at
            // 270.
            Assert.That(indicators.Select(indicator => indicator.RectTransform.localEulerAngles.z), Is.EqualTo(new[] {180f, 270f}).Within(1e-2f));
            Assert.That(gameView.Find("turnButton").gameObject.activeSelf, Is.True);

            enemies.Remove(2);
            // (3, 0, 9) lies ahead of the forward camera, so no enemy is out of view any more.
            enemies[1] = Vector3.right * 3 + Vector3.forward * 9;
            yield return null;
            Assert.That(Shown(gameView), Is.Empty);
            Assert.That(gameView.Find("turnButton").gameObject.activeSelf, Is.False);
        }

        /// <summary>
        /// The indicators on the screen; the pool keeps the returned ones where they were, inactive.
        /// </summary>
        private static IEnumerable<DangerIndicator> Shown(Transform gameView)
        {
            // Collects inactive indicators too, then keeps only the active ones.
            return gameView.GetComponentsInChildren<DangerIndicator>(true).Where(indicator => indicator.gameObject.activeSelf);
        }
    }
}
