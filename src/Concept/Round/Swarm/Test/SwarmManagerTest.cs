/*
 * Play-mode tests that load a test scene, spawn enemies through the swarm manager and wait until
 * they reach trigger volumes placed in the scene. Each test calls MockTestInfrastructure, then
 * LoadScene, then resolves beans from the scene context. The pool mock hands out the scene's
 * pre-placed enemies in order through a shared counter that MockTestInfrastructure resets, and the
 * scenario mock reports the scene's target transform as the enemy goal. Each test waits until the
 * expected number of enemies enters the trigger, and some add assertions on movement, player hits
 * and pooling.
 */
using System.Collections;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NSubstitute.Core;
using NUnit.Framework;
using UnityEngine;
using static UnityEngine.Object;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Swarm.Test
{
    public class SwarmManagerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// Number of pool requests served so far, which is also the index of the next enemy handed
        /// out.
        /// </summary>
        private int               getObjectsCount;
        private SwarmManagerTestStuff testStuff;

        private SwarmManagerTestStuff TestStuff
        {
            get
            {
                // Unity's null check also treats a destroyed object as null, so after a scene
                // reload the instance is looked up again.
                if (testStuff == null)
                    testStuff = FindObjectOfType<SwarmManagerTestStuff>();

                return testStuff;
            }
        }

        protected override string SceneName => "SwarmManagerTestScene";

        [UnityTest]
        public IEnumerator Spawn_And_Move_Swarm()
        {
            MockTestInfrastructure();
            //Arrange
            yield return LoadScene();
            var swarmManager = context.GetBean<ISwarmManager>();
            swarmManager.SpawnEnemy("BaseEnemy", Vector3.zero, Quaternion.identity, 20);

            // The test finishes once all 20 spawned enemies have entered this trigger.
            var trigger = FindObjectOfType<SwarmManagerTestTrigger>();

            //Act
            while (trigger.EnteredEnemies.Count != 20)
                yield return new WaitForSeconds(Time.deltaTime);
        }

        [UnityTest]
        public IEnumerator Avoid_Collision_In_MobCircle()
        {
            MockTestInfrastructure();
            //Arrange
            yield return LoadScene();
            var swarmManager = context.GetBean<ISwarmManager>();
            swarmManager.SpawnEnemy("BaseEnemy", Vector3.zero, Quaternion.identity, 20);

            var trigger = FindObjectOfType<SwarmManagerTestTrigger>();

            yield return new WaitForSeconds(Time.deltaTime);
            var hittables = FindObjectsOfType<Hittable>();
            hittables[0].gameObject.transform.position = Vector3.zero;

            var enemiesCount = 20;
            for (var i = 1; i < enemiesCount; i++)
            {
                // Enemy 0 sits at the origin and the other 19 are spaced 18 degrees apart on a
                // circle of radius 4.5, offset by π; for i = 1 the angle is π/10 + π, about 3.46
                // rad, and i = 10 lands at (4.5, 0, 0). The slot for i = 0, angle π, stays empty,
                // leaving a gap at (-4.5, 0, 0); the test finishes when exactly one enemy has
                // entered the trigger.
                var angle  = i * 2 * Mathf.PI / enemiesCount + Mathf.PI;
                var radius = 4.5f;
                hittables[i].transform.position = new Vector3(Mathf.Cos(angle),
                                                              0,
                                                              Mathf.Sin(angle))
                                                * radius;
            }

            //Act
            while (trigger.EnteredEnemies.Count != 1)
                yield return new WaitForSeconds(Time.deltaTime);
        }

        [UnityTest]
        public IEnumerator CancelAttack_Attack_Die()
        {
            MockTestInfrastructure();
            //Arrange
            yield return LoadScene();
            var swarmManager = context.GetBean<ISwarmManager>();
            swarmManager.SpawnEnemy("BaseEnemy", Vector3.zero, Quaternion.identity, 1);

            var playerMng = context.GetBean<IPlayerManager>();
            var poolMng   = context.GetBean<IPoolManager>();

            var trigger = FindObjectOfType<SwarmManagerTestTrigger>();

            while (trigger.EnteredEnemies.Count == 0)
                yield return new WaitForSeconds(Time.deltaTime);
            // For about five seconds, with deltaTime summed per wait, the enemy is hit with zero
            // damage every frame; afterwards it must lie within one unit of where it entered, and
            // the player must not have been hit.
            var time     = 0f;
            var startPos = trigger.EnteredEnemies[0].transform.position;
            while (time < 5f)
            {
                swarmManager.TransmitHit(trigger.EnteredEnemies[0], 0f, Vector3.zero);
                yield return new WaitForSeconds(Time.deltaTime);
                time += Time.deltaTime;
            }

            Assert.That(Vector3.Distance(startPos, trigger.EnteredEnemies[0].transform.position),
                        Is.LessThanOrEqualTo(1));
            playerMng.Received(0).HitPlayer(Arg.Any<float>(), Arg.Any<Vector3>());

            //Act
            yield return new WaitForSeconds(4f);

            //Assert
            playerMng.Received().HitPlayer(Arg.Any<float>(), Arg.Any<Vector3>());
            // Deals 1000 damage to every enemy in the trigger; five seconds later exactly one
            // object must have been returned to the pool with a delay.
            trigger.KillAll();
            yield return new WaitForSeconds(5f);
            poolMng.Received(1).ReturnToPoolWithDelay(Arg.Any<GameObject>(), Arg.Any<float>());
        }
        
        [UnityTest]
        public IEnumerator Avoid_Not_Walkable_Sector()
        {
            MockTestInfrastructure();
            //Arrange
            yield return LoadScene();
            var swarmManager = context.GetBean<ISwarmManager>();
            swarmManager.SpawnEnemy("BaseEnemy", Vector3.zero, Quaternion.identity, 20);
            // Places a dynamic obstacle at the position of the scene's dynamicObstacleTransform.
            swarmManager.AddDynamicObstacle(FindObjectOfType<SwarmManagerTestStuff>().dynamicObstacleTransform.position,1f);
            
            var mockedPathManager = FindObjectOfType<MockedPathManager>();
            // Switched on after spawning; from then on sector 1 is reported as an unwalkable
            // neighbour at (10, 0, 0).
            mockedPathManager.EnableNotWalkableSector = true;

            var trigger = FindObjectOfType<SwarmManagerTestTrigger>();

            while (trigger.EnteredEnemies.Count != 20)
                yield return new WaitForSeconds(Time.deltaTime);
            
            // Once all 20 enemies reach the target trigger, no sector trigger in the scene may
            // have recorded any enemy.
            var sectorCheckers = FindObjectsOfType<SwarmManagerSectorTrigger>();

            foreach (var sector in sectorCheckers)
            {
                Assert.That(sector.EnteredEnemies.Count, Is.EqualTo(0));
            }
        }

        /// <summary>
        /// Sets up the remote config, pool and scenario mocks; every test calls it before
        /// LoadScene. Remote config returns 1 for every double parameter.
        /// </summary>
        private void MockTestInfrastructure()
        {
            var remoteConfigManager = TestUtils.Mock<IRemoteConfigManager>();
            remoteConfigManager.GetDoubleValue(Arg.Any<RemoteConfigParameterName>())
                               .ReturnsForAnyArgs(1);

            // Reset so that each test hands out Enemies starting from index 0.
            getObjectsCount = 0;
            var poolManager = TestUtils.Mock<IPoolManager>();
            poolManager.GetFromPool(Arg.Any<GameObject>(),
                                    Arg.Any<Vector3>(),
                                    Arg.Any<Quaternion>())
                       .Returns(TestGetFromPool);

            // The target is read from the scene at call time, so it follows TargetTransform if
            // that moves.
            var scenarioManager = TestUtils.Mock<IScenarioManager>();
            scenarioManager.GetEnemyTargetPosition()
                           .Returns(info => FindObjectOfType<SwarmManagerTestStuff>()
                                       .TargetTransform.position);
        }

        /// <summary>
        /// Serves pool requests from TestStuff.Enemies in order and activates each one; the counter
        /// is incremented first, so the first call returns Enemies[0]. Enemies must hold at least
        /// as many objects as are requested, for example 20 in the 20-enemy tests.
        /// </summary>
        private GameObject TestGetFromPool(CallInfo callInfo)
        {
            getObjectsCount++;
            var enemy = TestStuff.Enemies[getObjectsCount - 1];
            enemy.SetActive(true);
            return enemy;
        }
    }
}
