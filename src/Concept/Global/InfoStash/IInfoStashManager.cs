/*
 * Paired getters and setters for the chosen round (its id, line, line type, outcome, reward,
 * description and overridden weapons), plus a setter only for its task.
 */
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Result;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.InfoStash
{
    /// <summary>
    /// Carries the chosen round and its outcome from one scene to the next.
    /// </summary>
    public interface IInfoStashManager : IBean
    {
        /// <summary>
        /// The in-app manager reads -1 as no round chosen.
        /// </summary>
        int GetRoundID();
        void SetRoundID(int id);
        int GetLineID();
        void SetLineID(int index);
        MissionsLineType GetLineType();
        void SetLineType(MissionsLineType type);
        RoundStatus GetRoundStatus();
        void SetRoundStatus(RoundStatus status);
        /// <summary>
        /// Null means no reward is waiting for the round.
        /// </summary>
        MissionReward GetRewardForRound();
        void SetRewardForRound(MissionReward reward);
        void SetRoundTask(string task);
        string GetRoundDescription();
        void SetRoundDescription(string description);
        OverridedWeaponInfo[] GetOverridedWeaponsInfo();
        void SetOverridedWeaponsInfo(OverridedWeaponInfo[] info);
    }
}
