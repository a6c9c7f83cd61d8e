namespace Brarorix.Concept.Round.SuperAbilities
{
    /// <summary>
    /// The player's super abilities.
    /// </summary>
    public enum AbilityType
    {
        ShootArea
    }
}
