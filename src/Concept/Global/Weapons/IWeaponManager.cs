using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Weapons
{
    /// <summary>
    /// Hands out copies of weapon settings with the given upgrades applied, and says whether a
    /// weapon's models are downloaded.
    /// </summary>
    public interface IWeaponManager : IBean
    {
        bool IsWeaponDownloaded(int id, out float progress);
        WeaponConfig GetWeapon(int id, int[] upgrades);
        WeaponConfig GetWeaponWithMaxUpgrades(int id);
        WeaponConfig[] GetAllWeapons();
        int[] GetUpgradeLimits();
    }
}
