/*
 * One upgrade track of a weapon: its type and one WeaponUpgradeStats per level, so the array
 * length is the track's top level.
 */
using System;

namespace Brarorix.Concept.Global.Weapons
{
    [Serializable]
    public class WeaponUpgrade
    {
        public WeaponUpgradeType    UpgradeType;
        public WeaponUpgradeStats[] StatsByLevel;
        
        public WeaponUpgrade(){}
        
        public WeaponUpgrade(WeaponUpgrade original)
        {
            UpgradeType = original.UpgradeType;
            // Each level is copied through its own constructor, so editing the copy leaves the
            // source untouched.
            StatsByLevel = new WeaponUpgradeStats[original.StatsByLevel.Length];
            
            for (int i = 0; i < original.StatsByLevel.Length; i++)
            {
                WeaponUpgradeStats upgradeStatsToCopy = original.StatsByLevel[i];
                StatsByLevel[i] = new WeaponUpgradeStats(upgradeStatsToCopy);
            }
        }
    }
}
