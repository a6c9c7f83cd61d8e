/*
 * Exposes a weapon database, set in the test scene, to the gun shop test substitutes.
 */
using Brarorix.Concept.Global.Weapons;
using UnityEngine;

public class GunShopTestHelper : MonoBehaviour
{
	public WeaponDatabase TestWeaponDatabase;
}
