/*
 * Scene holder for the pre-placed enemies, the enemy target and the obstacle position.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm.Test
{
    public class SwarmManagerTestStuff : MonoBehaviour
    {
        public GameObject[] Enemies;
        public Transform    TargetTransform;
        public Transform dynamicObstacleTransform;
    }
}
