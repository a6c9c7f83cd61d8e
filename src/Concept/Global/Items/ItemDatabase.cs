/*
 * ScriptableObject asset that holds the list of item configs and hands out copies of its entries.
 * Callers who edit a returned config leave the asset's own objects unchanged.
 */
using System.Collections.Generic;
using Brarorix.Concept.Global.Goods;
using UnityEngine;
using UnityEngine.Serialization;

namespace Brarorix.Concept.Global.Items
{
    public class ItemDatabase : ScriptableObject
    {
        [SerializeField]
        private List<ItemConfig> items = new List<ItemConfig>();

        public ItemConfig GetItemConfig(GoodsType goodType)
        {
            // Linear search. If types repeat, the first matching entry wins, and null means no
            // entry matches.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ItemType == goodType)
                {
                    return new ItemConfig(items[i]);
                }
            }
            return null;
        }

        /// <summary>
        /// Appends copies of every item whose usage type is not None. The list is not cleared first
        /// and must not be null.
        /// </summary>
        public void GetConsumableConfigs(ref List<ItemConfig> listToFill)
        {
            for (int i = 0; i < items.Count; i++)
            {
                ItemConfig itemConfig = items[i];
                if (itemConfig.ItemUsageType == ItemUsageType.None) continue;
                listToFill.Add(new ItemConfig(itemConfig));
            }
        }
    }
}
