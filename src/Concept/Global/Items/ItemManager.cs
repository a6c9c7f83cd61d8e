/*
 * Singleton bean that serves item configs from a serialized ItemDatabase asset. It fails fast at
 * resolve time if no database is assigned.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Items
{
    [Singleton]
    public class ItemManager : MonoBehaviour, IItemManager, IPostResolved, IBean
    {
        [SerializeField]
        private ItemDatabase database;

        public ItemConfig GetItemConfig(GoodsType goodType)
        {
            // Returns null when the database is missing instead of throwing.
            if (database == null) return null;

            return database.GetItemConfig(goodType);
        }

        public void GetConsumableConfigs(ref List<ItemConfig> listToFill)
        {
            // Unlike GetItemConfig, this has no null guard and relies on PostResolved having
            // rejected a missing database.
            database.GetConsumableConfigs(ref listToFill);
        }

        public void PostResolved()
        {
            if (database == null)
            {
                throw new Exception("Item database not found!");
            }
        }
    }
}
