using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Test
{
    /// <summary>
    /// A waypoint of a camera test path: where the target goes, how fast it goes on, how long it
    /// stays, and the checkpoint volume the camera must pass.
    /// </summary>
    [Serializable]
    public class PointToMove
    {
        public Transform Point;
        public float SpeedToNextPoint;
        public float StayOnPoint;
        public SphereCollider CheckPoint;
    }
}
