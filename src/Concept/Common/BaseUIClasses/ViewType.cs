namespace Brarorix.Concept.Common.BaseUIClasses
{
    /// <summary>
    /// How the panel manager treats a view: the single content view, the single toolbar, or one of
    /// the stacked pop-ups.
    /// </summary>
    public enum ViewType
    {
        Content,
        Toolbar,
        PopUp
    }
}
