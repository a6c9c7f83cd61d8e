/*
 * Scene component holding the references the shoot tests find with FindObjectOfType: muzzle,
 * crosshair, weapon configs and camera rotations picked by index, hit targets and the blocking
 * wall.
 */
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Swarm;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.Shoot.Test
{
    public class ShootManagerTestStuff : MonoBehaviour
    {
        public GameObject MuzzlePoint;
        public RectTransform Crosshair;
        public WeaponConfig[] WeaponConfigs;
        public Hittable SmallHittable;
        public Hittable BigHittable;
        public GameObject TestWall;
        public Vector3[] CameraRotations;
        public GameObject NearTarget;
    }
}
