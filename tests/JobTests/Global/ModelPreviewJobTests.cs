/*
 * Shows a box-collider model through the model preview manager in front of the UI camera, checks
 * where the shown copy is placed, that horizontal and vertical input events turn it, and that
 * StopShow deactivates it.
 */
using System.Collections;
using Brarorix.Concept.Global.ModelPreview;
using Brarorix.Concept.Global.UICamera;
using Brarorix.Concept.Round.Input;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Global
{
    public class ModelPreviewJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator G14_model_preview_shows_a_model_before_the_ui_camera_turns_it_and_returns_it()
        {
            yield return LoadComposed("InitScene");
            var camera = Global<IUICameraManger>().GetCameraPosition();
            var panel = new GameObject("PreviewPanel", typeof(RectTransform)).GetComponent<RectTransform>();
            panel.sizeDelta = new Vector2(500, 500);
            // The panel stands 100 m straight ahead of the camera, so the placement check can
            // measure along Vector3.forward.
            panel.position = camera + Vector3.forward * 100;
            var model = GameObject.CreatePrefab("RiflePreview", typeof(BoxCollider));

            Global<IModelPreviewManager>().StartShow(model, panel);
            yield return null;
            // The shown model is found by its BoxCollider, one frame after StartShow.
            var shown = Object.FindObjectOfType<BoxCollider>().transform;
            // A 1 m model over a 500 px panel stands 3 m from the camera, on the way to the panel.
            Assert.That(Vector3.Distance(shown.position, camera + Vector3.forward * 3), Is.LessThan(0.01f));
            var rotation = shown.rotation;
            // Both axes are raised with value 1; the half-second wait lets the turn grow past 20
            // degrees.
            Global<IInputManager>().RaiseInputEvent(InputType.Horizontal, 1, false);
            Global<IInputManager>().RaiseInputEvent(InputType.Vertical, 1, false);
            yield return new WaitForSeconds(0.5f);
            Assert.That(Quaternion.Angle(shown.rotation, rotation), Is.GreaterThan(20));

            Global<IModelPreviewManager>().StopShow();
            Assert.That(shown.gameObject.activeSelf, Is.False);
        }
    }
}
