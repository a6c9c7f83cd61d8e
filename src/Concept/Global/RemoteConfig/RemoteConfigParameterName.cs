namespace Brarorix.Concept.Global.RemoteConfig
{
    /// <summary>
    /// The settings the game reads from remote config.
    /// </summary>
    public enum RemoteConfigParameterName
    {
        IsSystemLanguage,
        MobHealth
    }
}
