// Stands in for UnityEngine.Debug: every line is printed to the console and kept in Records.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Prints each logged line and keeps it in Records; warnings and errors carry a type prefix
    /// there, while logs and exceptions carry none.
    /// </summary>
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static List<string> Records { get; } = new List<string>();

        static void Write(LogType type, string text, string stack = "")
        {
            var line = type == LogType.Log || type == LogType.Exception ? text : type + ": " + text;
            Records.Add(line);
            Console.WriteLine(line);
            Application.RaiseLog(text, stack, type);
        }

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
    }
}
