namespace Brarorix.Concept.Global.IAPManager
{
    /// <summary>
    /// The tabs of the shop pop-up.
    /// </summary>
    public enum IAPViewTab
    {
        Credits,
        Gems,
        Packages
    }
}
