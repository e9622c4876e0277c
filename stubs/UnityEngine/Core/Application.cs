// Stands in for UnityEngine.Application (scene loading, URLs, paths, language, version) and SystemLanguage.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Belarusian, English, Polish, Russian, Slovenian, Ukrainian
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);

        /// <summary>Every URL opened, for tests and the host's log.</summary>
        public static List<string> OpenedUrls { get; } = new List<string>();
        /// <summary>Settable by tests and the host; English after Engine.Reset.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string loadedLevelName { get; internal set; } = "";
        public static string version => "1.0";
        public static string identifier => "com.example.battlegame";
        public static bool isEditor => false;

        /// <summary>The folder named by UNITY_PERSISTENT_DATA, else "persistent" under the program's folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA") ?? Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>Destroys what DontDestroyOnLoad did not keep and builds the scene the host registered (at the end of a running frame).</summary>
        public static void LoadLevel(string name) => Engine.LoadScene(name);

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        internal static void Clear()
        {
            OpenedUrls.Clear();
            systemLanguage = SystemLanguage.English;
            loadedLevelName = "";
        }
    }
}
