/*
 * Keeps a Text label showing the current weapon's ammo as "cartridge / carried". After injection,
 * it renders once and subscribes to the cartridge-ammo, carried-ammo and weapon-change inventory
 * events. All three events run the same refresh, which rereads the current weapon config. It
 * rewrites the label only when either count differs from the last one shown.
 */
using Brarorix.Concept.Round.Inventory;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameUI.Displays
{
    public class BulletsDisplay : MonoBehaviour, IPostResolved
    {
        [Inject] private IInventoryManager inventoryManager;

        private Text text;

        private readonly System.Text.StringBuilder messageBuilder = new System.Text.StringBuilder();

        /// <summary>
        /// Cached last-shown counts start at -1, so the first refresh writes the label unless a
        /// count really is -1.
        /// </summary>
        private float displayedCatridgeAmmo = -1;
        private float displayedCarriedAmmo = -1;

        public void PostResolved()
        {
            // Text must be fetched before the first OnBulletChange, which writes to it.
            text = GetComponent<Text>();

            OnBulletChange();
            inventoryManager.AddListener(new InventoryEventCartridgeAmmo(),
                baseEvent => OnBulletChange());

            inventoryManager.AddListener(new InventoryEventCarriedAmmo(), baseEvent => OnBulletChange());

            inventoryManager.AddListener(new InventoryEventChangeWeapon(), baseEvent => OnBulletChange());
        }


        private void OnBulletChange()
        {
            var weaponConfig = inventoryManager.GetCurrentWeaponConfig();
            int cartrigeAmmo = weaponConfig.CartrigeAmmo;
            int carriedAmmo = weaponConfig.CarriedAmmo;

            // Skipping unchanged values avoids building a new string on every event.
            if (displayedCarriedAmmo != carriedAmmo || displayedCatridgeAmmo != cartrigeAmmo)
            {
                // The builder is reused, so it is cleared first; cartridge 12 and carried 48 give
                // "12 / 48".
                messageBuilder.Remove(0, messageBuilder.Length);
                messageBuilder.Append(cartrigeAmmo).Append(" / ").Append(carriedAmmo);
                text.text = messageBuilder.ToString();

                displayedCarriedAmmo = carriedAmmo;
                displayedCatridgeAmmo = cartrigeAmmo;
            }
        }
    }
}
