namespace Brarorix.Concept.Global.Weapons
{
    /// <summary>
    /// The kinds of weapon stats.
    /// </summary>
    public enum WeaponStatType
    {
        Power,
        Damage,
        Stability,
        FireRate,
        CartrigeClipSize,
        ReloadSpeed
    }
}
