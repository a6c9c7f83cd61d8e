using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.GameStatus
{
    /// <summary>
    /// The round's counts of kills, headshots and collected money.
    /// </summary>
    public interface IGameStatusManager : IBean
    {
        void EnemyKilled(string enemyType);
        void HeadshotPerformed(string enemyType);
        void MoneyCollected(int count);
        int GetKillCount();
        int GetHeadshotCount();
        int GetCollectedMoneyCount();
    }
}
