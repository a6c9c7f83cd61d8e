using Brarorix.Concept.Common.BaseUIClasses;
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
    }
}
