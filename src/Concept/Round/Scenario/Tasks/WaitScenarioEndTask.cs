namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Waits for the end of the scenario's steps.
    /// </summary>
    public class WaitScenarioEndTask : BaseWaitTask
    {
        public override void ScenarioEnd()
        {
            Finish();
        }
    }
}
