/*
 * Play-mode tests for the player manager and for the rotation limiter. Each scene test stubs the
 * pool and scenario interfaces with NSubstitute, loads the test scene and then fetches
 * IPlayerManager from the context. The stubs look up PlayerManagerTestStuff only when they are
 * called, because its scene objects exist only after LoadScene. The stubs return the scene's own
 * player, ragdoll and weapon objects rather than new instances, so the assertions can inspect
 * those objects directly. One test raises Time.timeScale, and the TearDown method sets it back to
 * 1 after every test.
 */
using System.Collections;
using System.Collections.Generic;
using NSubstitute;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Weapons;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Player.Test
{
    public class PlayerManagerTest : BaseLoadSceneForTest
    {
        private bool sceneLoaded = false;
        private IScenarioManager scenarioManager = null;
        private IInventoryManager inventoryManager = null;

        protected override string SceneName => "PlayerManagerTestScene";

        private Transform testTransform;

        [UnityTest]
        public IEnumerator Invoke_PlayerManager_PlayerHPOperationsTest()
        {
            var poolManager = TestUtils.Mock<IPoolManager>();
            // Whatever prefab is requested, the positioned spawn returns the player already in the
            // scene. The lookup runs inside the lambda because the scene has not been loaded yet
            // when the stub is configured.
            poolManager.GetFromPool(Arg.Any<GameObject>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>()).Returns(info =>
            {
                var playerManagerTestStuff = GameObject.FindObjectOfType<PlayerManagerTestStuff>();
                return playerManagerTestStuff.ScenePlayer;
            });
            scenarioManager = TestUtils.Mock<IScenarioManager>();
            // The start point is also resolved at call time from the scene's test helper, for the
            // same reason.
            scenarioManager.GetPlayerStartTransform().Returns(info =>
            {
                var playerManagerTestStuff = GameObject.FindObjectOfType<PlayerManagerTestStuff>();
                return playerManagerTestStuff.SceneStartPoint;
            });
            yield return LoadScene();

            // HP trace asserted below: the player starts at 100, a hit of 20 leaves 80, healing 10
            // gives 90, and a heal of 10000000 is capped at the 100 maximum.
            var playerManager = context.GetBean<IPlayerManager>();
            //after start
            Assert.That(playerManager.GetCurrentPlayerHP(), Is.EqualTo(100));
            Assert.That(playerManager.IsPlayerAlive(), Is.EqualTo(true));
            //HitPlayer
            playerManager.HitPlayer(20, Vector3.zero);
            Assert.That(playerManager.GetCurrentPlayerHP(), Is.EqualTo(80));
            //HealPlayer
            playerManager.HealPlayer(10);
            Assert.That(playerManager.GetCurrentPlayerHP(), Is.EqualTo(90));
            //HealPlayer with overflow
            playerManager.HealPlayer(10000000);
            Assert.That(playerManager.GetCurrentPlayerHP(), Is.EqualTo(100));

            // These stubs are added before the lethal hit. ReturnToPool deactivates the object it
            // is given, and the plain GetFromPool overload ignores its argument and returns the
            // scene ragdoll, activated; the final activeSelf assertions depend on this.
            poolManager.ReturnToPool(Arg.Any<GameObject>()).Returns(info =>
            {
                ((GameObject) info[0]).SetActive(false);
                return true;
            });
            
            poolManager.GetFromPool(Arg.Any<GameObject>()).Returns(info =>
            {
                var go = GameObject.FindObjectOfType<PlayerManagerTestStuff>().SceneRagdoll;
                go.SetActive(true);
                return go;
            });
            
            //Test invincible mode
            playerManager.SetInvincible(true);
            // With invincibility on, a 1000-point hit, ten times the maximum HP, must still leave
            // HP above zero.
            playerManager.HitPlayer(1000, Vector3.zero);
            Assert.That(playerManager.GetCurrentPlayerHP(), Is.GreaterThan(0));
            Assert.That(playerManager.IsPlayerAlive(), Is.EqualTo(true));
            //Turn off invincible mode, remove all player HP
            playerManager.SetInvincible(false);
            // The same hit without invincibility must bring HP to exactly 0, not to a negative
            // value.
            playerManager.HitPlayer(1000, Vector3.zero);
            //After all these operations player must die
            Assert.That(playerManager.GetCurrentPlayerHP(), Is.EqualTo(0));
            Assert.That(playerManager.IsPlayerAlive(), Is.EqualTo(false));
            //Check ragdoll creation
            Assert.That(GameObject.FindObjectOfType<PlayerManagerTestStuff>().SceneRagdoll.activeSelf,
                Is.EqualTo(true));
            // The player object must be inactive, which the ReturnToPool stub above produces if
            // the player is returned to the pool on death.
            Assert.That(GameObject.FindObjectOfType<PlayerManagerTestStuff>().ScenePlayer.activeSelf,
                Is.EqualTo(false));
        }

        [UnityTest]
        public IEnumerator Invoke_RotateLimiterTest()
        {
            // Logic check with no scene. Starting from identity, a rotation inside the 90-degree Y
            // limit passes through unchanged, while 180 and -180 degrees about Y are clamped back
            // to 90 degrees and reported through isClamped.
            int yLimit = 90;
            Quaternion originalRotation = Quaternion.identity;
            Quaternion rotation = originalRotation;
            Quaternion expectedRotation = rotation;
            var rotateLimiter = new RotateLimiter
            {
                YLimit = yLimit
            };
            bool isClamped = false;
            
            // rotation is passed by ref and rewritten in place, and the assertions measure the
            // result against the original identity rotation.
            rotateLimiter.ClampRotation(originalRotation, ref rotation, out isClamped);
            
            Assert.IsFalse(isClamped);
            Assert.AreEqual(Quaternion.Angle(rotation, expectedRotation), 0);
            
            // yLimit * 2 gives 180 degrees, double the limit, so clamping must occur.
            rotation = Quaternion.Euler(new Vector3(0, yLimit * 2, 0));
            
            rotateLimiter.ClampRotation(originalRotation, ref rotation, out isClamped);
            Assert.IsTrue(isClamped);
            // The angle is compared within half a degree because Quaternion.Angle can return 89.99
            // or so.
            Assert.AreEqual(Quaternion.Angle(rotation, expectedRotation), yLimit, 0.5f);
            
            rotation = Quaternion.Euler(new Vector3(0, -yLimit * 2, 0));
            
            rotateLimiter.ClampRotation(originalRotation, ref rotation, out isClamped);
            Assert.IsTrue(isClamped);
            Assert.AreEqual(Quaternion.Angle(rotation, expectedRotation), yLimit, 0.5f);
            
            yield break;
        }

        [UnityTest]
        public IEnumerator Invoke_PlayerManager_PlayerLookAtTest()
        {
            MockPoolManager();
            scenarioManager = TestUtils.Mock<IScenarioManager>();
            scenarioManager.GetPlayerStartTransform().Returns(info =>
            {
                var playerManagerTestStuff = GameObject.FindObjectOfType<PlayerManagerTestStuff>();
                return playerManagerTestStuff.SceneStartPoint;
            });
            yield return LoadScene();

            // Game time runs three times faster. Each WaitForSeconds(3) below counts scaled time,
            // so it lasts about one real second while the player still gets three game seconds to
            // turn.
            Time.timeScale = 3;
            
            var playerManager = context.GetBean<IPlayerManager>();
            var playerManagerTestStuff = GameObject.FindObjectOfType<PlayerManagerTestStuff>();
            var scenePlayer = GameObject.FindObjectOfType<PlayerManagerTestStuff>().ScenePlayer;
            // A weapon is equipped first so that its IK points exist for the weapon-direction
            // checks further down.
            playerManager.SetWeapon(playerManagerTestStuff.SceneWeapon1);
            
            //must look forward
            playerManager.SetPlayerLookAtDirection(Vector3.forward);
            yield return new WaitForSeconds(3);
            // A dot product above 0.5 between unit vectors means the player faces within 60
            // degrees of the target direction.
            Assert.That(Vector3.Dot(scenePlayer.transform.forward, Vector3.forward), Is.GreaterThan(0.5f));
            //must look back
            playerManager.SetPlayerLookAtDirection(Vector3.back);
            yield return new WaitForSeconds(3);
            Assert.That(Vector3.Dot(scenePlayer.transform.forward, Vector3.back), Is.GreaterThan(0.5f));
            //must look right
            playerManager.SetPlayerLookAtDirection(Vector3.right);
            yield return new WaitForSeconds(3);
            Assert.That(Vector3.Dot(scenePlayer.transform.forward, Vector3.right), Is.GreaterThan(0.5f));
            //must look forward
            playerManager.SetPlayerLookAtDirection(Vector3.forward);
            
            yield return new WaitForSeconds(3);
            // The stricter 0.8 threshold allows about 37 degrees between the weapon IK points'
            // forward and world forward.
            Assert.That(Vector3.Dot(
                    playerManagerTestStuff.SceneWeapon1.WeaponIKSettings.IKPointsPrefab.transform.forward, 
                    Vector3.forward), 
                Is.GreaterThan(0.8f));
            
            // Up+forward is not normalized (its length is about 1.41), so a threshold of 0.8 here
            // allows roughly 56 degrees. No frame passes between these calls and their checks.
            playerManager.SetPlayerLookAtDirection(Vector3.up + Vector3.forward);
            //clamped rotation
            Assert.That(Vector3.Dot(
                    playerManagerTestStuff.SceneWeapon1.WeaponIKSettings.IKPointsPrefab.transform.forward, 
                    Vector3.up + Vector3.forward), 
                Is.GreaterThan(0.8f));
            //clamped rotation
            playerManager.SetPlayerLookAtDirection(Vector3.up - Vector3.forward);
            Assert.That(Vector3.Dot(
                    playerManagerTestStuff.SceneWeapon1.WeaponIKSettings.IKPointsPrefab.transform.forward, 
                    Vector3.up + Vector3.forward), 
                Is.GreaterThan(0.8f));
            playerManager.SetPlayerLookAtDirection(Vector3.forward);
            yield return TestUtils.WaitForEndFrames(2);
            
            // rotation is captured after two end-of-frame waits while facing forward.
            // rotationDelta compares the transform with itself, read again at once in the same
            // frame.
            var rotation = playerManagerTestStuff.SceneWeapon1.WeaponIKSettings.IKPointsPrefab.transform.rotation;
            var rotationDelta = Quaternion.Angle(rotation,
                playerManagerTestStuff.SceneWeapon1.WeaponIKSettings.IKPointsPrefab.transform.rotation);
            var halfYLimit = playerManagerTestStuff.SceneWeapon1.WeaponIKSettings.RotationLimiter.YLimit / 2;
            
            // Turning to face back must move the IK points relative to the forward capture by more
            // than half the weapon's YLimit. With a YLimit of 90, that means more than 45 degrees.
            playerManager.SetPlayerLookAtDirection(Vector3.back);
            yield return TestUtils.WaitForEndFrames(2);
            var rotation2 = playerManagerTestStuff.SceneWeapon1.WeaponIKSettings.IKPointsPrefab.transform.rotation;
            Assert.Greater(Mathf.Abs(rotationDelta - Quaternion.Angle(rotation, rotation2)), halfYLimit);
        }

        [UnityTest]
        public IEnumerator Invoke_PlayerManager_PlayerWeaponAnims()
        {
            var poolManager = TestUtils.Mock<IPoolManager>();
            poolManager.GetFromPool(Arg.Any<GameObject>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>()).Returns(info =>
            {
                var playerManagerTestStuff = GameObject.FindObjectOfType<PlayerManagerTestStuff>();
                return playerManagerTestStuff.ScenePlayer;
            });
            scenarioManager = TestUtils.Mock<IScenarioManager>();
            scenarioManager.GetPlayerStartTransform().Returns(info =>
            {
                var playerManagerTestStuff = GameObject.FindObjectOfType<PlayerManagerTestStuff>();
                return playerManagerTestStuff.SceneStartPoint;
            });
            yield return LoadScene();

            var playerManager = context.GetBean<IPlayerManager>();
            
            // Animator layer 1 is read below. GetCurrentAnimatorClipInfo returns an array, so
            // indexing [0] throws if that layer is playing no clip at that moment.
            var animator = GameObject.FindObjectOfType<PlayerManagerTestStuff>().ScenePlayer.GetComponent<Animator>();
            
            playerManager.PlayerShoot(Vector3.forward);
            // Half a second after a shot, layer 1 is expected to be back on idle_pistol. The
            // further 1.5-second wait separates the shot from the reload.
            yield return new WaitForSeconds(0.5f);
                
            Assert.That(animator.GetCurrentAnimatorClipInfo(1)[0].clip.name, Is.EqualTo("idle_pistol"));
            yield return new WaitForSeconds(1.5f);

            playerManager.PlayerReload();
            yield return new WaitForSeconds(0.5f);
            Assert.That(animator.GetCurrentAnimatorClipInfo(1)[0].clip.name, Is.EqualTo("WeaponReload"));
        }

        [UnityTest]
        public IEnumerator Invoke_PlayerManager_PlayerWeapon()
        {
            MockPoolManager();
            scenarioManager = TestUtils.Mock<IScenarioManager>();
            scenarioManager.GetPlayerStartTransform().Returns(info =>
            {
                var playerManagerTestStuff = GameObject.FindObjectOfType<PlayerManagerTestStuff>();
                return playerManagerTestStuff.SceneStartPoint;
            });
            yield return LoadScene();
            
            var playerManager = context.GetBean<IPlayerManager>();
            var playerManagerTestStuff = GameObject.FindObjectOfType<PlayerManagerTestStuff>();
            
            // Equipping must place the weapon's game model under the player's transform. IsChildOf
            // also accepts deeper descendants.
            playerManager.SetWeapon(playerManagerTestStuff.SceneWeapon1);
            
            Assert.That(playerManagerTestStuff.SceneWeapon1.GameModel.transform.IsChildOf(
                playerManagerTestStuff.ScenePlayer.transform), Is.EqualTo(true));
            
            // Switching weapons must detach the previous model. MockPoolManager's ReturnToPool
            // stub clears the parent of whatever it receives, so this check passes if the old
            // model goes back through the pool.
            playerManager.SetWeapon(playerManagerTestStuff.SceneWeapon2);
            
            Assert.That(playerManagerTestStuff.SceneWeapon1.GameModel.transform.IsChildOf(
                playerManagerTestStuff.ScenePlayer.transform), Is.EqualTo(false));
            
            Assert.That(playerManagerTestStuff.SceneWeapon2.GameModel.transform.IsChildOf(
                playerManagerTestStuff.ScenePlayer.transform), Is.EqualTo(true));
            
        }

        /// <summary>
        /// NUnit runs this after each test in the class, whether the test passed or failed, so the
        /// tripled time scale from the look-at test cannot shorten the WaitForSeconds timings of
        /// later tests.
        /// </summary>
        [TearDown]
        //In case if we stop test in process, and time scale changed - this 100% change it back
        public void ResetTimeScale()
        {
            Time.timeScale = 1;
        }

        /// <summary>
        /// Shared stub setup in which pooled objects are the given objects themselves. The
        /// positioned overload returns the scene player. The plain overload reactivates its
        /// argument and resets it to the origin with identity rotation. ReturnToPool deactivates
        /// and unparents its argument. Since nothing is copied, the tests can assert on the scene
        /// and weapon objects directly.
        /// </summary>
        private void MockPoolManager()
        {
            var poolManager = TestUtils.Mock<IPoolManager>();
            poolManager.GetFromPool(Arg.Any<GameObject>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>()).Returns(info =>
            {
                var playerManagerTestStuff = GameObject.FindObjectOfType<PlayerManagerTestStuff>();
                return playerManagerTestStuff.ScenePlayer;
            });
            poolManager.GetFromPool(Arg.Any<GameObject>()).Returns(info =>
            {
                var go = (GameObject) info[0];
                go.SetActive(true);
                go.transform.position = Vector3.zero;
                go.transform.rotation = Quaternion.identity;
                return go;
            });
            poolManager.ReturnToPool(Arg.Any<GameObject>()).Returns(info =>
            {
                var go = (GameObject) info[0];
                go.SetActive(false);
                // Clearing the parent is what lets the weapon-switch test see that the old model
                // is no longer under the player.
                go.transform.SetParent(null);
                return true;
            });
            // The WeaponIKPoints overload hands back the object it was given, so this stub creates
            // no separate IK points instance.
            poolManager.GetFromPool(Arg.Any<WeaponIKPoints>()).Returns(info => info[0] as WeaponIKPoints);
        }
    }
}
