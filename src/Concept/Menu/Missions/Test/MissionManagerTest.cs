/*
 * Scene-based tests for the missions manager. Each test configures substitutes for the preference,
 * tournament and info-stash managers, then loads the test scene and checks calls recorded on those
 * substitutes or the mission lines the manager reports. A second LoadScene in the same test reruns
 * scene startup against substitutes whose return values were changed in between.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.InfoStash;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Menu.Tournament;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Missions.Test
{
  public class MissionManagerTest: BaseLoadSceneForTest
  {
    protected override string SceneName { get { return "MissionManagerTestScene"; } }

    [UnityTest]
    public IEnumerator Load_And_Save_Passed_Rounds()
    {
      var preferenceManagerMock = TestUtils.Mock<IPreferenceManager>();
      // The empty list for any key means no rounds count as passed when the scene starts.
      preferenceManagerMock.LoadValue(Arg.Any<string>(), Arg.Any<List<int>>()).Returns(new List<int>());
      var tournamentManagerMock = TestUtils.Mock<ITournamentManager>();
      var infoStashManagerMock = TestUtils.Mock<IInfoStashManager>();
      infoStashManagerMock.GetRoundID().Returns(1);
      infoStashManagerMock.GetRoundStatus().Returns(RoundStatus.Win);
      infoStashManagerMock.GetRewardForRound().Returns(new MissionReward(1,1,1, 1, 1, 1, 1, 1));
      yield return LoadScene();
      // Received on this bean only works if the context supplies an NSubstitute substitute for the
      // win view.
      var winViewMock = context.GetBean<IWinView>();

      // A won round should cause the passed-rounds list to be read and written back under the same
      // key, and the result screen to show a reward.
      preferenceManagerMock.Received().LoadValue(MissionsKeys.PassedRoundsKey, Arg.Any<List<int>>());
      preferenceManagerMock.Received().SaveValue(MissionsKeys.PassedRoundsKey, Arg.Any<List<int>>());
      winViewMock.Received().ShowResult(Arg.Any<MissionReward>());

      infoStashManagerMock.GetRoundID().Returns(10);
      infoStashManagerMock.GetLineID().Returns(4);
      infoStashManagerMock.GetRoundStatus().Returns(RoundStatus.Win);
      infoStashManagerMock.GetRewardForRound().Returns(new MissionReward(10,10,10, 10, 10, 10, 10, 10));
      yield return LoadScene();
      tournamentManagerMock.Received().TournamentMissionCompleted(Arg.Any<MissionReward>(), 0);
    }

    [UnityTest]
    public IEnumerator Line_Unlock_Condition()
    {
      var preferenceManagerMock = TestUtils.Mock<IPreferenceManager>();
      // With only round 0 passed, the manager is expected to offer two mission lines.
      preferenceManagerMock.LoadValue(Arg.Any<string>(), Arg.Any<List<int>>()).Returns(new List<int>{0 });
      yield return LoadScene();
      IMissionsManager missionsManager = context.GetBean<IMissionsManager>();
      var missionsLines = missionsManager.GetAvaibleMissionsLines();
      Assert.That(missionsLines.Count, Is.EqualTo(2));
    }

    [UnityTest]
    public IEnumerator Support_Line_Unlock_Condition()
    {
      var preferenceManagerMock = TestUtils.Mock<IPreferenceManager>();
      // Only the passed-rounds key is matched here. Rounds 1–4 give two lines, and adding round 5
      // is expected to open a third.
      preferenceManagerMock.LoadValue(MissionsKeys.PassedRoundsKey, Arg.Any<List<int>>()).Returns(new List<int>{1,2,3,4});
      yield return LoadScene();
      IMissionsManager missionsManager = context.GetBean<IMissionsManager>();
      var missionsLines = missionsManager.GetAvaibleMissionsLines();
      Assert.That(missionsLines.Count, Is.EqualTo(2));
      preferenceManagerMock.LoadValue(MissionsKeys.PassedRoundsKey, Arg.Any<List<int>>()).Returns(new List<int>{1,2,3,4,5});
      yield return LoadScene();
      missionsManager = context.GetBean<IMissionsManager>();
      missionsLines = missionsManager.GetAvaibleMissionsLines();
      Assert.That(missionsLines.Count, Is.EqualTo(3));
    }
  }
}
