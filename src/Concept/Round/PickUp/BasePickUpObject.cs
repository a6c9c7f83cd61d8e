using UnityEngine;

namespace Brarorix.Concept.Round.PickUp
{
    /// <summary>
    /// Base of the pickup objects the pickup manager drops and the player collects.
    /// </summary>
    public class BasePickUpObject : MonoBehaviour
    {
    }
}
