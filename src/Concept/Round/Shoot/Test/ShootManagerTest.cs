/*
 * Play-mode tests for shooting: each test loads a scene with mocked player, swarm, camera,
 * inventory and input managers, fires through the shoot input callback captured from the input
 * mock, and checks the hits that reach the mocked swarm manager. PrepareForTest must run first in
 * every test, because it sets up the mocks, loads the scene and only then resolves the shoot
 * manager from the context. The scene's ShootManagerTestStuff supplies weapon configs, camera
 * rotations, crosshair and targets by index, so each test chooses its weapon and aim through those
 * indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.TestTools;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using static UnityEngine.Object;
using UnityEngine.UI;
using Time = UnityEngine.Time;

namespace Brarorix.Concept.Round.Shoot.Test
{
    public class ShootManagerTest : BaseLoadSceneForTest
    {
        private ISwarmManager swarmManager;
        private IShootManager shootManager;
        /// <summary>
        /// Handler captured when anything subscribes to InputType.Shoot on the input mock; it stays
        /// null until the scene load makes that subscription, and calling it feeds a shoot input
        /// value directly.
        /// </summary>
        private Action<float> shootAction;

        protected override string SceneName => "ShootManagerTestScene";

        [UnityTest]
        public IEnumerator Shooting_Test()
        {
            // Four shots follow: default aim, two camera rotations, then with the test wall
            // enabled.
            yield return PrepareForTest(0);
            shootManager.WeaponChanged();

            shootAction(1f);
            yield return new WaitForSeconds(0.1f);

            RotateCamera(0);
            shootAction(1f);
            yield return new WaitForSeconds(0.1f);

            RotateCamera(1);
            shootAction(1f);
            yield return new WaitForSeconds(0.1f);

            FindObjectOfType<ShootManagerTestStuff>().TestWall.SetActive(true);
            shootAction(1f);
            yield return new WaitForSeconds(0.1f);

            // Received(2) counts every TransmitHit since the mock was made, so exactly two of the
            // four shots must land on a hittable.
            swarmManager.Received(2).TransmitHit(Arg.Any<Hittable>(), Arg.Any<float>(), Arg.Any<Vector3>());
        }

        [UnityTest]
        public IEnumerator FireRate_Test()
        {
            yield return PrepareForTest(1);
            shootManager.WeaponChanged();

            var shootCount = 0;
            // Each TransmitHit raises the counter, so shootCount tracks registered hits rather
            // than fire attempts.
            swarmManager.When(manager => manager.TransmitHit(Arg.Any<Hittable>(), Arg.Any<float>(), Arg.Any<Vector3>()))
                .Do(info => shootCount++);

            var time = Time.time;
            // Fires every frame for one second of game time; the 9 to 11 range leaves slack for
            // frame boundaries around ten hits for weapon 1.
            while (Time.time - time < 1f)
            {
                shootAction(1f);
                yield return null;
            }

            Assert.That(shootCount, Is.InRange(9, 11));
        }

        [UnityTest]
        public IEnumerator Scatter_Test()
        {
            yield return PrepareForTest(2);
            shootManager.WeaponChanged();

            RotateCamera(2);

            // Game time is summed from deltaTime after each frame instead of read from Time.time.
            float time = 0f;
            while (time < 1f)
            {
                shootAction(1f);
                yield return null;
                time += Time.deltaTime;
            }

            var stuff = FindObjectOfType<ShootManagerTestStuff>();

            var smallHittable = stuff.SmallHittable;
            var bigHittable = stuff.BigHittable;

            // Both the small and the big hittable must be hit at least once during the burst.
            swarmManager.Received().TransmitHit(smallHittable, Arg.Any<float>(), Arg.Any<Vector3>());
            swarmManager.Received().TransmitHit(bigHittable, Arg.Any<float>(), Arg.Any<Vector3>());
        }

        [UnityTest]
        public IEnumerator Range_Test()
        {
            yield return PrepareForTest(3);
            shootManager.WeaponChanged();
            RotateCamera(3);

            var stuff = FindObjectOfType<ShootManagerTestStuff>();

            var lastDamage = 0f;
            // info[1] is the damage argument; each hit overwrites lastDamage, so the asserts see
            // the latest hit.
            swarmManager.When(manager =>
                    manager.TransmitHit(Arg.Any<Hittable>(), Arg.Any<float>(), Arg.Any<Vector3>()))
                .Do(info => { lastDamage = (float) info[1]; });

            // The Received check runs right after the call, so the hit must be transmitted
            // synchronously inside shootAction.
            shootAction(1f);
            swarmManager.Received().TransmitHit(Arg.Any<Hittable>(), Arg.Any<float>(), Arg.Any<Vector3>());

            Assert.GreaterOrEqual(lastDamage, 90f);
            Assert.GreaterOrEqual(110f, lastDamage);

            // Clearing the recorded calls makes the next Received check see only the second shot.
            swarmManager.ClearReceivedCalls();
            yield return new WaitForSeconds(.1f);
            // With the near target hidden, the ray reaches a farther target and the expected
            // damage band drops from 90 to 110 down to 45 to 55.
            stuff.NearTarget.gameObject.SetActive(false);
            shootAction(1f);
            swarmManager.Received().TransmitHit(Arg.Any<Hittable>(), Arg.Any<float>(), Arg.Any<Vector3>());

            Assert.GreaterOrEqual(lastDamage, 45f);
            Assert.GreaterOrEqual(55f, lastDamage);
        }

        private IEnumerator PrepareForTest(int weaponIndex)
        {
            var playerManager = TestUtils.Mock<IPlayerManager>();
            // The lambdas look scene objects up when called, since the scene is not loaded yet
            // while the mocks are configured.
            playerManager.GetProjectionMuzzlePoint()
                .Returns(info => FindObjectOfType<ShootManagerTestStuff>().MuzzlePoint.transform.position);
            playerManager.AvaibleToShoot().Returns(true);

            swarmManager = TestUtils.Mock<ISwarmManager>();

            var cameraManager = TestUtils.Mock<ICameraManager>();
            cameraManager.GetShootRay().Returns(info =>
            {
                var crosshairPosition = FindObjectOfType<ShootManagerTestStuff>().Crosshair.position;
                return FindObjectOfType<UnityEngine.Camera>().ScreenPointToRay(crosshairPosition);
            });
            cameraManager.GetGameCameraForward()
                .Returns(info => FindObjectOfType<UnityEngine.Camera>().transform.forward);

            var inventoryManager = TestUtils.Mock<IInventoryManager>();
            inventoryManager.AvaibleToShoot().Returns(true);
            inventoryManager.GetCurrentWeaponConfig().Returns(info =>
                FindObjectOfType<ShootManagerTestStuff>().WeaponConfigs[weaponIndex]);

            var inputManager = TestUtils.Mock<IInputManager>();
            inputManager.When(manager => manager.SubscribeToInputEvent(InputType.Shoot, Arg.Any<Action<float>>()))
                .Do(info => { shootAction = (Action<float>) info[1]; });

            yield return LoadScene();

            // Resolved only after LoadScene, once the context has been built for the loaded scene.
            shootManager = context.GetBean<IShootManager>();
        }

        private void RotateCamera(int rotationIndex)
        {
            // The shoot ray mock recomputes from the camera on every call, so rotating here
            // changes the aim of the next shot.
            var cameraRotation = FindObjectOfType<ShootManagerTestStuff>().CameraRotations[rotationIndex];
            UnityEngine.Camera.main.transform.eulerAngles = cameraRotation;
        }
    }
}
