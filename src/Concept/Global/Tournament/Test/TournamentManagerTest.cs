/*
 * Play-mode tests for the tournament manager, run against a dedicated test scene that supplies the
 * manager through its dependency context. Each test mocks the time and goods services and calls
 * MockPreferenceManager before yielding LoadScene, so saved tables, play times and the local
 * player's content live in this class's fields instead of real storage. After loading, a test
 * takes the manager from the context and the tournament data from a scene component. It then
 * completes missions with scores taken from the tournament's PlacePerScore or reward tables and
 * checks table order, the local player's position, money paid, and how the place changes after
 * time passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Menu.Tournament;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.Tournament.Test
{
    public class TournamentManagerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// Name of the scene handed to the base test class; the tests expect it to hold a
        /// TournametnManagerTestContent.
        /// </summary>
        protected override string SceneName => "TournamentManagerTestScene";

        /// <summary>
        /// The local player's content as the preference mock hands it out; null means nothing is
        /// stored yet, so the next load under "PlayerTournamentInfoKey" keeps the default the
        /// caller passes.
        /// </summary>
        private PlayerTournamentContent mainPlayerTournamentContent;

        /// <summary>
        /// Saved tables keyed by tournament ID, one per fake storage key; save callbacks replace
        /// the field with the dictionary the manager writes, and load callbacks return the current
        /// field, so a save followed by a load yields the same instance.
        /// </summary>
        private Dictionary<int, List<PlayerTournamentContent>>
            thousandTops = new Dictionary<int, List<PlayerTournamentContent>>();

        private Dictionary<int, List<PlayerTournamentContent>>
            tenTops = new Dictionary<int, List<PlayerTournamentContent>>();

        /// <summary>
        /// Last play time per tournament ID, backing "LastTournamentPlayTimeKey".
        /// </summary>
        private Dictionary<int, DateTime> dateTimes = new Dictionary<int, DateTime>();

        /// <summary>
        /// The callbacks below read and write these fields when they are called, not when they are
        /// set up, so reassigning a field later changes what the next load returns.
        /// </summary>
        private void MockPreferenceManager()
        {
            // Each test starts from empty saved tables and times, whatever an earlier test saved.
            thousandTops = new Dictionary<int, List<PlayerTournamentContent>>();
            tenTops = new Dictionary<int, List<PlayerTournamentContent>>();
            dateTimes = new Dictionary<int, DateTime>();
            var preferenceManager = TestUtils.Mock<IPreferenceManager>();

            // ReturnsForAnyArgs runs the callback for any key and default; the switch picks the
            // backing field by key, and any other key gets null rather than the caller's default.
            preferenceManager.LoadValue<Dictionary<int, List<PlayerTournamentContent>>>(Arg.Any<string>(),
                    Arg.Any<Dictionary<int, List<PlayerTournamentContent>>>())
                .ReturnsForAnyArgs(info =>
                {
                    switch (info[0])
                    {
                        case "FakeThousandTopKey":
                            return thousandTops;
                        case "FakeTenTopKey":
                            return tenTops;
                        default:
                            return null;
                    }
                });

            preferenceManager.LoadValue<Dictionary<int, DateTime>>(Arg.Any<string>(),
                    Arg.Any<Dictionary<int, DateTime>>())
                .ReturnsForAnyArgs(info =>
                {
                    switch (info[0])
                    {
                        case "LastTournamentPlayTimeKey":
                            return dateTimes;
                        default:
                            return null;
                    }
                });

            preferenceManager.LoadValue<PlayerTournamentContent>(Arg.Any<string>(),
                    Arg.Any<PlayerTournamentContent>())
                .ReturnsForAnyArgs(info =>
                {
                    switch (info[0])
                    {
                        case "PlayerTournamentInfoKey":
                            // The first load adopts the caller's default as the stored content, so
                            // later loads return that same object and any change made to it is
                            // seen by them.
                            if (mainPlayerTournamentContent == null)
                            {
                                mainPlayerTournamentContent = (PlayerTournamentContent) info[1];
                            }

                            return mainPlayerTournamentContent;
                        default:
                            return null;
                    }
                });

            // When/Do runs the callback on each matching SaveValue call; saves under keys not
            // listed in the switch are dropped.
            preferenceManager.When(manager => manager.SaveValue<Dictionary<int, List<PlayerTournamentContent>>>(
                    Arg.Any<string>(), Arg.Any<Dictionary<int, List<PlayerTournamentContent>>>()))
                .Do(info =>
                {
                    switch (info[0])
                    {
                        case "FakeThousandTopKey":
                            thousandTops = (Dictionary<int, List<PlayerTournamentContent>>) info[1];
                            break;
                        case "FakeTenTopKey":
                            tenTops = (Dictionary<int, List<PlayerTournamentContent>>) info[1];
                            break;
                    }
                });

            preferenceManager.When(manager => manager.SaveValue<Dictionary<int, DateTime>>(
                    Arg.Any<string>(), Arg.Any<Dictionary<int, DateTime>>()))
                .Do(info =>
                {
                    switch (info[0])
                    {
                        case "LastTournamentPlayTimeKey":
                            dateTimes = (Dictionary<int, DateTime>) info[1];
                            break;
                    }
                });

            preferenceManager.When(manager => manager.SaveValue<PlayerTournamentContent>(
                    Arg.Any<string>(), Arg.Any<PlayerTournamentContent>()))
                .Do(info =>
                {
                    switch (info[0])
                    {
                        case "LastTournamentPlayTimeKey":
                            mainPlayerTournamentContent = (PlayerTournamentContent) info[1];
                            break;
                    }                 
                });
        }

        /// <summary>
        /// Checks table ordering before any score, then where the local player lands after scoring
        /// two different PlacePerScore thresholds.
        /// </summary>
        [UnityTest]
        public IEnumerator Get_tournament_table_test()
        {
            var timeManager = TestUtils.Mock<ITimeManager>();
            var goodsManager = TestUtils.Mock<IGoodsManagerForMock>();
            timeManager.GetCurrentDateTime().Returns(DateTime.Now);
            MockPreferenceManager();
            mainPlayerTournamentContent = null;
            const int tournamentID = 0;
            yield return LoadScene();
            var tournamentDataBase =
                GameObject.FindObjectOfType<TournametnManagerTestContent>()
                    .DataBase;
            var tournamentManager =
                context.GetBean<ITournamentManager>();

            // Required score of the entry with the lowest Place number, and below that of the
            // highest; e.g. entries {Place 1, score 500} and {Place 1000, score 10} give 500 and
            // 10.
            var scoreForFirstWinInThousandTop = tournamentDataBase.Tournaments[tournamentID].PlacePerScore
                .OrderBy(item => item.Place)
                .First()
                .RequiredScore;

            var scoreForFirstWinInTenTop = tournamentDataBase.Tournaments[tournamentID].PlacePerScore
                .OrderByDescending(item => item.Place)
                .First()
                .RequiredScore;
            var lastPlace = -1;

            // With no mission completed yet, the table holds only non-local players in strictly
            // rising place order.
            foreach (var player in tournamentManager.GetTournamentTable(tournamentID))
            {
                Assert.IsFalse(player.IsLocal);
                Assert.Greater(player.GetTournamentPlace(tournamentID), lastPlace);
                lastPlace = player.GetTournamentPlace(tournamentID);
            }

            // Scoring the lowest-Place threshold must put the local player first in the list with
            // place 1.
            tournamentManager.TournamentMissionCompleted(new MissionReward(scoreForFirstWinInThousandTop, 0, 0, 0, 0, 0,
                0, 0), tournamentID);

            lastPlace = -1;
            var mainContent = default(PlayerTournamentContent);
            var mainPlayerIndex = -1;
            // GetTournamentTable is called again for the bound and each item, so the assertions
            // rely on it returning the same contents every time.
            for (int i = 0; i < tournamentManager.GetTournamentTable(tournamentID).Count; i++)
            {
                var tournamentPlayer = tournamentManager.GetTournamentTable(tournamentID)[i];
                Assert.Greater(tournamentPlayer.GetTournamentPlace(tournamentID), lastPlace);
                lastPlace = tournamentPlayer.GetTournamentPlace(tournamentID);
                if (tournamentPlayer.IsLocal)
                {
                    mainContent = tournamentPlayer;
                    mainPlayerIndex = i;
                }
            }

            Assert.IsNotNull(mainContent);
            Assert.IsTrue(mainContent.IsLocal);
            Assert.That(mainContent.GetTournamentPlace(tournamentID), Is.EqualTo(1));
            Assert.That(mainPlayerIndex, Is.EqualTo(0));

            // After scoring the highest-Place threshold, the table must show exactly five players
            // above and five below the local player.
            tournamentManager.TournamentMissionCompleted(new MissionReward(scoreForFirstWinInTenTop, 0, 0, 0, 0, 0,
                0, 0), tournamentID);

            lastPlace = -1;
            mainContent = default(PlayerTournamentContent);


            var aboveMainContentPlayers = 0;
            var downMainContentPlayers = 0;
            var mainPlayerWasFound = false;

            for (int i = 0; i < tournamentManager.GetTournamentTable(tournamentID).Count; i++)
            {
                var tournamentPlayer = tournamentManager.GetTournamentTable(tournamentID)[i];
                Assert.Greater(tournamentPlayer.GetTournamentPlace(tournamentID), lastPlace);
                lastPlace = tournamentPlayer.GetTournamentPlace(tournamentID);
                if (tournamentPlayer.IsLocal)
                {
                    mainContent = tournamentPlayer;
                    mainPlayerIndex = i;
                    mainPlayerWasFound = true;
                    continue;
                }

                // Entries before the local player count as above, entries after it as below; an
                // eleven-entry table centred on the local player passes.
                if (!mainPlayerWasFound)
                {
                    aboveMainContentPlayers++;
                }
                else
                {
                    downMainContentPlayers++;
                }
            }

            Assert.IsNotNull(mainContent);
            Assert.IsTrue(mainContent.IsLocal);
            Assert.That(aboveMainContentPlayers, Is.EqualTo(5));
            Assert.That(downMainContentPlayers, Is.EqualTo(5));
        }

        /// <summary>
        /// Checks that a first completion pays the first-place money and that repeating the same
        /// score pays a smaller amount.
        /// </summary>
        [UnityTest]
        public IEnumerator Rewad_test()
        {
            var timeManager = TestUtils.Mock<ITimeManager>();
            timeManager.GetCurrentDateTime().Returns(DateTime.Now);
            var goodsManager = TestUtils.Mock<IGoodsManagerForMock>();
            var money = 0;
            mainPlayerTournamentContent = null;
            // Only Money grants are summed; any other goods type passed to GiveUniversalReward
            // leaves money unchanged.
            goodsManager.When(manger => manger.GiveUniversalReward(Arg.Any<GoodsType>(), Arg.Any<int>()))
                .Do(info =>
                {
                   var goodsType = (GoodsType) info[0];
                   switch (goodsType)
                   {
                       case GoodsType.Money:
                           money += (int) info[1];
                           break;
                   }
                });
            MockPreferenceManager();
            const int tournamentID = 0;
            yield return LoadScene();

            var tournamentDataBase =
                GameObject.FindObjectOfType<TournametnManagerTestContent>()
                    .DataBase;
            var tournamentManager =
                context.GetBean<ITournamentManager>();

            // Score of the PlacePerScore entry with the lowest Place number.
            var scoreForFirstWinInTenTop = tournamentDataBase.Tournaments[tournamentID].PlacePerScore
                .OrderBy(item => item.Place)
                .First()
                .RequiredScore;

            // Both amounts are read from the reward entry with the smallest TopPlace, taking the
            // first item of its FirstReward and SecondReward lists; the comparisons below treat
            // these CountOrId values as money.
            var moneyForFirstPlace = tournamentDataBase.Tournaments[0].RewardContents.OrderBy(item => item.TopPlace)
                .First().FirstReward[0].CountOrId;

            var moneyForTop10 = tournamentDataBase.Tournaments[0].RewardContents.OrderBy(item => item.TopPlace)
                .First().SecondReward[0].CountOrId;

            tournamentManager.TournamentMissionCompleted(new MissionReward(scoreForFirstWinInTenTop, 0, 0, 0, 0, 0,
                0, 0), tournamentID);

            // GreaterOrEqual allows other money paid by the same completion to be counted too.
            Assert.GreaterOrEqual(money, moneyForFirstPlace);
            // Reset so the second completion is measured on its own.
            money = 0;

            tournamentManager.TournamentMissionCompleted(new MissionReward(scoreForFirstWinInTenTop, 0, 0, 0, 0, 0,
                0, 0), tournamentID);

            // A repeat must pay at least the second amount but less than the first; with 1000 and
            // 100, a repeat paying anything from 100 to 999 passes.
            Assert.GreaterOrEqual(money, moneyForTop10);
            Assert.Greater(moneyForFirstPlace, money);
        }

        /// <summary>
        /// Checks that the local player's place number grows once two days pass on the mocked
        /// clock.
        /// </summary>
        [UnityTest]
        public IEnumerator Move_down_test()
        {
            var timeManager = TestUtils.Mock<ITimeManager>();
            timeManager.GetCurrentDateTime().Returns(DateTime.Now);
            var goodsManager = TestUtils.Mock<IGoodsManagerForMock>();
            MockPreferenceManager();
            mainPlayerTournamentContent = null;
            const int tournamentID = 0;
            yield return LoadScene();

            var tournamentManager =
                context.GetBean<ITournamentManager>();

            tournamentManager.TournamentMissionCompleted(new MissionReward(100, 100, 100, 100, 100, 100,100, 100), tournamentID);
            var beforeTimePassedPlace = tournamentManager.GetMainPlayerTournamentContent()
                .GetTournamentPlace(tournamentID);
            
            // Re-stubbing moves the mocked time two days ahead, and calling PostResolved again
            // makes the manager run that step with the new time; the cast throws if the manager
            // does not implement IPostResolved.
            timeManager.GetCurrentDateTime().Returns(DateTime.Now.AddDays(2));
            ((IPostResolved)tournamentManager).PostResolved();
            
            Assert.Greater(tournamentManager.GetMainPlayerTournamentContent().GetTournamentPlace(tournamentID), beforeTimePassedPlace);
        }
    }

    /// <summary>
    /// Scene component through which the tests reach the tournament data; FindObjectOfType returns
    /// null when no such component is loaded, and reading DataBase then throws.
    /// </summary>
    public class TournametnManagerTestContent : MonoBehaviour
    {
        public TournamentDataBase DataBase;
    }
}
