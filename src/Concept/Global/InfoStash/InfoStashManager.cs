/*
 * Holds the state of the most recent round as a singleton bean: ID, line index and type, outcome,
 * reward, task text, description, power and weapon overrides. It performs no logic. Each getter
 * returns what the matching setter last stored, so readers see meaningful values only after other
 * code has set them.
 */
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Result;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.InfoStash
{
    [Singleton]
    public class InfoStashManager : MonoBehaviour, IInfoStashManager, IBean
    {
        private RoundStatus  lastRoundStatus;
        /// <summary>
        /// Round and line IDs start at -1 until set. The other fields start at their type defaults:
        /// null, zero, or the enum's zero value.
        /// </summary>
        private int          lastRoundId = -1;
        private int          lastLineID  = -1;
        private MissionReward lastRewardForRound;
        private MissionsLineType lastLineType;
        private string       roundTask;
        private string       roundDescription;
        private float        roundPower;
        private OverridedWeaponInfo[] overridedWeaponInfo;
        
        public int  GetRoundID()       { return lastRoundId; }
        public void SetRoundID(int id) { lastRoundId = id; }

        public int GetLineID()          { return lastLineID; }
        public void SetLineID(int index){ lastLineID = index; }
        
        public MissionsLineType GetLineType() { return lastLineType; }

        public void SetLineType(MissionsLineType type) { lastLineType = type; }
        
        public RoundStatus GetRoundStatus()               { return lastRoundStatus; }
        public void        SetRoundStatus(RoundStatus status) { lastRoundStatus = status; }

        public MissionReward GetRewardForRound()           { return lastRewardForRound; }
        public void       SetRewardForRound(MissionReward reward) { lastRewardForRound = reward; }

        public string GetRoundTask()             { return roundTask; }
        public OverridedWeaponInfo[] GetOverridedWeaponsInfo() { return overridedWeaponInfo;}

        public void SetRoundTask(string task)    { roundTask = task; }
        public string GetRoundDescription()             { return roundDescription; }
        public void SetRoundDescription(string description) { roundDescription = description; }
        
        public float GetRoundPower()             { return roundPower; }
        public void SetRoundPower(float value) { roundPower = value; }

        public void SetOverridedWeaponsInfo(OverridedWeaponInfo[] info)
        {
            // Keeps the caller's array reference, so later changes to its elements show through
            // GetOverridedWeaponsInfo.
            overridedWeaponInfo = info;
        }
    }
}
