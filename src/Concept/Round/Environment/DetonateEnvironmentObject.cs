/*
 * A breakable object that, when destroyed, damages hittables within ExplosionRadius by
 * ExplosionDamage.
 */
using Brarorix.Concept.Round.Swarm;
using UnityEngine;


namespace Brarorix.Concept.Round.Environment
{
    public class DetonateEnvironmentObject : BreakingEnvironmentObject
    {
        public float ExplosionRadius;
        public float ExplosionDamage;
    }
}
