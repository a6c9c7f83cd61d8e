/*
 * Play-mode test for GameStatusManager's counters. It loads the test scene and resolves the
 * manager through its interface. It checks that both counters start at zero. It then reports three
 * kills and three headshots and expects each count to be 3. The three enemy names differ, but each
 * call adds exactly one.
 */
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using System.Collections;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.GameStatus.Test
{
    public class GameStatusManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "GameStatusManagerTestScene";

        [UnityTest]
        public IEnumerator GameStatusManager_KillCount_And_HeadshotCount_Works()
        {
            yield return LoadScene();
            // The manager is resolved through the scene context's IGameStatusManager binding.
            IGameStatusManager gameStatusManager = context.GetBean<IGameStatusManager>();

            Assert.AreEqual(gameStatusManager.GetHeadshotCount(), 0);
            Assert.AreEqual(gameStatusManager.GetKillCount(), 0);

            gameStatusManager.EnemyKilled("TestEnemy1");
            gameStatusManager.EnemyKilled("TestEnemy2");
            gameStatusManager.EnemyKilled("TestEnemy3");

            // Three EnemyKilled calls, so the kill count should be 3.
            Assert.AreEqual(gameStatusManager.GetKillCount(), 3);

            gameStatusManager.HeadshotPerformed("TestEnemy1");
            gameStatusManager.HeadshotPerformed("TestEnemy2");
            gameStatusManager.HeadshotPerformed("TestEnemy3");

            Assert.AreEqual(gameStatusManager.GetHeadshotCount(), 3);
        }
    }
}
