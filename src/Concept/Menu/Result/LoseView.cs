namespace Brarorix.Concept.Menu.Result
{
    /// <summary>
    /// The result of a lost round.
    /// </summary>
    public class LoseView : ResultView, ILoseView
    {
    }
}
