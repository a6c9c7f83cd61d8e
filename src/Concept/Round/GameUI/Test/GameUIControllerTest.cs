/*
 * Integration tests for the game UI controller. Each test mocks collaborators with NSubstitute,
 * loads a dedicated test scene, and then checks the calls the controller makes on the game view.
 * Mocks are set up before LoadScene is awaited. The indicator test also changes mocks mid-run and
 * waits a few frames to see how the next repaints respond.
 */
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NSubstitute.ClearExtensions;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.GameUI.Test
{
	public class GameUIControllerTest : BaseLoadSceneForTest
	{
		protected override string SceneName => "GameUIControllerTestScene";
		[UnityTest]
		public IEnumerator TextMessagesWorks()
		{
			var locManager = TestUtils.Mock<ILocalizationManager>();
			// Every key translates to the same fixed text, so the view assertion shows that the
			// translated string, not the raw key, is what gets displayed.
			locManager.Translate(Arg.Any<string>()).Returns("Kill all humans!");
			var gameView = TestUtils.Mock<IGameView>();
			yield return LoadScene();
			var controller = context.GetBean<IGameUIController>();
			controller.ShowMessage("Don't kill all humans", 0.1f);
			locManager.Received(1).Translate("Don't kill all humans");
			gameView.Received(1).ShowMessage("Kill all humans!");
			// Waits 0.15 s, longer than the 0.1 s duration passed to ShowMessage, so the message
			// is expected to have been destroyed by then.
			yield return new WaitForSeconds(0.15f);
			gameView.Received(1).DestroyMessage();
		}
		[UnityTest]
		public IEnumerator Try_Draw_Indicators()
		{
			var swarmManager = TestUtils.Mock<ISwarmManager>();
			List<int> list = null;
			swarmManager.WhenForAnyArgs(manager =>
				manager.GetEnemiesIDInRadius(Arg.Any<Vector3>(), Arg.Any<float>(), out list))
				.Do(info => {
					// Index 2 is the out list argument. Ids are added to whatever list object sits
					// in that slot, so this relies on the slot holding a list when the call is
					// made.
					var ids = (List<int>)info[2];
					ids.Add(0);
					ids.Add(1);
					ids.Add(2);
				});
			swarmManager.GetEnemyContainerInfoByID(Arg.Any<int>()).Returns(info =>
			{
				var enemy = new GameObject();
				var infoId = (int)info[0];
				switch (infoId)
				{
					case 0:
						enemy.transform.position = Vector3.forward;
						break;
					case 1:
						enemy.transform.position = Vector3.right;
						break;
					case 2:
						enemy.transform.position = Vector3.back;
						break;
				}
				var container = new EnemyContainer();
				container.InitedObject = enemy;
				container.HittableComponents = new SwarmHittable[0];
				return new EnemyContainerInfo(container);
			});
			var playerManager = TestUtils.Mock<IPlayerManager>();
			// The player is at the origin facing world forward, with enemies ahead, to the right
			// and behind. The test expects exactly two indicator repaints from these three
			// enemies.
			playerManager.GetCurrentPlayerPosition().Returns(Vector3.zero);
			var cameraManager = TestUtils.Mock<ICameraManager>();
			cameraManager.GetGameCameraForward().Returns(Vector3.forward);
			yield return LoadScene();
			var gameView = context.GetBean<IGameView>();
			gameView.Received(2).RepaintDangerousIndicator(Arg.Any<int>(), Arg.Any<float>(), Arg.Any<float>());
			gameView.Received().SetTurnButtonStatus(true);
		}
		[UnityTest]
		public IEnumerator Change_Indicator()
		{
			var swarmManager = TestUtils.Mock<ISwarmManager>();
			List<int> list = null;
			swarmManager.WhenForAnyArgs(manager =>
					manager.GetEnemiesIDInRadius(Arg.Any<Vector3>(), Arg.Any<float>(), out list))
				.Do(info => {
					var ids = (List<int>)info[2];
					ids.Add(0);
				});
			swarmManager.GetEnemyContainerInfoByID(Arg.Any<int>()).Returns(info =>
			{
				var enemy = new GameObject();
				var infoId = (int)info[0];
				switch (infoId)
				{
					case 0:
						enemy.transform.position = Vector3.back * 10f;
						break;
				}
				var container = new EnemyContainer();
				container.InitedObject = enemy;
				container.HittableComponents = new SwarmHittable[0];
				return new EnemyContainerInfo(container);
			});
			var playerManager = TestUtils.Mock<IPlayerManager>();
			playerManager.GetCurrentPlayerPosition().Returns(Vector3.zero);
			var cameraManager = TestUtils.Mock<ICameraManager>();
			cameraManager.GetGameCameraForward().Returns(Vector3.forward);
			// A value of -1 means not yet captured, so only the first repaint's rotation and alpha
			// are recorded.
			float startRotation = -1;
			float startAlpha = -1;
			var gameView = TestUtils.Mock<IGameView>();
			gameView.When(view =>
				view.RepaintDangerousIndicator(Arg.Any<int>(), Arg.Any<float>(), Arg.Any<float>()))
				.Do(info => {
					if (startRotation == -1) startRotation = (float)info[1];
					if (startAlpha == -1) startAlpha = (float)info[2];
				});
			yield return LoadScene();
			Assert.That(startRotation, Is.Not.EqualTo(0));
			Assert.That(startAlpha, Is.Not.EqualTo(0));
			float newRotation = -1;
			float newAlpha = -1;
			gameView.When(view =>
				view.RepaintDangerousIndicator(Arg.Any<int>(), Arg.Any<float>(), Arg.Any<float>()))
				.Do(info => {
					if (newRotation == -1) newRotation = (float)info[1];
					if (newAlpha == -1) newAlpha = (float)info[2];
				});
			// Moving the enemy from ten units behind to just behind and slightly right changes
			// both its direction and its distance, so the next repaint should carry a different
			// rotation and alpha.
			swarmManager.GetEnemyContainerInfoByID(Arg.Any<int>()).Returns(info =>
			{
				var enemy = new GameObject();
				var infoId = (int)info[0];
				switch (infoId)
				{
					case 0:
						enemy.transform.position = Vector3.back + Vector3.right * 0.1f;
						break;
				}
				var container = new EnemyContainer();
				container.InitedObject = enemy;
				container.HittableComponents = new SwarmHittable[0];
				return new EnemyContainerInfo(container);
			});
			yield return new WaitForSeconds(0.02f);
			Assert.That(startRotation, Is.Not.EqualTo(newRotation));
			Assert.That(startAlpha, Is.Not.EqualTo(newAlpha));
			// Clearing the swarm mock removes the callback that filled the id list, so enemy 0 no
			// longer appears and its indicator is expected to be returned.
			swarmManager.ClearSubstitute();
			yield return new WaitForSeconds(0.02f);
			gameView.Received().ReturnDangerousIndicator(0);
		}
	}
}
