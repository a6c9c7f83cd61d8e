namespace Brarorix.Concept.Global.Weapons
{
    /// <summary>
    /// The kinds of weapon upgrade slots.
    /// </summary>
    public enum WeaponUpgradeType
    {
    }
}
