/*
 * Per-player tournament record that is marked Serializable, holding score and place per stage ID
 * and a list of stages already entered. The getters return 0 for a stage with no entry, and the
 * setters insert or overwrite. MoveDown builds on the place getter and setter, and
 * AddCompletedStage keeps the list free of repeated IDs.
 */
using System;
using System.Collections.Generic;

namespace Brarorix.Concept.Menu.Tournament
{
    [Serializable]
    public class PlayerTournamentContent
    {
        public string NickName;
        public bool IsLocal;
        public Dictionary<int, int> TournamentStageScores = new Dictionary<int, int>(); // tournamentStageID => score
        public List<int> CompletedTournamentStages = new List<int>(); // Стадії в яких вже був
        public Dictionary<int, int> PlaceInTournament = new Dictionary<int, int>(); //tournamentStageID => place

        /// <summary>
        /// Inserts the place when the stage is new, then the indexer write overwrites it with the
        /// same value; either way the stored place ends up equal to place.
        /// </summary>
        public void SetTournamentStagePlace(int tournamentStageID, int place)
        {
            if (!PlaceInTournament.ContainsKey(tournamentStageID))
            {
                PlaceInTournament.Add(tournamentStageID, place);
            }
            
            PlaceInTournament[tournamentStageID] = place;
        }

        /// <summary>
        /// TryGetValue leaves result at 0 for an unknown stage, so 0 means no recorded place.
        /// </summary>
        public int GetTournamentPlace(int tournamentStageID)
        {
            PlaceInTournament.TryGetValue(tournamentStageID, out var result);
            return result;
        }

        /// <summary>
        /// Adds movedownRange to the current place, so place 3 with range 2 becomes 5; for an
        /// unknown stage it starts from 0, giving 2.
        /// </summary>
        public void MoveDown(int tournamentStageID, int movedownRange)
        {
            var current = GetTournamentPlace(tournamentStageID);
            current += movedownRange;
            SetTournamentStagePlace(tournamentStageID, current);
        }

        /// <summary>
        /// Returns 0 when no score is stored for the stage.
        /// </summary>
        public int GetTournamentScore(int tournamentStageID)
        {
            var result = 0;
            TournamentStageScores.TryGetValue(tournamentStageID, out result);
            return result;
        }
        public void SetTournamentScore(int tournamentStageID, int value)
        {
            if (!TournamentStageScores.ContainsKey(tournamentStageID))
            {
                TournamentStageScores.Add(tournamentStageID, 0);
            }
            
            TournamentStageScores[tournamentStageID] = value;
        }

        public bool StageIsCompleted(int tournamentStageID)
        {
            return CompletedTournamentStages.Contains(tournamentStageID);
        }

        /// <summary>
        /// Contains scans the list, so a repeated ID is skipped and each stage is recorded only
        /// once.
        /// </summary>
        public void AddCompletedStage(int tournamentStageID)
        {
            if (!CompletedTournamentStages.Contains(tournamentStageID))
            {
                CompletedTournamentStages.Add(tournamentStageID);
            }
        }
    }
}
