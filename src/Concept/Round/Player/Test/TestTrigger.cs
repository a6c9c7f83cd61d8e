using UnityEngine;

namespace Brarorix.Concept.Round.Player.Test
{
    /// <summary>
    /// A test volume that records whether anything has entered it.
    /// </summary>
    public class TestTrigger : MonoBehaviour
    {
        public bool TriggerChecked;

        private void OnTriggerEnter(Collider other)
        {
            TriggerChecked = true;
        }
    }
}
