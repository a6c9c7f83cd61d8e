using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Switches an object of the round on or off.
    /// </summary>
    public class SetActiveTask : BaseTask
    {
        [SerializeField] private GameObject target;
        [SerializeField] private bool active;

        protected override void OnStart()
        {
            target.SetActive(active);
            Finish();
        }
    }
}
