using Brarorix.Concept.Global.Weapons;
using UnityEngine;

namespace Brarorix.Concept.Round.Player.Test
{
    /// <summary>
    /// Scene references used by PlayerManagerTest, set up in PlayerManagerTestScene.
    /// </summary>
    public class PlayerManagerTestStuff : MonoBehaviour
    {
        public GameObject ScenePlayer;
        public GameObject SceneRagdoll;
        public Transform SceneStartPoint;
        public WeaponConfig SceneWeapon1;
        public WeaponConfig SceneWeapon2;
    }
}
