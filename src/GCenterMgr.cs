/*
 * Wraps Unity's Social API in a lazily created singleton. Login starts authentication and logs the
 * result. ReportScore posts a score to a board id only while the local user is authenticated.
 */
using UnityEngine;

/// <summary>
/// Game Center through Social: sign-in and the high score board.
/// </summary>
public class GCenterMgr
{
    private static GCenterMgr me;
    public static GCenterMgr Me
    {
        get
        {
            if (me == null)
            {
                me = new GCenterMgr();
            }
            return me;
        }
    }

    public bool GameCenterOK { get { return Social.localUser.authenticated; } }

    public void Login()
    {
        Social.localUser.Authenticate(ok => Debug.Log("GameCenter login: " + ok));
    }

    public void ReportScore(string id, long score)
    {
        if (GameCenterOK)
        {
            Social.ReportScore(score, id, ok => Debug.Log("ReportScore: " + ok));
        }
    }
}
