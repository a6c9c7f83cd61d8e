namespace Brarorix.Concept.Global.InfoStash
{
    /// <summary>
    /// How the last played round ended.
    /// </summary>
    public enum RoundStatus
    {
        Win,
        Lose
    }
}
