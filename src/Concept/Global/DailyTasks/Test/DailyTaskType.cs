namespace Brarorix.Concept.Global.DailyTasks
{
    /// <summary>
    /// What a daily task asks the player to do.
    /// </summary>
    public enum DailyTaskType
    {
        KillMobs
    }
}
