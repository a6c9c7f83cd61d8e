/*
 * Per-pedestrian runtime record kept by the pedestrian manager, holding the spawned object, stats,
 * health, animation controller, route progress and death timing.
 */
using System.Collections.Generic;
using Brarorix.Concept.Global.MobsData;
using Brarorix.Concept.Round.Swarm;
using UnityEngine;
using UnityEngine.AI;
using static UnityEngine.Mathf;

namespace Brarorix.Concept.Round.Pedestrians {
  public class PedestrianContainer {
    public PedestrianState CurrentState = PedestrianState.Move;
    /// <summary>
    /// An ID of -1 means no sector has been assigned yet.
    /// </summary>
    public SectorInfo CurrentSectorInfo = new SectorInfo() { ID = -1 };
    public List<SectorInfo> AroundSectorsInfo = new List<SectorInfo>();
    public MobStats Stats;
    public GameObject InitedObject;
    public PedestrianHittable[] HittableComponents;
    public EnemyAnimatorController AnimatorController;
    public float CurrentHP;
    public float MaxHP;
    public bool IsDead;
    public float RendersEnableTimer;
    public PedestriansArea Area;
    public float SetDirectionTime = -1f;

    public int CurrentRoutePointID;
    public string EnemyType;
    public Vector3 LastDirection;
    /// <summary>
    /// These timing fields use -1 to mean "not yet known", and the manager fills them in while the
    /// pedestrian is dying.
    /// </summary>
    public float EnterInCloseStateTime = -1f;
    public float EnterInDeadStateTime = -1f;      
    public float DeadAnimationLength = -1f;
    /// <summary>
    /// Route step taken each time a point is reached: 1 walks the route points forward and -1 walks
    /// them backward, wrapping at both ends.
    /// </summary>
    public int MoveDirMultipler = 1;
    public float NextPedestrianStateChangeTime;
    public BonesHelper BonesHelper;
    public int MoveSoundId;

    public Vector3 Position {
      get { return InitedObject.transform.position; }
      set { InitedObject.transform.position = value; }
    }

    /// <summary>
    /// The ID comes from the first hittable part, and the manager stamps the same value on every
    /// part at spawn. An even ID means right-handed, so 4 is right-handed and 5 is not.
    /// </summary>
    public int ID => HittableComponents[0].EnemyID;        
    public bool IsRightHander => ID % 2 == 0;
  }
}
