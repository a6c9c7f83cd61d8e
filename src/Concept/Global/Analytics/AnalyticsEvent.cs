/*
 * Inspector entry mapping an event type to an event name, a value name, and a prefix placed before
 * each sent value.
 */
using System;

namespace Brarorix.Concept.Global.Analytics
{
    [Serializable]
    public class AnalyticsEvent
    {
        public string Name;
        public AnalyticsEventType Type;
        public string EventName;
        public string ValueName;
        public string Value;
    }
}
