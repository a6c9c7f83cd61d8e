using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Test
{
    /// <summary>
    /// The prepared scenarios of ScenarioManagerTestScene, in the order the tests index them.
    /// </summary>
    public class ScenarioManagerTestStuff : MonoBehaviour
    {
        public Transform[] Scenarios;
    }
}
