namespace Brarorix.Concept.Global.Achivements
{
    /// <summary>
    /// The player's achievements service.
    /// </summary>
    public interface IAchivementsManager
    {
    }
}
