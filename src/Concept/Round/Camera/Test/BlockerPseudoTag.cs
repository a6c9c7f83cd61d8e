using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Test
{
    /// <summary>
    /// Marks a volume the camera must not enter in the camera tests.
    /// </summary>
    public class BlockerPseudoTag : MonoBehaviour
    {
    }
}
