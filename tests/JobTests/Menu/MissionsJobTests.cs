/*
 * Plays the missions map through from the menu. A round is chosen and started, its result is set
 * on the info stash as a round would set it, and the reloaded menu shows the win or lose view and
 * pays out. The round scenes are registered empty, so only the menu's side is checked. The second
 * test saves progress, restarts so the menu reads it, and checks that neither a round without
 * energy nor a challenge before its day starts anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.Level;
using Brarorix.Concept.Menu.LowPower;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Result;
using NUnit.Framework;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Menu
{
    /// <summary>
    /// M5: a round chosen on the missions map is started, and the menu settles its result.
    /// </summary>
    public class MissionsJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator M5_a_round_started_on_the_map_loads_and_the_menu_shows_its_result_with_the_reward()
        {
            yield return LoadMenu();
            // The round played in these scenes is job R9's; here they are empty.
            foreach (var scene in new[] {"RoundMainT1_Tutorial", "RoundMainT1_1", "LocationSceneAlpha"})
            {
                // Registered after LoadMenu, these names load as empty scenes when the map starts
                // a round.
                SceneRegistry.Register(scene, () => { });
            }

            // Weapons 0 and 1 are equipped, with the pistol, weapon 0, in the first slot that the
            // power check reads.
            Global<IGoodsManager>().SetGoodsValue(GoodsType.EquipedWeapons, new[] {0, 1});
            var view = (MissionsView) Scene<IMissionsView>();
            view.Open();
            // The main line starts on its first round, the tutorial's, and the next opens once it is passed.
            view.NextRoundClick();
            Assert.That(view.RoundNumberText.text, Is.EqualTo("1/6"));
            var energy = Scene<IEnergyManager>().GetEnergyCount();
            var level = Scene<ILevelManager>();
            var experience = level.GetProgress();
            view.PlayClick();
            // Play loads both the location and the round scene; the wait is on the location, and
            // the round is then checked as loaded too.
            yield return WaitForScene("LocationSceneAlpha");
            Assert.That(SceneManager.GetSceneByName("RoundMainT1_Tutorial").isLoaded, Is.True);
            var stash = Global<IInfoStashManager>();
            // The first main round has id 11; the second test saves 11 and 12 as passed rounds.
            Assert.That(stash.GetRoundID(), Is.EqualTo(11));
            Assert.That(stash.GetLineType(), Is.EqualTo(MissionsLineType.Main));

            var money = Global<IGoodsManager>().Money;
            stash.SetRoundStatus(RoundStatus.Win);
            // The lose view below totals 15 for the same reward, so the win's 115 is that 15 plus
            // the round's own 100.
            stash.SetRewardForRound(new MissionReward(10, 0, 0, 5, 1, 0, 0, 0));
            Global<ILoadSceneManager>().LoadSceneAsync("Menu");
            yield return WaitForScene("Menu");
            var win = (WinView) Scene<IWinView>();
            Assert.That(win.gameObject.activeSelf, Is.True);
            // The round's own reward, 100, with the points and the money collected.
            Assert.That(win.TotalText.text, Is.EqualTo("115"));
            Assert.That(Global<IGoodsManager>().Money, Is.EqualTo(money + 115));
            // A win adds 20 experience and costs one energy.
            Assert.That(Scene<ILevelManager>().GetProgress(), Is.EqualTo(experience + 20));
            Assert.That(Scene<IEnergyManager>().GetEnergyCount(), Is.EqualTo(energy - 1));
            win.ContinueClick();
            view = (MissionsView) Scene<IMissionsView>();
            view.Open();
            Assert.That(view.RoundNumberText.text, Is.EqualTo("2/6"));
            // The round needs power 12, the pistol in the first slot has 10: the player is warned first.
            view.PlayClick();
            var lowPower = (LowPowerView) Scene<ILowPowerView>();
            Assert.That(lowPower.gameObject.activeSelf, Is.True);
            // Proceeding past the warning still starts the round.
            lowPower.ProceedClick();
            yield return WaitForScene("RoundMainT1_1");

            stash.SetRoundStatus(RoundStatus.Lose);
            stash.SetRewardForRound(new MissionReward(10, 0, 0, 5, 1, 0, 0, 0));
            Global<ILoadSceneManager>().LoadSceneAsync("Menu");
            yield return WaitForScene("Menu");
            var lose = (LoseView) Scene<ILoseView>();
            Assert.That(lose.gameObject.activeSelf, Is.True);
            Assert.That(lose.TotalText.text, Is.EqualTo("15"));
        }

        [UnityTest]
        public IEnumerator Missions_a_round_waits_for_the_energy_it_costs_and_a_challenge_for_its_next_day()
        {
            yield return LoadMenu();
            var preferences = Global<IPreferenceManager>();
            // These values are saved directly, then the menu is restarted so it reads them on
            // load; PlayerPrefs survive DestroyEverything.
            preferences.SaveValue(KeysContainer.MissionsKeys.PassedRoundsKey, new List<int> {11, 12});
            preferences.SaveValue(KeysContainer.MissionsKeys.NewChallengeAvailableDateKey, DateTime.Now.Date.AddDays(1));
            DestroyEverything();
            yield return LoadMenu();
            var view = (MissionsView) Scene<IMissionsView>();
            view.Open();
            var energy = Scene<IEnergyManager>();
            // Spends all energy, whatever the count.
            energy.ChangeEnergy(-energy.GetEnergyCount());
            var round = Global<IInfoStashManager>().GetRoundID();
            // With no energy, the energy view opens and the stash's round id stays as it was, so
            // no round started.
            view.PlayClick();
            Assert.That(Scene<IEnergyView>().GetGameObject().activeSelf, Is.True);
            Assert.That(Global<IInfoStashManager>().GetRoundID(), Is.EqualTo(round));
            energy.RestoreEnergy();

            // The challenge line is picked by its shown name. Its next challenge date is tomorrow,
            // so the play button is hidden and a play click leaves the round id unchanged.
            view.GetComponentsInChildren<MissionsLineUIItem>().First(item => item.LineNameText.text == "挑战").ItemClick();
            Assert.That(view.PlayButton.activeSelf, Is.False);
            view.PlayClick();
            Assert.That(Global<IInfoStashManager>().GetRoundID(), Is.EqualTo(round));
        }
    }
}
