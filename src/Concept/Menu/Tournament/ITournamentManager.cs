using System.Collections.Generic;
using Brarorix.Concept.Menu.Result;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Tournament
{
    /// <summary>
    /// Tournaments: the score table of each tournament stage, the local player's place in it and the
    /// rewards for a finished tournament mission.
    /// </summary>
    public interface ITournamentManager : IBean
    {
        void TournamentMissionCompleted(MissionReward reward, int tournamentID);
        bool IsTournamentAvilable(int tournamentID);

        /// <summary>
        /// The rows of the table, ordered by place.
        /// </summary>
        List<PlayerTournamentContent> GetTournamentTable(int tournamentID);

        PlayerTournamentContent GetMainPlayerTournamentContent();
    }
}
