using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Inventory
{
    /// <summary>
    /// The player's weapons and ammo, and the consumable slots; raises inventory events.
    /// </summary>
    public interface IInventoryManager : IBean, IEventController<InventoryEventBase>
    {
        /// <summary>
        /// True when the cartridge has a round and no reload runs; an empty cartridge starts a
        /// reload.
        /// </summary>
        bool AvaibleToShoot();
        void DecreaseAmmo();
        /// <summary>
        /// Adds carried ammo to the weapon in hand.
        /// </summary>
        void AddAmmo(int amount);
        void UseSlot(int slotIndex);
        /// <summary>
        /// The end of the slot's cooldown in DateTime ticks; -1 when the slot is ready.
        /// </summary>
        long GetEquipedItemColldownEnd(int slotIndex);
        WeaponConfig GetCurrentWeaponConfig();
    }
}
