/*
 * Carries serialized values that the tests read back to check that bundled prefabs and scenes keep
 * their fields and references.
 */
using UnityEngine;

namespace Brarorix.Concept.Global.NetworkResources.Test
{
    public class NetworkResourcesTestChecker : MonoBehaviour
    {
        public int TestInt;
        public string TestString;
        public GameObject TestGameObjectLink;

        public int GetInt()
        {
            return TestInt;
        }
    }
}
