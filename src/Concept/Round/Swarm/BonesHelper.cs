using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// The bones of an enemy model that effects are attached to or played at.
    /// </summary>
    public class BonesHelper : MonoBehaviour
    {
        public Transform Chest;
        public Transform Head;
    }
}
