// Stand-in for Unity's Debug: every log call is one line on stderr.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string prefix, object message) => Console.Error.WriteLine(prefix + (message?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " | "));
        public static void Log(object message) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
    }
}
