/*
 * Trigger volume that records each Hittable entering it once; tests wait on its count, and KillAll
 * deals 1000 damage to every recorded enemy through the swarm manager taken from the scene
 * context.
 */
using System.Collections.Generic;
using UnityEngine;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Swarm.Test
{
    public class SwarmManagerTestTrigger : MonoBehaviour
    {
        public readonly List<Hittable> EnteredEnemies = new List<Hittable>();

        public void KillAll()
        {
            for (int i = 0; i < EnteredEnemies.Count; i++)
            {
                var enemy = EnteredEnemies[i];
                var mng = FindObjectOfType<SceneContext>().GetBean<ISwarmManager>();
                mng.TransmitHit(enemy, 1000, Vector3.zero);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            var comp = other.GetComponent<Hittable>();
            if (comp && !EnteredEnemies.Contains(comp) && comp) EnteredEnemies.Add(comp);
        }
    }
}
