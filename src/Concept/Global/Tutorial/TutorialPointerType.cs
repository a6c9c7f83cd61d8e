namespace Brarorix.Concept.Global.Tutorial
{
    /// <summary>
    /// Which of the tutorial view's pointers highlights a step's UI element.
    /// </summary>
    public enum TutorialPointerType
    {
    }
}
