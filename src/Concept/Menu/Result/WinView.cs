namespace Brarorix.Concept.Menu.Result
{
    /// <summary>
    /// The result of a won round.
    /// </summary>
    public class WinView : ResultView, IWinView
    {
    }
}
