/*
 * A stat type with a value, used both as a weapon's base stat and as an upgrade level's added
 * amount.
 */
using System;

namespace Brarorix.Concept.Global.Weapons
{
    [Serializable]
    public class WeaponStat
    {
        public WeaponStatType           StatType;
        public float                    Value;

        public WeaponStat(){}
        public WeaponStat(WeaponStat original)
        {
            StatType        = original.StatType;
            Value           = original.Value;
        }
    }
}
