/*
 * One level of an upgrade track: its gold and gem price, its install time and the stat amounts
 * that UpgradeWeaponStats adds to the weapon's stats of the same type.
 */
using System;

namespace Brarorix.Concept.Global.Weapons
{
    [Serializable]
    public class WeaponUpgradeStats
    {
        public int          GoldPrice;
        public int          GemPrice;
        public int          TimeToInstal = 60;
        public WeaponStat[] UpgradeValues;

        public WeaponUpgradeStats() { }
        
        public WeaponUpgradeStats(WeaponUpgradeStats original)
        {
            GoldPrice   = original.GoldPrice;
            GemPrice    = original.GemPrice;
            TimeToInstal = original.TimeToInstal;
            // Copies each WeaponStat separately; a null UpgradeValues on the source throws here.
            UpgradeValues = new WeaponStat[original.UpgradeValues.Length];

            for (int i = 0; i < original.UpgradeValues.Length; i++)
            {
                WeaponStat statToCopy   = original.UpgradeValues[i];
                UpgradeValues[i]        = new WeaponStat(statToCopy);
            }
        }
    }
}
