using UnityEngine;

namespace Brarorix.Concept.Round.Weapons
{
    /// <summary>
    /// The object on a weapon that carries its inverse-kinematics targets; the player turns it to
    /// aim the weapon.
    /// </summary>
    public class WeaponIKPoints : MonoBehaviour
    {
        public Transform LeftHandPoint;
        public Transform RightHandPoint;
        /// <summary>
        /// Where shots leave the weapon.
        /// </summary>
        public Transform MuzzlePoint;
    }
}
