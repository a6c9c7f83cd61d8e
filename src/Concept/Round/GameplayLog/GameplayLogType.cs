namespace Brarorix.Concept.Round.GameplayLog
{
    /// <summary>
    /// The kinds of gameplay log messages; each has its popup and clips in GameplayLogDataBase.
    /// </summary>
    public enum GameplayLogType
    {
        Money
    }
}
