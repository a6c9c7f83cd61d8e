/*
 * Loads a test scene with the camera manager and game view mocked, shows one mark on a target, and
 * checks the screen positions the manager reports. Before each frame the target moves right, left,
 * up or down. A fresh callback on UpdateUIMarker then asserts that the point sits on the matching
 * screen edge, centred on the other axis. These edge values match the manager's clamping only when
 * its serialized offset in the scene is zero.
 */
using System.Collections;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NSubstitute.ClearExtensions;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.UIMark.Test
{
	public class UIMarkManagerTest : BaseLoadSceneForTest
	{
		protected override string SceneName => "UIMarkManagerTest";

		[UnityTest]
		public IEnumerator UIMarkManager_Works()
		{
			var cameraManager = TestUtils.Mock<ICameraManager>();
			var gameview = TestUtils.Mock<IGameView>();
			// The lambda puts off GameObject.Find until GetMainCamera is called, because the scene
			// holding the camera is only loaded on the next line.
			cameraManager.GetMainCamera().Returns(info => GameObject.Find("Main Camera").GetComponent<UnityEngine.Camera>());
			yield return LoadScene();
			var gameObject = GameObject.Find("Target");
			var uiManager = context.GetBean<IUIMarkManager>();
			var markId = uiManager.ShowMark(UIMarkType.Waypoint, gameObject.transform);
			gameview.Received(1).AddUIMarker(markId, Arg.Any<UIMarkBase>());
			var screenWidth = UnityEngine.Camera.main.pixelWidth;
			var screenHeight = UnityEngine.Camera.main.pixelHeight;
			float epsilon = 0.1f;
			// The callback runs for each UpdateUIMarker call in the next frame, and info[1] is the
			// screen position argument. On this first frame the target's scene position must
			// project onto the screen centre.
			gameview.When(g => g.UpdateUIMarker(Arg.Any<int>(), Arg.Any<Vector3>())).Do(
				info =>
				{
					var x = (Vector3)info[1];

					Assert.That(Mathf.Abs(screenHeight / 2f - x.y), Is.LessThanOrEqualTo(epsilon));
					Assert.That(Mathf.Abs(screenWidth / 2f - x.x), Is.LessThanOrEqualTo(epsilon));
				});
			yield return null;

			gameObject.transform.position = new Vector3(100, 0, 10);

			// Clearing removes the previous callback, whose assertions would fail for the new
			// position. It also removes recorded calls, so Received(1) below counts only calls
			// made after the last clear.
			gameview.ClearSubstitute(ClearOptions.All);
			gameview.When(g => g.UpdateUIMarker(Arg.Any<int>(), Arg.Any<Vector3>())).Do(
				info =>
				{
					var x = (Vector3)info[1];

					Assert.That(Mathf.Abs(screenHeight / 2f - x.y), Is.LessThanOrEqualTo(epsilon));
					Assert.That(Mathf.Abs(screenWidth - x.x), Is.LessThanOrEqualTo(epsilon));
				});
			yield return null;

			gameObject.transform.position = new Vector3(-100, 0, 10);

			gameview.ClearSubstitute(ClearOptions.All);
			gameview.When(g => g.UpdateUIMarker(Arg.Any<int>(), Arg.Any<Vector3>())).Do(
				info =>
				{
					var x = (Vector3)info[1];

					Assert.That(Mathf.Abs(screenHeight / 2f - x.y), Is.LessThanOrEqualTo(epsilon));
					Assert.That(Mathf.Abs(x.x), Is.LessThanOrEqualTo(epsilon));
				});
			yield return null;

			gameObject.transform.position = new Vector3(0, 100, 10);

			gameview.ClearSubstitute(ClearOptions.All);
			gameview.When(g => g.UpdateUIMarker(Arg.Any<int>(), Arg.Any<Vector3>())).Do(
				info =>
				{
					var x = (Vector3)info[1];

					Assert.That(Mathf.Abs(screenHeight - x.y), Is.LessThanOrEqualTo(epsilon));
					Assert.That(Mathf.Abs(screenWidth / 2f - x.x), Is.LessThanOrEqualTo(epsilon));
				});
			yield return null;

			gameObject.transform.position = new Vector3(0, -100, 10);

			gameview.ClearSubstitute(ClearOptions.All);
			gameview.When(g => g.UpdateUIMarker(Arg.Any<int>(), Arg.Any<Vector3>())).Do(
				info =>
				{
					var x = (Vector3)info[1];

					Assert.That(Mathf.Abs(x.y), Is.LessThanOrEqualTo(epsilon));
					Assert.That(Mathf.Abs(screenWidth / 2f - x.x), Is.LessThanOrEqualTo(epsilon));
				});
			yield return null;

			uiManager.HideMark(markId);
			gameview.Received(1).DisableUIMarker(markId);
		}
	}
}
