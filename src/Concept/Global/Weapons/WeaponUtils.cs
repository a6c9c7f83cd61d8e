namespace Brarorix.Concept.Global.Weapons
{
    public static class WeaponUtils
    {
        /// <summary>
        /// upgrades[i] is the level count for Upgrades[i]. The array must be no longer than
        /// Upgrades, each value no more than that slot's level count, and every stat in the
        /// increments must exist on the weapon. Levels add up; for example a base of 10 with levels
        /// of +100 and +200 gives 310.
        /// </summary>
        public static void UpgradeWeaponStats(WeaponConfig weaponConfig, int[] upgrades)
        {
            // у улучшений должен быть верный порядок
            // должно улучшаться то же, что и запрашивается порядком
            for (int i = 0; i < upgrades.Length; i++)
            {
                WeaponUpgrade currentUpgrade    = weaponConfig.Upgrades[i];

                // после нужного количество согласно запросу применяем и заменяем статы
                for (int j = 0; j < upgrades[i]; j++)
                {
                    WeaponUpgradeStats upgradeStats     = currentUpgrade.StatsByLevel[j];
                    for (int k = 0; k < upgradeStats.UpgradeValues.Length; k++)
                    {
                        WeaponStat changeStat               = upgradeStats.UpgradeValues[k];
                        WeaponStat origStat                 = weaponConfig.GetStatByType(changeStat.StatType);
                        origStat.Value                      += changeStat.Value;
                    }
                }
            }
        }
    }
}
