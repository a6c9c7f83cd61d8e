namespace Brarorix.Concept.Round.Scenario
{
    /// <summary>
    /// The events of a round that the scenario and the round's counters react to.
    /// </summary>
    public interface IGameplayEvents
    {
        void MoneyCollected(int count);
        void EnemyKilled(string enemyType);
        void HeadshotPerformed(string enemyType);
        void PlayerHPChanged(float newValue);
        void PlayerDie();
        void PlayerReachedFinalRoutePoint();
        void BossDie();
        void BossReachedFinalRoutePoint();
        void BossFinishActions();
        void ScenarioEnd();
    }
}
