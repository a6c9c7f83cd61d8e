/*
 * Describes one weapon as serialized data: identity, prices, sprites and models, an optional asset
 * bundle, base stats, upgrade tracks, animation and IK settings, sound and effect strings, and
 * ammo and scatter values. The copy constructor builds a deep copy of the stats, upgrades and IK
 * settings while sharing Unity object references. Callers can therefore add upgrade values to a
 * copy without changing the database asset. Stats are read and written by type through the
 * indexer, which does a linear search. GetMaxUpgradesArray turns the upgrade tracks into a request
 * for every level.
 */
using System;
using Brarorix.Concept.Round.Player;
using UnityEngine;

namespace Brarorix.Concept.Global.Weapons
{
    [Serializable]
    public class WeaponConfig
    {
        public int              ID;
        public string           NameKey;
        public float            GoldPrice;
        public float            GemPrice;
        public Sprite           Sprite;
        public Sprite           MonochromeSprite;
        public GameObject       GameModel;
        public GameObject       PreviewModel;
        public string           BundleName;
        public WeaponStat[]     Stats;
        public WeaponUpgrade[]  Upgrades;
        public AnimatorOverrideController AnimatorOverrideControllerForPlayer;
        public WeaponIKSettings           WeaponIKSettings;
        public WeaponType       Type;

        [SelectiveString("SoundTypes")] public string ShootSound;
        [SelectiveString("SoundTypes")] public string RechargeSound;
        [SelectiveString("VisualEffect")] public string TracerType;
        [SelectiveString("VisualEffect")] public string MuzzleFireType;

        /// <summary>
        /// Defaults to 1 for new instances; the copy constructor takes the source's value instead.
        /// </summary>
        public int BulletsCount = 1;
        
        public int              CarriedAmmo;
        /// <summary>
        /// WeaponManager overwrites this on every copy it hands out, using the CartrigeClipSize
        /// stat.
        /// </summary>
        public int              CartrigeAmmo;
        public float            RangeModifier;
        public float            StartScatter;
        public float            ScatterRecoveryTime;

        public WeaponConfig(){}

        public WeaponConfig(WeaponConfig original)
        {
            // Рекурсивно копирует всю структуру данных,
            // Оба массива ссылаются на разные объекты
            ID                      = original.ID;
            NameKey                 = original.NameKey;
            GoldPrice               = original.GoldPrice;
            GemPrice                = original.GemPrice;
            // Sprites, models and the animator controller are UnityEngine.Object references, so
            // the copy shares the same assets.
            Sprite                  = original.Sprite;
            MonochromeSprite        = original.MonochromeSprite;
            GameModel               = original.GameModel;
            PreviewModel            = original.PreviewModel;
            BundleName              = original.BundleName;
            Type                    = original.Type;
            CarriedAmmo             = original.CarriedAmmo;    
            CartrigeAmmo            = original.CartrigeAmmo;
            RangeModifier           = original.RangeModifier;
            StartScatter            = original.StartScatter;
            BulletsCount            = original.BulletsCount;
            ScatterRecoveryTime     = original.ScatterRecoveryTime;
            AnimatorOverrideControllerForPlayer     = original.AnimatorOverrideControllerForPlayer;
            WeaponIKSettings                        = new WeaponIKSettings(original.WeaponIKSettings);
            TracerType              = original.TracerType;
            MuzzleFireType          = original.MuzzleFireType;
            ShootSound              = original.ShootSound;
            RechargeSound           = original.RechargeSound;

            // Needs non-null Stats and Upgrades on the source; reading Length of a null array
            // throws NullReferenceException.
            Stats = new WeaponStat[original.Stats.Length];
            for (int i = 0; i < original.Stats.Length; i++)
            {
                WeaponStat statToCopy = original.Stats[i];
                Stats[i] = new WeaponStat(statToCopy);
            }

            Upgrades = new WeaponUpgrade[original.Upgrades.Length];
            for (int i = 0; i < original.Upgrades.Length; i++)
            {
                WeaponUpgrade upgradeToCopy = original.Upgrades[i];
                Upgrades[i] = new WeaponUpgrade(upgradeToCopy);
            }
        }

        /// <summary>
        /// True when either model is missing and a bundle name is set; for example, GameModel
        /// assigned, PreviewModel unset and BundleName non-empty gives true. UnityEngine.Object's
        /// bool test also treats destroyed objects as missing. A null BundleName compares unequal
        /// to string.Empty, so it counts as set.
        /// </summary>
        public bool NeedToDownload => (!GameModel || !PreviewModel) && BundleName != string.Empty;

        /// <summary>
        /// GetStatByType returns null for an absent type, so both get and set then throw
        /// NullReferenceException; the setter changes the stat object inside Stats.
        /// </summary>
        public float this[WeaponStatType statType]
        {
            set => GetStatByType(statType).Value = value;

            get => GetStatByType(statType).Value;
        }

        public WeaponStat GetStatByType(WeaponStatType statType)
        {
            if (Stats == null || Stats.Length == 0)
                return null;
            
            // The first match wins when two stats share a type.
            for (int i = 0; i < Stats.Length; i++)
            {
                WeaponStat tempStat                 = Stats[i];
                if (tempStat.StatType == statType)
                    return tempStat;
            }

            return null;
        }
        
        public WeaponUpgrade GetUpgradeByType(WeaponUpgradeType upgradeType)
        {
            if (Upgrades == null || Upgrades.Length == 0)
                return null;

            for (int i = 0; i < Upgrades.Length; i++)
            {
                WeaponUpgrade tempUpgrade           = Upgrades[i];
                if (tempUpgrade.UpgradeType == upgradeType)
                    return tempUpgrade;
            }

            return null;
        }

        /// <summary>
        /// Element i is the level count of Upgrades[i]; tracks with 3 and 5 levels give {3, 5},
        /// which makes UpgradeWeaponStats apply every level.
        /// </summary>
        public int[] GetMaxUpgradesArray()
        {
            int[] maxUpgrades                       = new int[Upgrades.Length];

            for (int i = 0; i < Upgrades.Length; i++)
            {
                WeaponUpgrade tempUpgrade           = Upgrades[i];
                maxUpgrades[i]                      = tempUpgrade.StatsByLevel.Length;
            }

            return maxUpgrades;
        }
    }
}
