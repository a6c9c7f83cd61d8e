/*
 * Scene component that describes a pedestrian zone: its route points, the pedestrian names it may
 * spawn and a cap on how many can exist at once. The manager keeps Count up to date. The center is
 * the average of the route points and is computed once in Awake.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.Pedestrians {
  public class PedestriansArea : MonoBehaviour {
    [SerializeField]
    private int pedestrianMaxCount = 1;
    [HideInInspector]
    public int Count;
    
    [SerializeField]
    private PedestrianName[] pedestrianNames;
    [SerializeField]
    private Transform[] routPoints;

    private Vector3 center;

    public int PedestrianMaxCount => pedestrianMaxCount;
    public Transform[] RoutPoints => routPoints;
    public Vector3 Center => center;

    public List<string> GetPedestrianNames() =>
      pedestrianNames.Select(pedestrianName => pedestrianName.Pedestrian).ToList();

    /// <summary>
    /// Builds a fresh name list on every call and picks one entry uniformly.
    /// </summary>
    public string GetRandomName() {
      var pedestrianNames = GetPedestrianNames();
      return pedestrianNames[Random.Range(0, pedestrianNames.Count)];
    }

    private void Awake() {
      CalculateCenter(ref center);
    }

    /// <summary>
    /// For example, points at (0,0,0) and (4,0,2) give a center of (2,0,1). Moving route points
    /// after Awake does not change it.
    /// </summary>
    private void CalculateCenter(ref Vector3 center) {
      center = routPoints.Aggregate(Vector3.zero, (current, point)
        => current + point.position);
      center = center / routPoints.Length;
    }
  }

  [System.Serializable]
  public class PedestrianName {
    [SelectiveString("MobNames")]
    public string Pedestrian;
  }
}
