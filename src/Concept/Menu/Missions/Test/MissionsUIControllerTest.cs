/*
 * Tests for the missions UI controller that check which scene names reach the load-scene manager
 * after round selection and line clicks. Mission lines come from a MissionsUIControllerTestStuff
 * component in the test scene. MockManagers runs before LoadScene, so the substitute hands out
 * those lines lazily.
 */
using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Missions.Test
{
  public class MissionsUIControllerTest: BaseLoadSceneForTest
  {
    protected override string SceneName { get { return "MissionsUIControllerTestScene";}}

    [UnityTest]
    public IEnumerator Switch_And_Start_Rounds()
    {
      MockManagers();
      yield return LoadScene();
      var stuff = Object.FindObjectOfType<MissionsUIControllerTestStuff>();
      var missionsController = context.GetBean<IMissionsUIController>();
      ILoadSceneManager loadSceneManager = context.GetBean<ILoadSceneManager>();
      // OnOpen runs before any round is started, and the first start is expected to load "Test0".
      missionsController.OnOpen();
      missionsController.StartCurrentRound();
      loadSceneManager.Received().LoadSceneAsync("Test0", Arg.Any<LoadSceneMode>(), Arg.Any<bool>());
      // Two backward changes and one forward change are expected to leave the round whose scene is
      // "Test1".
      missionsController.ChangeMission(false);
      missionsController.ChangeMission(false);
      missionsController.ChangeMission(true);
      missionsController.StartCurrentRound();
      loadSceneManager.Received().LoadSceneAsync("Test1", Arg.Any<LoadSceneMode>(), Arg.Any<bool>());
      // Clicking the second test line switches lines, so the next start is expected to load
      // "Test2".
      missionsController.MissionsLineClicked(stuff.TestLines[1]);
      missionsController.StartCurrentRound();
      loadSceneManager.Received().LoadSceneAsync("Test2", Arg.Any<LoadSceneMode>(), Arg.Any<bool>());
    }

    [UnityTest]
    public IEnumerator Start_Load_Location()
    {
      MockManagers();
      yield return LoadScene();
      var stuff = Object.FindObjectOfType<MissionsUIControllerTestStuff>();
      var missionsController = context.GetBean<IMissionsUIController>();
      ILoadSceneManager loadSceneManager = context.GetBean<ILoadSceneManager>();
      missionsController.OnOpen();
      // The out argument is a discard, needed only so the Received check can match the
      // SceneIsReady signature.
      float _;
      // Opening checks whether the third line's scene is ready with false. After the download
      // click and a one-second wait, the same check is expected with true.
      loadSceneManager.Received().SceneIsReady("Test3", out _, false);
      missionsController.LineDownloadClicked(stuff.TestLines[2]);
      yield return new WaitForSeconds(1);
      loadSceneManager.Received().SceneIsReady("Test3", out _, true);
    }

    /// <summary>
    /// The lines are looked up at call time because MockManagers runs before the scene, and its
    /// test component, are loaded.
    /// </summary>
    private static System.Func<NSubstitute.Core.CallInfo, System.Collections.Generic.List<MissionsLine>> GetTestLines = (NSubstitute.Core.CallInfo info) => {
      MissionsUIControllerTestStuff stuff = Object.FindObjectOfType<MissionsUIControllerTestStuff>();
      return stuff.TestLines;
    };

    void MockManagers()
    {
      var missionsManager = TestUtils.Mock<IMissionsManager>();
      missionsManager.GetAvaibleMissionsLines().Returns(GetTestLines);
      // Every round id reports as passed, so nothing in the test lines is locked.
      missionsManager.IsRoundPassed(Arg.Any<int>()).Returns(true);
    }
  }
}
