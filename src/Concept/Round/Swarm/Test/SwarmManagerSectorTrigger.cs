/*
 * Trigger volume that records, once each, every Hittable whose collider enters it;
 * Avoid_Not_Walkable_Sector expects its list to stay empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm.Test
{
    public class SwarmManagerSectorTrigger : MonoBehaviour
    {
        public readonly List<Hittable> EnteredEnemies = new List<Hittable>();

        private void OnTriggerEnter(Collider other)
        {
            var comp = other.GetComponent<Hittable>();
            if (comp && !EnteredEnemies.Contains(comp) && comp) EnteredEnemies.Add(comp);
        }
    }
}
