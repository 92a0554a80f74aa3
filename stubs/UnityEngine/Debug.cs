// Stand-in for Unity's Debug: every log call is one line on stderr.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void W(string p, object m) => Console.Error.WriteLine(p + (m?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " | "));
        public static void Log(object message) => W("", message);
        public static void LogError(object message) => W("Error: ", message);
        public static void LogException(Exception exception) => W("Exception: ", exception);
    }
}
