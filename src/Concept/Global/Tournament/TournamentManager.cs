using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Menu.Tournament;
using Brarorix.Injectro.Core;
using UnityEngine;
using Random = UnityEngine.Random;
using static Brarorix.Concept.Global.KeysContainer;

namespace Brarorix.Concept.Global.Tournament
{
    /// <summary>
    /// Offline tournaments: the other players are generated and kept in the preferences. A finished
    /// tournament mission places the local player by its score and pays the reward of the place's
    /// tier, the first reward on the stage's first finish and the second one after. Each whole day
    /// without play moves the player down.
    /// </summary>
    [Singleton]
    public class TournamentManager : MonoBehaviour, ITournamentManager, IPostResolved
    {
        private const string FakeThousandTopKey = "FakeThousandTopKey";
        private const string FakeTenTopKey = "FakeTenTopKey";
        private const string LastTournamentPlayTimeKey = "LastTournamentPlayTimeKey";
        private const string PlayerTournamentInfoKey = "PlayerTournamentInfoKey";
        private const string DefaultPlayerName = "Player";
        private const int TopSize = 10;
        private const int NeighboursCount = 5;
        private const int MoveDownPlacesPerDay = 10;

        [SerializeField] private TournamentDataBase dataBase;

        [Inject] private IPreferenceManager preferenceManager;
        [Inject] private ITimeManager timeManager;
        [Inject] private IGoodsManager goodsManager;

        private Dictionary<int, List<PlayerTournamentContent>> thousandTops; // tournamentID => the players around the local one
        private Dictionary<int, List<PlayerTournamentContent>> tenTops; // tournamentID => the ten best players
        private Dictionary<int, DateTime> lastPlayTimes;
        private PlayerTournamentContent mainPlayer;

        public void PostResolved()
        {
            thousandTops = preferenceManager.LoadValue(FakeThousandTopKey, new Dictionary<int, List<PlayerTournamentContent>>());
            tenTops = preferenceManager.LoadValue(FakeTenTopKey, new Dictionary<int, List<PlayerTournamentContent>>());
            lastPlayTimes = preferenceManager.LoadValue(LastTournamentPlayTimeKey, new Dictionary<int, DateTime>());
            mainPlayer = preferenceManager.LoadValue(PlayerTournamentInfoKey, new PlayerTournamentContent
            {
                NickName = preferenceManager.LoadValue(OptionsKeys.PlayerName, DefaultPlayerName), IsLocal = true
            });

            var now = timeManager.GetCurrentDateTime();
            foreach (var tournamentID in lastPlayTimes.Keys.ToList())
            {
                var daysAway = (now - lastPlayTimes[tournamentID]).Days;
                if (daysAway > 0 && mainPlayer.GetTournamentPlace(tournamentID) > 0)
                {
                    mainPlayer.MoveDown(tournamentID, daysAway * MoveDownPlacesPerDay);
                    // Only whole days count, so the part of a day left over still counts next time.
                    lastPlayTimes[tournamentID] = lastPlayTimes[tournamentID].AddDays(daysAway);
                    Save();
                }
            }
        }

        public void TournamentMissionCompleted(MissionReward reward, int tournamentID)
        {
            var tournament = dataBase.Tournaments[tournamentID];
            var score = reward.Total();
            var place = GetPlaceForScore(tournament, score);
            mainPlayer.SetTournamentScore(tournamentID, score);
            mainPlayer.SetTournamentStagePlace(tournamentID, place);

            // The smallest top that holds the place pays; a place past every top pays nothing.
            var tier = tournament.RewardContents.OrderBy(item => item.TopPlace).FirstOrDefault(item => place <= item.TopPlace);
            if (tier != null)
            {
                foreach (var rewardContent in mainPlayer.StageIsCompleted(tournamentID) ? tier.SecondReward : tier.FirstReward)
                {
                    goodsManager.GiveUniversalReward(rewardContent.Type, rewardContent.CountOrId);
                }
            }

            mainPlayer.AddCompletedStage(tournamentID);
            lastPlayTimes[tournamentID] = timeManager.GetCurrentDateTime();
            Save();
        }

        /// <summary>
        /// Open once the player has bought the tournament's weapon.
        /// </summary>
        public bool IsTournamentAvilable(int tournamentID)
        {
            return tournamentID >= 0 && tournamentID < dataBase.Tournaments.Count && goodsManager.GetBoughtWeapons()
                .Any(weapon => weapon.ID == dataBase.Tournaments[tournamentID].RequiredWeaponID);
        }

        /// <summary>
        /// The ten best, the local player among them once placed there; else the local player with
        /// the players just above and below.
        /// </summary>
        public List<PlayerTournamentContent> GetTournamentTable(int tournamentID)
        {
            var tournament = dataBase.Tournaments[tournamentID];
            var place = mainPlayer.GetTournamentPlace(tournamentID);
            List<PlayerTournamentContent> table;
            if (place <= TopSize)
            {
                if (!tenTops.TryGetValue(tournamentID, out var tenTop))
                {
                    tenTops[tournamentID] = tenTop = GeneratePlayers(tournament, tournamentID, 1, TopSize);
                    Save();
                }

                // The local player pushes the ones from its place on down a row.
                for (int i = 0; i < tenTop.Count; i++)
                {
                    tenTop[i].SetTournamentStagePlace(tournamentID, place == 0 || i + 1 < place ? i + 1 : i + 2);
                }

                table = tenTop.Where(player => player.GetTournamentPlace(tournamentID) <= TopSize).ToList();
            }
            else
            {
                var firstPlace = place - NeighboursCount;
                if (!thousandTops.TryGetValue(tournamentID, out var neighbours) ||
                    neighbours.Count == 0 || neighbours[0].GetTournamentPlace(tournamentID) != firstPlace)
                {
                    thousandTops[tournamentID] = neighbours = GeneratePlayers(tournament, tournamentID, firstPlace, NeighboursCount * 2 + 1);
                    neighbours.RemoveAt(NeighboursCount);
                    Save();
                }

                table = neighbours.ToList();
            }

            if (place > 0)
            {
                table.Add(mainPlayer);
            }

            return table.OrderBy(player => player.GetTournamentPlace(tournamentID)).ToList();
        }

        public PlayerTournamentContent GetMainPlayerTournamentContent()
        {
            return mainPlayer;
        }

        /// <summary>
        /// Between two places of the table the place goes linearly with the score; a score below
        /// the table's last one is one place past it.
        /// </summary>
        private static int GetPlaceForScore(TournamentContent tournament, int score)
        {
            var steps = tournament.PlacePerScore.OrderBy(item => item.Place).ToList();
            if (score >= steps[0].RequiredScore)
            {
                return steps[0].Place;
            }

            for (int i = 1; i < steps.Count; i++)
            {
                if (score >= steps[i].RequiredScore)
                {
                    return Interpolate(score, steps[i].RequiredScore, steps[i - 1].RequiredScore, steps[i].Place, steps[i - 1].Place);
                }
            }

            return steps[steps.Count - 1].Place + 1;
        }

        /// <summary>
        /// The score a place takes: the reverse of GetPlaceForScore; past the table's last place it
        /// falls in proportion to the place.
        /// </summary>
        private static int GetScoreForPlace(TournamentContent tournament, int place)
        {
            var steps = tournament.PlacePerScore.OrderBy(item => item.Place).ToList();
            if (place <= steps[0].Place)
            {
                return steps[0].RequiredScore;
            }

            for (int i = 1; i < steps.Count; i++)
            {
                if (place <= steps[i].Place)
                {
                    return Interpolate(place, steps[i].Place, steps[i - 1].Place, steps[i].RequiredScore, steps[i - 1].RequiredScore);
                }
            }

            var last = steps[steps.Count - 1];
            return (int) ((float) last.RequiredScore * last.Place / place);
        }

        private static int Interpolate(int value, int from, int to, int fromResult, int toResult)
        {
            return fromResult + (int) ((long) (value - from) * (toResult - fromResult) / (to - from));
        }

        private static List<PlayerTournamentContent> GeneratePlayers(TournamentContent tournament, int tournamentID, int firstPlace, int count)
        {
            var players = new List<PlayerTournamentContent>();
            for (int place = firstPlace; place < firstPlace + count; place++)
            {
                var player = new PlayerTournamentContent {NickName = DefaultPlayerName + Random.Range(1000, 10000)};
                player.SetTournamentStagePlace(tournamentID, place);
                player.SetTournamentScore(tournamentID, GetScoreForPlace(tournament, place));
                players.Add(player);
            }

            return players;
        }

        private void Save()
        {
            preferenceManager.SaveValue(FakeThousandTopKey, thousandTops);
            preferenceManager.SaveValue(FakeTenTopKey, tenTops);
            preferenceManager.SaveValue(LastTournamentPlayTimeKey, lastPlayTimes);
            preferenceManager.SaveValue(PlayerTournamentInfoKey, mainPlayer);
        }
    }
}
