namespace Brarorix.Concept.Common
{
    /// <summary>
    /// Lifetime of an event listener: Scene listeners are dropped when the scene unloads, Global
    /// ones stay. Listeners are raised in this order.
    /// </summary>
    public enum EventContextType
    {
        Scene,
        Global
    }
}
