/*
 * Defines the event types the inventory raises. A base class exposes an untyped GetValue, and a
 * generic subclass stores a typed Value that GetValue returns as object. Four empty subclasses
 * give each kind of change its own type: two carry ammo counts, one a weapon config and one a
 * goods type.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Round.Inventory
{
    public abstract class InventoryEventBase : BaseEvent
    {
        public abstract object GetValue();
    }

    public class InventoryEvent<T1> : InventoryEventBase
    {
        public T1 Value;

        public override object GetValue()
        {
            // Value-type payloads such as the ammo ints are boxed here.
            return Value;
        }
    }

    public class InventoryEventCartridgeAmmo : InventoryEvent<int>
    {}

    public class InventoryEventCarriedAmmo : InventoryEvent<int>
    {}

    public class InventoryEventChangeWeapon : InventoryEvent<WeaponConfig>
    {}
    
    public class InventoryEventItemUsed : InventoryEvent<GoodsType>
    {}
}
