using Brarorix.Concept.Common;

namespace Brarorix.Concept.Global.RemoteConfig
{
    /// <summary>
    /// Raised when fresh remote config values have arrived.
    /// </summary>
    public class OnLoadRemoteConfigEvent : BaseEvent
    {
    }
}
