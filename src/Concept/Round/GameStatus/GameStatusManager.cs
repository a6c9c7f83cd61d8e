/*
 * Singleton that counts kills, headshots and collected money from gameplay events and exposes the
 * totals through getters. Only the first three gameplay callbacks change state; the HP, death,
 * route, boss and scenario callbacks do nothing here. The enemy type passed to the kill and
 * headshot callbacks is ignored, so every call adds one whatever its argument.
 */
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.GameStatus
{
    [Singleton]
    public class GameStatusManager : MonoBehaviour, IGameStatusManager, IGameplayEvents
    {
        private int killCount;
        private int headshotCount;
        private int collectedMoney;

        /// <summary>
        /// Adds count as given with no range check; for example, 10 and then 5 give a total of 15,
        /// and a negative count lowers the total.
        /// </summary>
        public void MoneyCollected(int count)
        {
            collectedMoney += count;
        }

        public void EnemyKilled(string enemyType)
        {
            killCount++;
        }

        public void HeadshotPerformed(string enemyType)
        {
            headshotCount++;
        }

        public void PlayerHPChanged(float newValue)
        {
        }

        public void PlayerDie()
        {
        }

        public void PlayerReachedFinalRoutePoint()
        {
        }

        public void BossDie()
        {
        }

        public void BossReachedFinalRoutePoint()
        {
        }

        public void BossFinishActions()
        {
        }

        public void ScenarioEnd()
        {
        }

        /// <summary>
        /// The three getters return the running totals, which start at zero.
        /// </summary>
        public int GetKillCount()
        {
            return killCount;
        }

        public int GetHeadshotCount()
        {
            return headshotCount;
        }

        public int GetCollectedMoneyCount()
        {
            return collectedMoney;
        }
    }
}
