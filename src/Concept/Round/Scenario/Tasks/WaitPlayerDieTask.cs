namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Waits for the player's death.
    /// </summary>
    public class WaitPlayerDieTask : BaseWaitTask
    {
        public override void PlayerDie()
        {
            Finish();
        }
    }
}
