/*
 * ScriptableObject asset holding all weapon configs; GetWeaponByID scans the array in order and
 * returns the first config with the ID.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Global.Weapons
{
    public class WeaponDatabase : ScriptableObject
    {
        public WeaponConfig[] Weapons;

        public WeaponConfig GetWeaponByID(int id)
        {
            WeaponConfig result  = null;

            for (int i = 0; i < Weapons.Length; i++)
            {
                WeaponConfig current    = Weapons[i];
                if(current.ID == id)
                {
                    result = current;
                    break;
                }
            }

            // A missing ID throws rather than returning null, so callers never get null back.
            if(result == null)
                throw new Exception($"Not found weapon for ID:{id}.");

            return result;
        }
    }
}
