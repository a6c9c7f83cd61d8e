// Stand-in for the Unity engine: Application, written from what the game's code calls.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        French,
        Russian
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Where the game keeps its files: the folder UNITY_PERSISTENT_DATA_PATH names, else one under the temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                path = string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "Brarorix") : path;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The game's data folder, the one that holds Resources/: the program's folder.</summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

        /// <summary>The device's language: English.</summary>
        public static SystemLanguage systemLanguage { get; } = SystemLanguage.English;

        public static bool isQuitRequested { get; private set; }

        public static void Quit() => isQuitRequested = true;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);
    }
}
