/*
 * Drops pick-ups in the composed round scene with the path map mocked, so that only positions with
 * x above 0 fall in a walkable sector. Then checks where they land, that a tap collects one, and
 * that the others last about three seconds.
 */
using System.Collections;
using System.Linq;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.PickUp;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Round
{
    /// <summary>
    /// Pick-ups in the round scene as the host composes it, from its pick-up settings.
    /// </summary>
    public class PickUpJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator R9_pick_ups_land_in_the_reachable_area_and_expire_after_their_life_time_unless_tapped()
        {
            // The reachable part of the location: the sectors east of the drop point.
            var pathManager = Substitute.For<IPathManager>();
            Mocks.Add(pathManager);
            // Sector 1 for points east of x = 0 and -1 otherwise. Only sector 1 is configured as
            // walkable; an unconfigured bool call on the substitute returns false.
            pathManager.GetSector(Arg.Any<Vector3>()).Returns(info => ((Vector3) info[0]).x > 0 ? 1 : -1);
            pathManager.IsSectorWalkable(1).Returns(true);
            yield return LoadComposed("InitScene");
            yield return Load("RoundMainT1_1");
            // Seeds Unity's random generator after loading, so the drop spots repeat from run to
            // run.
            Random.InitState(7);

            Scene<IPickUpManager>().DropPickUp(new[] {PickUpType.MoneySmall, PickUpType.MoneySmall, PickUpType.MoneySmall}, Vector3.zero);
            var pickUps = Object.FindObjectsOfType<BasePickUpObject>();
            Assert.That(pickUps.Select(pickUp => pickUp.transform.position.x > 0 && pickUp.transform.position.magnitude < 3), Is.EqualTo(new[] {true, true, true}));

            // A tap collects the pick-up at once, leaving two.
            pickUps[0].OnPointerClick(null);
            Assert.That(Object.FindObjectsOfType<BasePickUpObject>().Length, Is.EqualTo(2));
            // They are still there at 2.9 s and gone by 3.1 s.
            yield return new WaitForSeconds(2.9f);
            Assert.That(Object.FindObjectsOfType<BasePickUpObject>().Length, Is.EqualTo(2));
            yield return new WaitForSeconds(0.2f);
            Assert.That(Object.FindObjectsOfType<BasePickUpObject>(), Is.Empty);
        }
    }
}
