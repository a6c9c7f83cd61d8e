// Stand-in for the Unity engine: the log, written to standard output, written from what the game's code calls.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        private static readonly object consoleLock = new object();

        public static void Log(object message) => Write(LogType.Log, message);

        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));

        public static void LogWarning(object message) => Write(LogType.Warning, message);

        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));

        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        public static void LogException(Exception exception) =>
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);

        private static void Write(LogType type, object message, string stackTrace = "")
        {
            var text = message?.ToString() ?? "Null";
            lock (consoleLock)
            {
                Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
                if (type == LogType.Exception)
                {
                    Console.WriteLine(stackTrace);
                }
            }

            // Every type but Exception reaches logMessageReceived with an empty stack trace in
            // this stub, while Unity also passes the caller's stack trace for logs, warnings and
            // errors.
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
