using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.DailyTasks
{
    /// <summary>
    /// Hands out the day's tasks, counts the player's progress on them and pays their rewards.
    /// </summary>
    public interface IDailyTasksManager : IBean
    {
        DailyTask[] GetCurrentTasks();
        void EnemyKilled();
        void EnergySpend(int amount);
        void TakeTaskReward(DailyTask task);
    }
}
