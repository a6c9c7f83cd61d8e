/*
 * Serializable definition of one tournament: its stage, required weapon, name, rewards for each
 * top place, and the score needed for each place.
 */
using System.Collections.Generic;
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Menu.Tournament
{
    [System.Serializable]
    public class TournamentContent
    {
        /// <summary>
        /// In the tests, the entry with the smallest TopPlace pays FirstReward on a first
        /// completion, while repeating the same score pays at least SecondReward.
        /// </summary>
        [System.Serializable]
        public class TournamentReward
        {
            public int TopPlace;
            public List<RewardContent> FirstReward;
            public List<RewardContent> SecondReward;
        }

        [System.Serializable]
        public class RewardContent
        {
            public GoodsType Type;
            public int CountOrId;
        }

        [System.Serializable]
        public class PlacePerScoreContent
        {
            public int RequiredScore;
            /// <summary>
            /// The tests treat the entry with the lowest Place as the best result.
            /// </summary>
            public int Place;
        }

        public int TournamentStageID;
        public int RequiredWeaponID;
        public string TournamentName;
        public List<TournamentReward> RewardContents = new List<TournamentReward>();
        public List<PlacePerScoreContent> PlacePerScore = new List<PlacePerScoreContent>();
    }
}
