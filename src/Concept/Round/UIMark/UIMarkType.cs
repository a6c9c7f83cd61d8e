namespace Brarorix.Concept.Round.UIMark
{
    /// <summary>
    /// The kinds of UI marks; each has its prefab in UIMarkDatabase.
    /// </summary>
    public enum UIMarkType
    {
        Waypoint
    }
}
