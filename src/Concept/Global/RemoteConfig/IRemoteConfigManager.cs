using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.RemoteConfig
{
    /// <summary>
    /// Reads game settings delivered by remote config; listeners hear when new values arrive.
    /// </summary>
    public interface IRemoteConfigManager : IEventController<OnLoadRemoteConfigEvent>, IBean
    {
        bool GetBoolValue(RemoteConfigParameterName parameterName);
        double GetDoubleValue(RemoteConfigParameterName parameterName);
        long GetLongValue(RemoteConfigParameterName parameterName);
    }
}
