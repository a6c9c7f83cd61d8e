/*
 * Integration tests that load a scene and check an energy manager through its interface. One test
 * raises the maximum and restores; the other spends, clamps and refills over time. Preference and
 * time lookups are stubbed with NSubstitute, so the test controls the stored values and the clock.
 */
using Brarorix.Concept.Global.Preference;
using NSubstitute;
using System;
using System.Collections;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using TestUtils = Brarorix.Concept.Common.TestHelpers.TestUtils;
using UnityEngine;
using UnityEngine.TestTools;
using Brarorix.Concept.Global.TimeManager;
using static Brarorix.Concept.Global.KeysContainer;

namespace Brarorix.Concept.Menu.Energy.Test
{
	public class EnergyManagerTest : BaseLoadSceneForTest
	{
		protected override string SceneName => "EnergyManagerTestScene";

		[UnityTest]
		public IEnumerator Increase_Max_Energy()
		{
			var preferences = TestUtils.Mock<IPreferenceManager>();
			// Echoes the default argument (index 1) back, so the loaded count is whatever default
			// the manager asks with; the test expects that default to be 10.
			preferences.LoadValue(EnergyKeys.EnergyCountKey, Arg.Any<int>())
				.Returns(info => (int) info[1]);
			yield return LoadScene();
			var energy = context.GetBean<IEnergyManager>();
			Assert.That(energy.GetEnergyCount(), Is.EqualTo(10));
			energy.IncreaseMaxEnergy();
			energy.RestoreEnergy();
			Assert.That(energy.GetEnergyCount(), Is.EqualTo(12));
			// With the increased flag stubbed as true, reloading the scene checks that the raised
			// maximum of 12 comes back from preferences, while the count still starts at 10.
			preferences.LoadValue(EnergyKeys.EnergyIncreasedKey, Arg.Any<bool>()).Returns(true);
			yield return LoadScene();
			energy = context.GetBean<IEnergyManager>();
			Assert.That(energy.GetEnergyCount(), Is.EqualTo(10));
			energy.RestoreEnergy();
			Assert.That(energy.GetEnergyCount(), Is.EqualTo(12));
		}

		[UnityTest]
		[Timeout(60000)]
		public IEnumerator Change_And_Refill_Energy()
		{
			yield return LoadScene();
			var energyManager = context.GetBean<IEnergyManager>();
			energyManager.RestoreEnergy();
			Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(10));
			energyManager.ChangeEnergy(-5);
			Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(5));
			energyManager.ChangeEnergy(100);
			Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(10));
			energyManager.ChangeEnergy(-100);
			Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(0));
			yield return new WaitForSeconds(.1f);
			// Speeds game time tenfold, so the 30-second wait below takes about 3 real seconds;
			// TearDown sets it back to 1 so later tests run at normal speed.
			Time.timeScale = 10;
			var timeManager = context.GetBean<ITimeManager>();
			var preferenceManager = context.GetBean<IPreferenceManager>();
			// Both beans are configured with Returns here, so this scene must provide them as
			// substitutes.
			preferenceManager.LoadValue(EnergyKeys.LastAutoRefillEnergyTime, Arg.Any<DateTime>()).Returns(DateTime.Now);
			// The last refill is stored as now and the clock reads 15 minutes ahead; starting from
			// 0, the test expects 3 after this gap.
			timeManager.GetCurrentDateTime().Returns(DateTime.Now.AddMinutes(15));
			yield return new WaitForSeconds(30f);
			Assert.That(energyManager.GetEnergyCount(), Is.EqualTo(3));
		}

		[TearDown]
		public void ResetTimeScale()
		{
			Time.timeScale = 1f;
		}
	}
}
