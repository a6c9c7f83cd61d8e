namespace Brarorix.Concept.Global.Items
{
    /// <summary>
    /// Where an item can be used: nowhere, during a round, or in the menu.
    /// </summary>
    public enum ItemUsageType
    {
        None,
        UseInGame,
        UseInMenu
    }
}
