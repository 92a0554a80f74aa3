// Stand-in for Unity's Social API (Game Center): the local user never signs in and scores are not reported; answers come on the next frame.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { Host.NextFrame(() => { if (callback != null) callback(false); }); }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Host.NextFrame(() => { if (callback != null) callback(false); });
        }
    }
}
