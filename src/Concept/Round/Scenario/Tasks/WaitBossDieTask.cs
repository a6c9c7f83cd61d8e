namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Waits for the boss's death.
    /// </summary>
    public class WaitBossDieTask : BaseWaitTask
    {
        public override void BossDie()
        {
            Finish();
        }
    }
}
