/*
 * Empty MonoBehaviour whose only role is to serve as a component type.
 */
using UnityEngine;
namespace Brarorix.Concept.Global.Weapons
{
    public class WeaponMuzzle : MonoBehaviour
    {
    }
}
