/*
 * Play-mode tests for the model preview. One test shows a model on one rect, moves it to a second
 * rect and stops it, casting rays from the UI camera toward the rects between steps. The other
 * shows a model, feeds horizontal and then vertical input, and asserts each time that the rotation
 * of the hit collider changed.
 */
using System.Collections;
using Brarorix.Concept.Global.UICamera;
using Brarorix.Concept.Round.Input;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.ModelPreview.Test
{
    public class ModelPreviewManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName { get { return "ModelPreviewTestScene"; } }

        [UnityTest]
        public IEnumerator Start_Stop_Show_Test()
        {
            yield return LoadScene();

            var modelPreviewManager = context.GetBean<IModelPreviewManager>();
            var uiCameraManager = context.GetBean<IUICameraManger>();

            var helper = UnityEngine.Object.FindObjectOfType<ModelPreviewManagerTestContent>();

            bool hasHit = Physics.Raycast(uiCameraManager.GetCameraPosition(), helper.RectTransform1.position - uiCameraManager.GetCameraPosition());
            modelPreviewManager.StartShow(helper.PreviewMode1, helper.RectTransform1);

            // Two end-of-frame waits give Update time to run ResizeModel and place the container
            // before rays are cast.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            hasHit = Physics.Raycast(uiCameraManager.GetCameraPosition(), helper.RectTransform1.position - uiCameraManager.GetCameraPosition());
            // Showing the same prefab on a second rect returns the first instance to the pool and
            // takes a new one.
            modelPreviewManager.StartShow(helper.PreviewMode1, helper.RectTransform2);

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            hasHit = Physics.Raycast(uiCameraManager.GetCameraPosition(), helper.RectTransform1.position - uiCameraManager.GetCameraPosition());
            hasHit = Physics.Raycast(uiCameraManager.GetCameraPosition(), helper.RectTransform2.position - uiCameraManager.GetCameraPosition());
            modelPreviewManager.StopShow();

            yield return new WaitForEndOfFrame();
            hasHit = Physics.Raycast(uiCameraManager.GetCameraPosition(), helper.RectTransform1.position - uiCameraManager.GetCameraPosition());

            yield return null;
        }

        [UnityTest]
        public IEnumerator Rotate_Test()
        {
            yield return LoadScene();

            var modelPreviewManager = context.GetBean<IModelPreviewManager>();
            var uiCameraManager = context.GetBean<IUICameraManger>();
            var inputManager = context.GetBean<IInputManager>();
            inputManager.SetSensivity(1);

            var helper = UnityEngine.Object.FindObjectOfType<ModelPreviewManagerTestContent>();

            modelPreviewManager.StartShow(helper.PreviewMode1, helper.RectTransform1);

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            RaycastHit rayHit;
            bool hasHit = Physics.Raycast(uiCameraManager.GetCameraPosition(), helper.RectTransform1.position - uiCameraManager.GetCameraPosition(), out rayHit);
            // The ray is expected to hit the previewed model's collider; rayHit.collider is null
            // when nothing is hit, which would throw here.
            var oldRotation = rayHit.collider.transform.rotation;
            // Value 1 is well above the 0.2 filter in ModelPreviewManager, so it leaves the idle
            // phase and starts input rotation.
            inputManager.RaiseInputEvent(InputType.Horizontal, 1, true);
            yield return new WaitForSeconds(1);
            Assert.That(Quaternion.Angle(rayHit.collider.transform.rotation, oldRotation), Is.GreaterThan(0));
            inputManager.RaiseInputEvent(InputType.Vertical, 1, true);
            oldRotation = rayHit.collider.transform.rotation;
            // Longer wait for the vertical step; the rotation only has to differ from the pose
            // recorded just after the input was raised.
            yield return new WaitForSeconds(2);
            Assert.That(Quaternion.Angle(rayHit.collider.transform.rotation, oldRotation), Is.GreaterThan(0));
        }
    }
}
