using System;

namespace Brarorix.Concept.Global.DailyTasks
{
    /// <summary>
    /// One task of the day: its kind and how far the player has got with it.
    /// </summary>
    [Serializable]
    public class DailyTask
    {
        public DailyTaskType TaskType;
        public int CurrentCount;
    }
}
