namespace Brarorix.Concept.Menu.Result
{
    /// <summary>
    /// What a finished round earned: points for kills, head shots, multikills and collected
    /// money, the counts behind them, and the mission's own reward set once the round is judged.
    /// </summary>
    public class MissionReward
    {
        public int KillPoints;
        public int HeadShotsPoints;
        public int MultikillPoints;
        public int CollectedMoney;
        public int KillCount;
        public int HeadShotsCount;
        public int MultikillCount;
        public int MissionPoints;

        public MissionReward(int killPoints, int headShotsPoints, int multikillPoints, int collectedMoney,
            int killCount, int headShotsCount, int multikillCount, int missionPoints)
        {
            KillPoints = killPoints;
            HeadShotsPoints = headShotsPoints;
            MultikillPoints = multikillPoints;
            CollectedMoney = collectedMoney;
            KillCount = killCount;
            HeadShotsCount = headShotsCount;
            MultikillCount = multikillCount;
            MissionPoints = missionPoints;
        }

        /// <summary>
        /// The sum of all points and the collected money; the counts are not added.
        /// </summary>
        public int Total()
        {
            return KillPoints + HeadShotsPoints + MultikillPoints + CollectedMoney + MissionPoints;
        }
    }
}
