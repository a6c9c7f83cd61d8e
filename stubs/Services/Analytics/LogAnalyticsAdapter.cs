// Stand-in for the analytics SDK adapter: a component beside the analytics manager that writes each event to the
// log instead of sending it to an analytics service.
using Brarorix.Concept.Global.Analytics;
using UnityEngine;

namespace Services.Analytics
{
    public class LogAnalyticsAdapter : MonoBehaviour, IAnalyticsAdapter
    {
        public void Init()
        {
            Debug.Log("Analytics: adapter ready");
        }

        public void SendEvent(string eventName)
        {
            Debug.Log("Analytics: " + eventName);
        }

        public void SendEvent(string eventName, string parameterName, string value)
        {
            Debug.Log("Analytics: " + eventName + " (" + parameterName + " = " + value + ")");
        }
    }
}
