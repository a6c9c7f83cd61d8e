using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Base of the scenario tasks that wait for a condition that ends the round; GoodWaitCondition
    /// says whether meeting it wins the round or loses it.
    /// </summary>
    public abstract class BaseWaitTask : MonoBehaviour
    {
        public bool GoodWaitCondition;
    }
}
