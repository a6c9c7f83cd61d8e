/*
 * Hittable part that carries the spawn ID used to find its pedestrian's container.
 */
using Brarorix.Concept.Round.Swarm;
using UnityEngine;

namespace Brarorix.Concept.Round.Pedestrians {
  public class PedestrianHittable : Hittable {
    [HideInInspector]
    public int EnemyID;
  }
}
