using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Analytics
{
    /// <summary>
    /// Reports game events to analytics, either once or repeatedly until they are likely
    /// delivered.
    /// </summary>
    public interface IAnalyticsManager : IBean
    {
        void SendEvent(AnalyticsEventType type);
        void SendEvent(AnalyticsEventType type, string eventValue);
        void SendEventReliable(AnalyticsEventType type);
        void SendEventReliable(AnalyticsEventType type, string eventValue);
    }
}
