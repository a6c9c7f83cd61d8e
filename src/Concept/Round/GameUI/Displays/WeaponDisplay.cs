/*
 * Shows the current weapon's sprite in the Image on this GameObject. It sets the sprite once after
 * injection, then again on each weapon-change event, using the config carried by that event.
 */
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameUI.Displays
{
    public class WeaponDisplay : MonoBehaviour, IPostResolved
    {
        [Inject] private IInventoryManager inventoryManager = null;

        private Image weaponImage;

        public void PostResolved()
        {
            weaponImage = GetComponent<Image>();

            WeaponChange(inventoryManager.GetCurrentWeaponConfig());
            inventoryManager.AddListener(
                new InventoryEventChangeWeapon(), changeWeapon => WeaponChange((WeaponConfig)changeWeapon.GetValue()));
        }

        private void WeaponChange(WeaponConfig weaponConfig)
        {
            weaponImage.sprite = weaponConfig.Sprite;
        }
    }
}
