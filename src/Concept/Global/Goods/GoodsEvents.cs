/*
 * Event types that carry a goods item. GoodsEventBase exposes the value as an untyped object.
 * GoodsEvent<T1, T2> ties the event to an item type whose value type is T2 and asks that item for
 * its value each time GetValue is called, so listeners read the value current at that moment. Each
 * subclass fixes one item class, giving listeners a distinct event type for each good.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods.GoodsItems;
using System;
using System.Collections.Generic;

namespace Brarorix.Concept.Global.Goods
{
    public abstract class GoodsEventBase : BaseEvent
    {
        public abstract Object GetValue();
    }

    public class GoodsEvent<T1, T2> : GoodsEventBase
        where T1 : IGoodsItem<T2>
    {
        /// <summary>
        /// The item classes shown set this in GetGoodsItemEvent; GetValue reads through it.
        /// </summary>
        public T1 GoodsItem;

        public override Object GetValue()
        {
            // Integer values are boxed here; arrays, lists and dictionaries are returned as
            // objects.
            return GoodsItem.GetItemValue();
        }
    }

    public class GoodsEventMoney : GoodsEvent<MoneyGoodsItem, int>
    {

    }

    public class GoodsEventCrystalls : GoodsEvent<CrystallsGoodsItem, int>
    {

    }

    public class GoodsEventHealthPacks : GoodsEvent<HealthPacksGoodsItem, int>
    {

    }

    public class GoodsEventBronzeChests : GoodsEvent<BronzeCratesGoodsItem, int>
    {

    }

    public class GoodsEventSilverChests : GoodsEvent<SilverCratesGoodsItem, int>
    {

    }

    public class GoodsEventGoldChests : GoodsEvent<GoldCratesGoodsItem, int>
    {

    }

    public class GoodsEventGrenades : GoodsEvent<GrenadesGoodsItem, int>
    {

    }

    public class GoodsEventAmmoBag : GoodsEvent<AmmoBagGoodsItem, int>
    {

    }

    /// <summary>
    /// Unlike the counters above, these goods carry collections: arrays, a list or a dictionary.
    /// </summary>
    public class GoodsEventEquipedWeapons : GoodsEvent<EquipedWeaponsGoodsItem, int[]>
    {

    }

    public class GoodsEventBoughtWeapons : GoodsEvent<BoughtWeaponsGoodsItem, List<int>>
    {

    }

    public class GoodsEventBoughtUpgrades : GoodsEvent<BoughtUpgradesGoodsItem, Dictionary<int, int[]>>
    {

    }

    public class GoodsEventEquipeConsumables : GoodsEvent<EquipedUsableGoodsItem, GoodsType[]>
    {

    }

    public class GoodsEventSmallBatteries : GoodsEvent<SmallBatteriesGoodsItem, int>
    {

    }

    public class GoodsEventBigBatteries : GoodsEvent<BigBatteriesGoodsItem, int>
    {

    }

    public class GoodsEventAdrenalins : GoodsEvent<AdrenalinsGoodsItem, int>
    {

    }

    public class GoodsEventQuadDamage : GoodsEvent<QuadDamageGoodsItem, int>
    {

    }
}
