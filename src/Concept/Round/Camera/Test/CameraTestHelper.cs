/*
 * Moves a target transform along a looping chain of waypoints and records which checkpoint and
 * blocker triggers the helper's own collider enters, so camera tests can assert on those lists.
 * CamPathContainer keeps a path's triggers hidden until Activate is called. While MoveTarget is
 * true, Update moves Target and pauses at waypoints for their stay times. The marker components
 * tell the trigger kinds apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Brarorix.Concept.Round.Camera.Test
{
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(BoxCollider))]
    public class CameraTestHelper : MonoBehaviour
    {
        public Transform Target;
        public CamPathContainer[] Paths;
        [Space(10)]
        public bool MoveTarget;
        public CamPathContainer currentPath;
        private int currentWayPointIndex;
        private int nextIndex;
        private float timer;
        private bool pass;
        /// <summary>
        /// Fraction of the current segment covered, raised by SpeedToNextPoint per second; a speed
        /// of 0.5 covers a segment in two seconds whatever its length.
        /// </summary>
        private float pathPart;
        public List<Transform> PassedCheckpoints = new List<Transform>();
        public List<Transform> TriggeredBlockers = new List<Transform>();

        private void OnTriggerEnter(Collider other)
        {
            // Each trigger transform is added only once, so entering a checkpoint again does not
            // raise the count.
            if (other.GetComponent<CheckPointPseudoTag>() != null && !PassedCheckpoints.Contains(other.transform))
                PassedCheckpoints.Add(other.transform);
            if (other.GetComponent<BlockerPseudoTag>() != null && !TriggeredBlockers.Contains(other.transform))
                TriggeredBlockers.Add(other.transform);
        }

        // Update is called once per frame
        private void Update()
        {
            if (!MoveTarget) return;
            // While timer is positive the target holds still at the waypoint it reached.
            if (timer <= 0)
            {
                pathPart += currentPath.WayPoints[currentWayPointIndex].SpeedToNextPoint * Time.deltaTime;

                // Lerp clamps pathPart to 1, so overshooting leaves the target on the next point.
                Target.position = Vector3.Lerp(currentPath.WayPoints[currentWayPointIndex].Point.position,
                    currentPath.WayPoints[nextIndex].Point.position, pathPart);
                Target.rotation = Quaternion.Lerp(currentPath.WayPoints[currentWayPointIndex].Point.rotation,
                    currentPath.WayPoints[nextIndex].Point.rotation, pathPart);
            }

            var s = (currentPath.WayPoints[nextIndex].Point.position - Target.position).magnitude;
            // Both indices start at 0, so the first frame lerps point 0 to itself, snaps the
            // target there and only sets nextIndex to 1. With three points the pairs then go 0→1,
            // 1→2, 2→0, 0→1. The stay time is read before the index advances, so it comes from the
            // waypoint the finished segment began at.
            if (s <= 0.1f && !pass)
            {
                pass = true;
                timer = currentPath.WayPoints[currentWayPointIndex].StayOnPoint;
                if (currentWayPointIndex != 0 || nextIndex != 0)
                    currentWayPointIndex++;
                if (currentWayPointIndex == currentPath.WayPoints.Length)
                    currentWayPointIndex = 0;
                nextIndex = currentWayPointIndex != currentPath.WayPoints.Length - 1 ? currentWayPointIndex + 1 : 0;
                pathPart = 0f;
            }
            else
            {
                // After advancing, the new next point is normally far away, so pass resets on the
                // following frame and the arrival is handled once.
                pass = false;
            }

            timer -= Time.deltaTime;
        }


        private void OnDrawGizmos()
        {
            Gizmos.color = new Color(0.8f, 0.55f, 1f, 0.47f);
            Gizmos.DrawSphere(transform.position, 1.0f);
            // Waypoints and checkpoint spheres are drawn only once a path is current.
            if(currentPath==null) return;
            foreach (var pointToMove in currentPath.WayPoints)
            {
                Gizmos.color = new Color(1, 0.99f, 0.25f, 0.47f);
                Gizmos.DrawSphere(pointToMove.Point.position, 1.0f);
                Gizmos.color = new Color(0, 1f, 0f, 0.47f);
                Gizmos.DrawSphere(pointToMove.CheckPoint.transform.position + pointToMove.CheckPoint.center, pointToMove.CheckPoint.radius);
            }
        }
    }

    [Serializable]
    public class CamPathContainer : MonoBehaviour
    {
        /// <summary>
        /// Iterated without a null check, so every path needs a WayPoints array; Blockers may be
        /// null.
        /// </summary>
        public PointToMove[] WayPoints;
        public GameObject[] Blockers;
        public void Awake()
        {
            // Hidden at start so that only the path passed to Activate can register triggers.
            foreach (var wayPoint in WayPoints)
            {
                wayPoint.CheckPoint.gameObject.SetActive(false);
            }
            if(Blockers==null) return;
            foreach (var blocker in Blockers) 
                blocker.SetActive(false);
        }

        public void Activate()
        {
            foreach (var wayPoint in WayPoints) 
                wayPoint.CheckPoint.gameObject.SetActive(true);
            if(Blockers==null) return;
            foreach (var blocker in Blockers) 
                blocker.SetActive(true);
        }
    }

    /// <summary>
    /// Marker component; OnTriggerEnter counts a collider as a checkpoint when its object has this.
    /// </summary>
    public class CheckPointPseudoTag : MonoBehaviour
    {
        
    }
}
