using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Upgrade
{
    /// <summary>
    /// The weapon upgrade screen.
    /// </summary>
    public interface IUpgradeView : IView, IBean
    {
        void OpenOnEquipedSlot(int slotIndex);
        void OpenOnWeapon(int weaponId);
        void UpdateWeaponPrewiew(GameObject previewModel);

        /// <summary>
        /// The weapons to choose from; the ones not bought are shown in monochrome.
        /// </summary>
        void RepaintWeapons(WeaponConfig[] weapons, List<WeaponConfig> boughtWeapons, int selectedWeaponId);

        /// <summary>
        /// The weapon's upgrade levels against their limits and the selected upgrade (-1 for none):
        /// the price of its next level (null at the limit) and the seconds left while it installs.
        /// </summary>
        void RepaintUpgrades(WeaponConfig weapon, int[] levels, int[] limits, int selectedUpgrade,
            WeaponUpgradeStats nextLevel, int secondsLeft);
    }
}
