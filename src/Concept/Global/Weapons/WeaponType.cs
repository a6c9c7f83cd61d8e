namespace Brarorix.Concept.Global.Weapons
{
    /// <summary>
    /// The weapon categories the gun shop sorts weapons into.
    /// </summary>
    public enum WeaponType
    {
        Pistol
    }
}
