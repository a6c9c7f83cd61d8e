using System.Collections.Generic;
using Brarorix.Concept.Round.GameStatus;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario
{
    /// <summary>
    /// Where the round's gameplay events arrive: kills, headshots and money go to the game status
    /// manager's counts, and every event is passed on to the listeners, the scenario's running
    /// tasks. Kills that follow each other within the multikill time make a multikill.
    /// </summary>
    public class GameplayEventsProcessor : IGameplayEvents
    {
        private const float DefaultMultikillTime = 3f;

        private readonly IGameStatusManager gameStatusManager;
        private readonly List<IGameplayEvents> listeners = new List<IGameplayEvents>();
        private readonly float multikillTime;

        private float lastKillTime = float.MinValue;
        private int killStreak;
        private int bestKillStreak;

        public GameplayEventsProcessor(InjectroContext context, float multikillTime = DefaultMultikillTime)
        {
            gameStatusManager = context.GetBean<IGameStatusManager>();
            this.multikillTime = multikillTime;
        }

        public void AddListener(IGameplayEvents listener)
        {
            listeners.Add(listener);
        }

        public void RemoveListener(IGameplayEvents listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>
        /// The most kills made one after another within the multikill time; 0 while no two kills
        /// came that close.
        /// </summary>
        public int GetMultikillCount()
        {
            return bestKillStreak > 1 ? bestKillStreak : 0;
        }

        public void MoneyCollected(int count)
        {
            gameStatusManager.MoneyCollected(count);
            Raise(listener => listener.MoneyCollected(count));
        }

        public void EnemyKilled(string enemyType)
        {
            killStreak = Time.time - lastKillTime <= multikillTime ? killStreak + 1 : 1;
            lastKillTime = Time.time;
            bestKillStreak = Mathf.Max(bestKillStreak, killStreak);
            gameStatusManager.EnemyKilled(enemyType);
            Raise(listener => listener.EnemyKilled(enemyType));
        }

        public void HeadshotPerformed(string enemyType)
        {
            gameStatusManager.HeadshotPerformed(enemyType);
            Raise(listener => listener.HeadshotPerformed(enemyType));
        }

        public void PlayerHPChanged(float newValue)
        {
            Raise(listener => listener.PlayerHPChanged(newValue));
        }

        public void PlayerDie()
        {
            Raise(listener => listener.PlayerDie());
        }

        public void PlayerReachedFinalRoutePoint()
        {
            Raise(listener => listener.PlayerReachedFinalRoutePoint());
        }

        public void BossDie()
        {
            Raise(listener => listener.BossDie());
        }

        public void BossReachedFinalRoutePoint()
        {
            Raise(listener => listener.BossReachedFinalRoutePoint());
        }

        public void BossFinishActions()
        {
            Raise(listener => listener.BossFinishActions());
        }

        public void ScenarioEnd()
        {
            Raise(listener => listener.ScenarioEnd());
        }

        /// <summary>
        /// The listeners of the moment the event came: a task started by this very event does not
        /// hear it.
        /// </summary>
        private void Raise(System.Action<IGameplayEvents> raise)
        {
            foreach (var listener in listeners.ToArray())
            {
                raise(listener);
            }
        }
    }
}
