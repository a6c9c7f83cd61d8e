using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// A step of the round's scenario, made in the editor as a child of the scenario manager. The
    /// manager starts the steps in their order; a step hears the round's gameplay events while it
    /// runs and says through Finish when it is done. A step that has nothing to wait for finishes
    /// as it starts.
    /// </summary>
    public abstract class BaseTask : MonoBehaviour, IGameplayEvents
    {
        private Action<BaseTask> onFinished;

        public bool IsRunning { get; private set; }

        public void StartTask(Action<BaseTask> finished)
        {
            onFinished = finished;
            IsRunning = true;
            OnStart();
        }

        /// <summary>
        /// What the task does as it starts; one that waits for an event needs nothing here.
        /// </summary>
        protected virtual void OnStart()
        {
        }

        protected void Finish()
        {
            if (!IsRunning)
            {
                return;
            }

            IsRunning = false;
            onFinished(this);
        }

        public virtual void MoneyCollected(int count)
        {
        }

        public virtual void EnemyKilled(string enemyType)
        {
        }

        public virtual void HeadshotPerformed(string enemyType)
        {
        }

        public virtual void PlayerHPChanged(float newValue)
        {
        }

        public virtual void PlayerDie()
        {
        }

        public virtual void PlayerReachedFinalRoutePoint()
        {
        }

        public virtual void BossDie()
        {
        }

        public virtual void BossReachedFinalRoutePoint()
        {
        }

        public virtual void BossFinishActions()
        {
        }

        public virtual void ScenarioEnd()
        {
        }
    }
}
