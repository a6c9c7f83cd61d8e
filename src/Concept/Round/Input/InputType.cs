namespace Brarorix.Concept.Round.Input
{
    /// <summary>
    /// The player's input channels. The input manager keeps one channel per value, indexed by
    /// number, so the values start at 0 and have no gaps.
    /// </summary>
    public enum InputType
    {
        Horizontal,
        Vertical,
        HorizontalMove,
        VerticalMove,
        Shoot,
        Reload,
        Jump,
        ChangeWeapon,
        UseAblity1,
        UseConsumableSlotOne,
        UseConsumableSlotTwo
    }
}
