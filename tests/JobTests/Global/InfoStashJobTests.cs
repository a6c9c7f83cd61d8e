/*
 * Checks several global services of the composed first scene in one pass: a JSON round trip of a
 * weapon array and of a boxed integer, stash values set before a scene change and read back inside
 * the new scene, the current time, and one mob's stats from the MobDatabase resource.
 */
using System;
using System.Collections;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.MobsData;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// The small global helpers: JSON, the info stash carried between scenes, time, mob stats.
    /// </summary>
    public class InfoStashJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator G16_json_round_trip_info_stash_across_a_scene_change_time_and_mob_stats()
        {
            yield return LoadComposed("InitScene");
            var serializer = Global<IJSONSerializer>();
            var weapons = serializer.Deserialize<OverridedWeaponInfo[]>(
                serializer.Serialize(new[] {new OverridedWeaponInfo {WeaponID = 3, WeaponUpgrades = new[] {1, 2}}}));
            // Deserialize without a type returns an object; the cast to int throws unless the
            // number comes back boxed as an int.
            Assert.That((int) serializer.Deserialize(serializer.Serialize(256)), Is.EqualTo(256));
            // The stored weapons are the ones that made the round trip, so the reads below also
            // check the deserialized array.
            Global<IInfoStashManager>().SetOverridedWeaponsInfo(weapons);
            Global<IInfoStashManager>().SetRoundID(7);

            // The new scene holds only a SceneContext; its stash must still carry the values set
            // through the global one before the load.
            SceneRegistry.Register("G16Scene", () => Add<SceneContext>());
            yield return Load("G16Scene");
            var stash = Scene<IInfoStashManager>();
            Assert.That(stash.GetRoundID(), Is.EqualTo(7));
            Assert.That(stash.GetOverridedWeaponsInfo()[0].WeaponID, Is.EqualTo(3));
            Assert.That(stash.GetOverridedWeaponsInfo()[0].WeaponUpgrades, Is.EqualTo(new[] {1, 2}));
            // Only checks that the clock is within one minute of the machine's local time.
            Assert.That(Global<ITimeManager>().GetCurrentDateTime(), Is.EqualTo(DateTime.Now).Within(TimeSpan.FromMinutes(1)));

            // Nothing of the composed InitScene holds the mob database: the round's PedestrianManager does.
            var baseEnemy = Resources.Load<MobDatabase>("MobDatabase").GetMobStats("BaseEnemy");
            Assert.That(new[] {baseEnemy.MaxHealth, baseEnemy.MovementSpeed, baseEnemy.AttackDamage}, Is.EqualTo(new[] {100f, 1.5f, 10f}));
        }
    }
}
