/*
 * Serializable per-item configuration for a goods type: usage type, gem and gold prices, shop and
 * play models, sprites, animation, display text and usage cooldown. Instances come from an
 * inspector-edited list or from the three constructors, one of which copies another config.
 */
using System;
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Global.Items
{
    [Serializable]
    public class ItemConfig
    {
        public GoodsType ItemType;
        public ItemUsageType ItemUsageType;
        public int GemPrice;
        public int GoldPrice;
        public GameObject ShopModel;
        public GameObject PlayModel;
        public Sprite Icon;
        public Sprite GameplaySprite;
        public AnimationClip Animation;
        /// <summary>
        /// Name and Description default to empty strings rather than null.
        /// </summary>
        public string Name = string.Empty;
        [TextArea]
        public string Description = string.Empty;
        public float UsingCooldown = 5f;

        public ItemConfig()
        {
            ItemType = GoodsType.None;
        }

        public ItemConfig(GoodsType goodType)
        {
            ItemType = goodType;
        }

        /// <summary>
        /// Copies every field. The Unity object references (models, sprites, clip) are shared with
        /// the source, not duplicated. A null source throws NullReferenceException.
        /// </summary>
        public ItemConfig(ItemConfig cloneConfig)
        {
            ItemType = cloneConfig.ItemType;
            ItemUsageType = cloneConfig.ItemUsageType;
            Name = cloneConfig.Name;
            Description = cloneConfig.Description;
            GemPrice = cloneConfig.GemPrice;
            GoldPrice = cloneConfig.GoldPrice;
            ShopModel = cloneConfig.ShopModel;
            PlayModel = cloneConfig.PlayModel;
            Icon = cloneConfig.Icon;
            GameplaySprite = cloneConfig.GameplaySprite;
            Animation = cloneConfig.Animation;
            UsingCooldown = cloneConfig.UsingCooldown;
        }
    }
}
