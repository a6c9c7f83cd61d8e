using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Menu.Tournament;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// G15: the offline tournament of the first scene's data (places 1, 10, 100 and 1000 for 10000, 6000, 3000
    /// and 1000 points; weapon 2 required) paying through the goods.
    /// </summary>
    public class TournamentJobTests : JobTest
    {
        private static IEnumerable<int> Places(IEnumerable<PlayerTournamentContent> table)
        {
            return table.Select(player => player.GetTournamentPlace(0));
        }

        [UnityTest]
        public IEnumerator G15_finishes_place_the_player_by_score_and_pay_its_top_and_days_away_move_it_down()
        {
            PlayerPrefs.DeleteAll();
            yield return LoadComposed("InitScene");
            var tournaments = Global<ITournamentManager>();
            var goods = Global<IGoodsManager>();
            Assert.That(tournaments.IsTournamentAvilable(0), Is.False);
            goods.AddBoughtWeapon(2);
            Assert.That(tournaments.IsTournamentAvilable(0) && !tournaments.IsTournamentAvilable(1), Is.True);
            Assert.That(Places(tournaments.GetTournamentTable(0)), Is.EqualTo(Enumerable.Range(1, 10)));
            Assert.That(tournaments.GetTournamentTable(0).Any(player => player.IsLocal), Is.False);

            var money = goods.Money;
            tournaments.TournamentMissionCompleted(new MissionReward(7000, 1000, 500, 500, 9, 2, 1, 1000), 0);
            var table = tournaments.GetTournamentTable(0);
            Assert.That(Places(table), Is.EqualTo(Enumerable.Range(1, 10)));
            Assert.That(table[0].IsLocal, Is.True);
            Assert.That(goods.Money - money, Is.EqualTo(5000));

            // 4500 points lie halfway between places 10 and 100; a repeat finish pays the top 100's second reward.
            tournaments.TournamentMissionCompleted(new MissionReward(4500, 0, 0, 0, 0, 0, 0, 0), 0);
            table = tournaments.GetTournamentTable(0);
            Assert.That(Places(table), Is.EqualTo(Enumerable.Range(50, 11)));
            Assert.That(table[5].IsLocal && table[4].GetTournamentScore(0) > 4500 && table[6].GetTournamentScore(0) < 4500, Is.True);
            Assert.That(goods.Money - money, Is.EqualTo(5200));

            // Two and a half days away, as the saved play time tells at the next start: two days of 10 places.
            Global<IPreferenceManager>().SaveValue("LastTournamentPlayTimeKey", new Dictionary<int, DateTime> {{0, DateTime.Now.AddDays(-2.5)}});
            DestroyEverything();
            yield return LoadComposed("InitScene");
            tournaments = Global<ITournamentManager>();
            Assert.That(tournaments.GetMainPlayerTournamentContent().GetTournamentScore(0), Is.EqualTo(4500));
            Assert.That(Places(tournaments.GetTournamentTable(0)), Is.EqualTo(Enumerable.Range(70, 11)));
        }
    }
}
