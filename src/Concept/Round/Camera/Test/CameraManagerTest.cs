/*
 * Play-mode integration tests for CameraManager. Each test loads the camera test scene, gets the
 * manager from the injection context and switches to a named camera behaviour. After one second it
 * assigns the scene's CameraTarget as the follow target. It then activates one path on
 * CameraTestHelper and lets the helper move the target along it for a fixed time. The result is
 * read from the helper's lists of checkpoint and blocker triggers its collider entered, so the
 * expected counts depend on how the scene's paths are built.
 */
using Brarorix.Concept.Round.Input;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using System.Collections;
using UnityEngine;
using UnityEngine.TestTools;
namespace Brarorix.Concept.Round.Camera.Test
{
    public class CameraManagerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// Scene loaded by LoadScene; it must contain an object named CameraTarget and a
        /// CameraTestHelper whose Paths array has at least six entries, since these tests index up
        /// to 5.
        /// </summary>
        protected override string SceneName => "CameraManagerTestScene";

        [UnityTest]
        public IEnumerator Camera_follows_the_target()
        {
            yield return LoadScene();
            var cameraManager = context.GetBean<CameraManager>();
            var cameraTarget = GameObject.Find("CameraTarget").transform;
            var camHelper = Object.FindObjectOfType<CameraTestHelper>();
            // The behaviour is chosen before the follow target is set, and the one-second wait
            // lets the mode switch run for some frames before a target exists.
            cameraManager.SetMode(CameraBehaviourNames.BasicCameraName);
            yield return new WaitForSeconds(1);
            cameraManager.SetFollowTarget(cameraTarget);
            // Path 0 becomes current and is activated, which enables the checkpoint and blocker
            // objects that CamPathContainer.Awake hid; triggers on other paths stay inactive and
            // cannot be counted.
            camHelper.currentPath = camHelper.Paths[0];
            camHelper.currentPath.Activate();
            camHelper.MoveTarget = true;
            // Seven seconds must cover the path's travel and stay times. Each segment takes
            // 1/SpeedToNextPoint seconds, so slowing a waypoint in the scene can make this test
            // fail with no camera change.
            yield return new WaitForSeconds(7);
            camHelper.MoveTarget = false;
            // The assertion needs exactly two, not at least two: the helper records each
            // checkpoint transform once, so the count is the number of distinct checkpoints on
            // path 0 reached in the window.
            Assert.That(camHelper.PassedCheckpoints.Count, Is.EqualTo(2), "Not all checkpoints passed");
            yield return null;
        }

        [UnityTest]
        public IEnumerator Does_not_fall_through_wall()
        {
            yield return LoadScene();
            var cameraManager = context.GetBean<CameraManager>();
            var cameraTarget = GameObject.Find("CameraTarget").transform;
            var camHelper = Object.FindObjectOfType<CameraTestHelper>();
            cameraManager.SetMode(CameraBehaviourNames.BasicCameraName);
            yield return new WaitForSeconds(1);
            cameraManager.SetFollowTarget(cameraTarget);
            camHelper.currentPath = camHelper.Paths[2];
            camHelper.currentPath.Activate();
            camHelper.MoveTarget = true;
            yield return new WaitForSeconds(14);
            camHelper.MoveTarget = false;
            Assert.That(camHelper.PassedCheckpoints.Count, Is.EqualTo(3), "Not all checkpoints passed");
            // Zero means the helper's collider entered none of this path's blocker triggers during
            // the run.
            Assert.That(camHelper.TriggeredBlockers.Count, Is.EqualTo(0), "Collide with some blockers");
            yield return null;
        }

        [UnityTest]
        public IEnumerator Does_not_follows_blocked_target()
        {
            yield return LoadScene();
            var cameraManager = context.GetBean<CameraManager>();
            var cameraTarget = GameObject.Find("CameraTarget").transform;
            var camHelper = Object.FindObjectOfType<CameraTestHelper>();
            cameraManager.SetMode(CameraBehaviourNames.BasicCameraName);
            yield return new WaitForSeconds(1);
            cameraManager.SetFollowTarget(cameraTarget);
            camHelper.currentPath = camHelper.Paths[3];
            camHelper.currentPath.Activate();
            camHelper.MoveTarget = true;
            yield return new WaitForSeconds(8);
            camHelper.MoveTarget = false;
            Assert.That(camHelper.PassedCheckpoints.Count, Is.EqualTo(3), "Not all checkpoints passed");
            Assert.That(camHelper.TriggeredBlockers.Count, Is.EqualTo(0), "Collide with some blockers");
            yield return null;
        }

        [UnityTest]
        public IEnumerator Behaviours_changes()
        {
            yield return LoadScene();
            var cameraManager = context.GetBean<CameraManager>();
            var cameraTarget = GameObject.Find("CameraTarget").transform;
            var camHelper = Object.FindObjectOfType<CameraTestHelper>();
            cameraManager.SetMode(CameraBehaviourNames.BasicCameraName);
            yield return new WaitForSeconds(1);
            cameraManager.SetFollowTarget(cameraTarget);
            camHelper.currentPath = camHelper.Paths[4];
            camHelper.currentPath.Activate();
            camHelper.MoveTarget = true;
            yield return new WaitForSeconds(2);
            // Switches to HardFollowName partway along the path and back two seconds later while
            // the target keeps moving; the checks afterwards are the same as for a single mode.
            cameraManager.SetMode(CameraBehaviourNames.HardFollowName);
            yield return new WaitForSeconds(2);
            cameraManager.SetMode(CameraBehaviourNames.BasicCameraName);
            yield return new WaitForSeconds(3);
            camHelper.MoveTarget = false;
            Assert.That(camHelper.PassedCheckpoints.Count, Is.EqualTo(3), "Not all checkpoints passed");
            Assert.That(camHelper.TriggeredBlockers.Count, Is.EqualTo(0), "Collide with some blockers");
            yield return null;
        }

        [UnityTest]
        public IEnumerator Orbit_camera_works_properly()
        {
            yield return LoadScene();
            var cameraManager = context.GetBean<CameraManager>();
            var input = context.GetBean<IInputManager>();
            // Sensitivity is set to 1 explicitly so the orbit response to the raised input is
            // fixed for this run.
            input.SetSensivity(1);
            var cameraTarget = GameObject.Find("CameraTarget").transform;
            var camHelper = Object.FindObjectOfType<CameraTestHelper>();
            cameraManager.SetMode(CameraBehaviourNames.ControllableOrbitCameraName);
            yield return new WaitForSeconds(1);
            cameraManager.SetFollowTarget(cameraTarget);
            camHelper.currentPath = camHelper.Paths[5];
            camHelper.currentPath.Activate();
            camHelper.MoveTarget = true;
            float testPart = 12;
            // Raises full vertical input and zero horizontal input every frame for about twelve
            // seconds of game time, counted down by Time.deltaTime, and then gives two seconds of
            // full horizontal input.
            while (testPart > 0)
            {
                input.RaiseInputEvent(InputType.Vertical, 1, true);
                input.RaiseInputEvent(InputType.Horizontal, 0, true);
                testPart -= Time.deltaTime;
                yield return null;
            }
            testPart = 2;
            while (testPart > 0)
            {
                input.RaiseInputEvent(InputType.Vertical, 0, true);
                input.RaiseInputEvent(InputType.Horizontal, 1, true);
                testPart -= Time.deltaTime;
                yield return null;
            }
            Assert.That(camHelper.PassedCheckpoints.Count, Is.EqualTo(3), "Not all checkpoints passed");
            Assert.That(camHelper.TriggeredBlockers.Count, Is.EqualTo(0), "Collide with some blockers");
            yield return null;
        }
    }
}
