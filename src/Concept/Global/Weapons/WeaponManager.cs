/*
 * Singleton component that hands out weapon configs from its WeaponDatabase. Every request looks
 * the weapon up by ID, which throws for unknown IDs, and deep-copies it. It then loads missing
 * models from the asset bundle through the injected network resources manager, adds the requested
 * upgrade levels and sets CartrigeAmmo from the clip-size stat. The limit arrays are returned as
 * the same instances the component holds.
 */
using Brarorix.Concept.Global.NetworkResources;
using Brarorix.Injectro.Core;
using UnityEngine;


namespace Brarorix.Concept.Global.Weapons
{
    [Singleton]
    public class WeaponManager : MonoBehaviour, IWeaponManager
    {
        private const string GameModelName      = "GameModel";
        private const string PreviewModelName   = "PreviewModel";

        public WeaponDatabase               WeaponDatabase;

        [SerializeField]
        private int[]                       upgradeLimits = new int[] { 5, 5, 5, 5, 5, 5 };
        [SerializeField]
        private WeaponStat[]                statsLimits;

        [Inject]
        private INetworkResourcesManager    networkResourcesManager;

        public bool IsWeaponDownloaded(int id, out float progress)
        {
            // Stays 0 when the weapon needs no download, in which case the result is true.
            progress                        = 0;
            WeaponConfig weaponConfig       = WeaponDatabase.GetWeaponByID(id);

            if (!weaponConfig.NeedToDownload)
                return true;

            return networkResourcesManager.GetContentBundleDownloadedStatus(
                weaponConfig.BundleName, out progress);
        }

        public WeaponConfig GetWeapon(int id, int[] upgrades)
        {
            WeaponConfig originalWeaponConfig   = WeaponDatabase.GetWeaponByID(id);

            return InitCopyWeaponConfig(originalWeaponConfig, upgrades);
        }

        public WeaponConfig GetWeaponWithMaxUpgrades(int id)
        {
            WeaponConfig originalWeaponConfig   = WeaponDatabase.GetWeaponByID(id);

            return InitCopyWeaponConfig(
                originalWeaponConfig, originalWeaponConfig.GetMaxUpgradesArray());
        }

        public WeaponConfig[] GetAllWeapons()
        {
            // Array.Clone is shallow: the new array holds the same WeaponConfig objects as the
            // database, unlike the copies from GetWeapon.
            return (WeaponConfig[])WeaponDatabase.Weapons.Clone();
        }

        public WeaponStat[] GetStatLimits()
        {
            return statsLimits;
        }

        public int[] GetUpgradeLimits()
        {
            return upgradeLimits;
        }

        private WeaponConfig InitCopyWeaponConfig(WeaponConfig originalWeaponConfig, int[] upgrades)
        {
            // Upgrades are added in place, so working on a copy keeps the database values the same
            // across calls.
            WeaponConfig copiedWeaponConfig     = new WeaponConfig(originalWeaponConfig);
            if (copiedWeaponConfig.NeedToDownload)
            {
                copiedWeaponConfig.GameModel    = 
                    networkResourcesManager.GetObjectFromBundle<GameObject>(copiedWeaponConfig.BundleName, GameModelName);
                copiedWeaponConfig.PreviewModel = 
                    networkResourcesManager.GetObjectFromBundle<GameObject>(copiedWeaponConfig.BundleName, PreviewModelName);
            }

            WeaponUtils.UpgradeWeaponStats(copiedWeaponConfig, upgrades);
            // Needs a CartrigeClipSize stat, otherwise the indexer throws; the cast truncates, so
            // 30.7 becomes 30.
            copiedWeaponConfig.CartrigeAmmo          = (int) copiedWeaponConfig[WeaponStatType.CartrigeClipSize];

            return copiedWeaponConfig;
        }
    }
}
