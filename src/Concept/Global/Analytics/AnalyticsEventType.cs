namespace Brarorix.Concept.Global.Analytics
{
    /// <summary>
    /// The game events that can be reported to analytics; Disabled is never sent.
    /// </summary>
    public enum AnalyticsEventType
    {
        Disabled,
        PayingUser,
        AdsFSStart,
        AdsRWStart,
        InAppBuy,
        InAppOpen,
        LevelComplited,
        SessionStart,
        SessionAlive,
        TutMenu,
        AbilityUse
    }
}
