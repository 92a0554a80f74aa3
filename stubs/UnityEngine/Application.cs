// Stand-in for Unity's Application: data folders (set by Host.Reset), reachability (settable by the host), Quit.
using System;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string dataPath { get; internal set; } = AppContext.BaseDirectory.TrimEnd('/');
        public static string persistentDataPath { get; internal set; } = "";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void Quit() => Host.QuitRequested = true;
    }
}
