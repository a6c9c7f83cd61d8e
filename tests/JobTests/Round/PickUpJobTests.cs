using System.Collections;
using System.Linq;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameStatus;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.PickUp;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using UnityEngine.UI;

namespace Brarorix.JobTests.Round
{
    /// <summary>
    /// Pick-ups in the round scene as the host composes it, from its pick-up settings.
    /// </summary>
    public class PickUpJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator R9_pick_ups_land_in_the_reachable_area_a_tap_collects_money_the_rest_expire()
        {
            // The reachable part of the location: the sectors east of the drop point.
            var pathManager = Substitute.For<IPathManager>();
            Mocks.Add(pathManager);
            pathManager.GetSector(Arg.Any<Vector3>()).Returns(info => ((Vector3) info[0]).x > 0 ? 1 : -1);
            pathManager.IsSectorWalkable(1).Returns(true);
            var cameraManager = Substitute.For<ICameraManager>();
            Mocks.Add(cameraManager);
            cameraManager.GetMainCamera().Returns(new GameObject("Main Camera").AddComponent<UnityEngine.Camera>());
            yield return LoadComposed("InitScene");
            Global<IInfoStashManager>().SetOverridedWeaponsInfo(new[] {new OverridedWeaponInfo {WeaponID = 0, WeaponUpgrades = new int[0]}});
            yield return Load("RoundMainT1_1");
            Random.InitState(7);

            SceneContext.Instance.GetBean<IPickUpManager>().DropPickUp(new[] {PickUpType.MoneySmall, PickUpType.MoneySmall, PickUpType.MoneySmall}, Vector3.zero);
            var pickUps = Object.FindObjectsOfType<BasePickUpObject>();
            Assert.That(pickUps.Select(pickUp => pickUp.transform.position.x > 0 && pickUp.transform.position.magnitude < 3), Is.EqualTo(new[] {true, true, true}));

            pickUps[0].OnPointerClick(null);
            Assert.That(SceneContext.Instance.GetBean<IGameStatusManager>().GetCollectedMoneyCount(), Is.EqualTo(5));
            var log = SceneContext.Instance.GetBean<Brarorix.Concept.Round.GameUI.IGameView>().GetGameObject().GetComponentsInChildren<Text>(true);
            Assert.That(log.Select(text => text.text), Has.Member("+5$"));

            yield return new WaitForSeconds(3.1f);
            Assert.That(Object.FindObjectsOfType<BasePickUpObject>(), Is.Empty);
        }
    }
}
