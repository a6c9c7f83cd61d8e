using System;

namespace Brarorix.Concept.Global.RemoteConfig
{
    /// <summary>
    /// The value a remote config parameter has until the service sends one.
    /// </summary>
    [Serializable]
    public class RemoteConfigDefault
    {
        public RemoteConfigParameterName Parameter;
        public string Value;
    }
}
