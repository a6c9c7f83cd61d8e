namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// A task that waits for a condition. As a step of the scenario it holds the next steps back
    /// until the condition is met; put on the scenario manager's own object it watches the whole
    /// round and ends it when met: GoodWaitCondition says whether that wins the round or loses it.
    /// </summary>
    public abstract class BaseWaitTask : BaseTask
    {
        public bool GoodWaitCondition;
    }
}
