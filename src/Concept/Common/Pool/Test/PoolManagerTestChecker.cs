/*
 * Holds one integer that the pool tests read; the test prefab must carry 5.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.Pool.Test {
    public class PoolManagerTestChecker : MonoBehaviour
    {
        public int TestInt = default;
    }
}
