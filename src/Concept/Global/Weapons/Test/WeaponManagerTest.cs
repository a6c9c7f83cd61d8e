/*
 * Integration tests that load a test scene, take the IWeaponManager from the injection context and
 * check the stat values it returns. The first test reads weapon 666 three ways: with no upgrades,
 * with three levels in each of three upgrade slots, and fully upgraded. Its expected numbers come
 * from that scene's weapon database. The second test puts a substituted network resources manager
 * in place before loading and checks that a weapon needing a download goes through it.
 */
using System.Collections;
using Brarorix.Concept.Global.NetworkResources;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using NSubstitute;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.Weapons.Test
{
    public class WeaponManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "WeaponManagerTestScene";

        [UnityTest]
        public IEnumerator Load_Weapon_With_Different_Upgrades()
        {
            yield return LoadScene(SceneName);

            IWeaponManager weaponManager        = context.GetBean<IWeaponManager>();
           
            // An empty upgrade array makes the upgrade loop run zero times, so these are the
            // database's base stats.
            WeaponConfig   withoutUpgrades      = weaponManager.GetWeapon(666, new int[0]);

            Assert.That(withoutUpgrades[WeaponStatType.Power],      Is.EqualTo(1));
            Assert.That(withoutUpgrades[WeaponStatType.Damage],     Is.EqualTo(5));
            Assert.That(withoutUpgrades[WeaponStatType.Stability],  Is.EqualTo(10));
            Assert.That(withoutUpgrades[WeaponStatType.FireRate],   Is.EqualTo(1));

            // Entry i is how many levels of Upgrades[i] to apply, so weapon 666 needs at least
            // three upgrades with at least three levels each.
            int[] oneUpgradesArray = new int[] {3, 3, 3};

            WeaponConfig   firstUpgrades        = weaponManager.GetWeapon(666, oneUpgradesArray);

            Assert.That(firstUpgrades[WeaponStatType.Power],      Is.EqualTo(3));
            Assert.That(firstUpgrades[WeaponStatType.Damage],     Is.EqualTo(35));
            Assert.That(firstUpgrades[WeaponStatType.Stability],  Is.EqualTo(310));
            Assert.That(firstUpgrades[WeaponStatType.FireRate],   Is.EqualTo(1));

            WeaponConfig   maxUpgrades        = weaponManager.GetWeaponWithMaxUpgrades(666);
    
            Assert.That(maxUpgrades[WeaponStatType.Power],      Is.EqualTo(30));
            Assert.That(maxUpgrades[WeaponStatType.Damage],     Is.EqualTo(100));
            Assert.That(maxUpgrades[WeaponStatType.Stability],  Is.EqualTo(313));
            Assert.That(maxUpgrades[WeaponStatType.FireRate],   Is.EqualTo(1));

            yield return null;
        }

        [UnityTest]
        public IEnumerator Load_Weapon_From_Bundle()
        {
            // Configured before LoadScene, because the later Received checks only pass if the
            // scene's WeaponManager is given this substitute.
            var networkManager      = TestUtils.Mock<INetworkResourcesManager>();
            networkManager.GetContentBundleDownloadedStatus(
                Arg.Any<string>(), out float f, Arg.Any<bool>()).Returns(false);

            networkManager.GetObjectFromBundle<UnityEngine.GameObject>(
                Arg.Any<string>(), 
                Arg.Any<string>()).Returns(new UnityEngine.GameObject());
        
            yield return LoadScene(SceneName);

            IWeaponManager weaponManager     = context.GetBean<IWeaponManager>();

            // The status call reaches the substitute only if weapon 777 has NeedToDownload true.
            weaponManager.IsWeaponDownloaded(777, out float progress);
            networkManager.Received().GetContentBundleDownloadedStatus(Arg.Any<string>(), out progress);

            weaponManager.GetWeaponWithMaxUpgrades(777);
            networkManager.Received().GetObjectFromBundle<UnityEngine.GameObject>(Arg.Any<string>(), Arg.Any<string>());

            yield return null;
        }
    }
}
