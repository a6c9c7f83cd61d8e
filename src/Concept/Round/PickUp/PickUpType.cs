namespace Brarorix.Concept.Round.PickUp
{
    /// <summary>
    /// The kinds of pickups dropped in a round.
    /// </summary>
    public enum PickUpType
    {
        MoneySmall
    }
}
