namespace Brarorix.Concept.Menu
{
    /// <summary>
    /// Marks the scene as a menu scene.
    /// </summary>
    public interface IMenuContext
    {
    }
}
