namespace Brarorix.Concept.Global.Analytics
{
    /// <summary>
    /// A component beside the analytics manager that forwards events to one analytics service.
    /// </summary>
    public interface IAnalyticsAdapter
    {
        void Init();
        void SendEvent(string eventName);
        void SendEvent(string eventName, string parameterName, string value);
    }
}
