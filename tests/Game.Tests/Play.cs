using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Player;
using Xunit;

// The game keeps its singletons in statics: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game the way the console player does: a fresh data folder, the scene from
/// src/Scene, the player's own commands; a game server of its own when the test needs one.
/// </summary>
static class Play
{
	static Dictionary<FieldInfo, object> statics;
	static GameServer.Server server;
	public static string Data;

	/// <summary>Starts the game on a fresh data folder (or the given one) and waits out the loading.</summary>
	public static void Start(bool withServer = true, string data = null, float wait = 9)
	{
		if (server != null) server.Stop();
		server = null;
		string url = "http://127.0.0.1:9/";
		if (withServer)
		{
			server = new GameServer.Server();
			url = "http://127.0.0.1:" + server.Start(0) + "/";
		}
		// The last game's folder goes unless it is played on.
		if (Data != null && data != Data && Directory.Exists(Data)) Directory.Delete(Data, true);
		Data = data ?? Path.Combine(Path.GetTempPath(), "catrun-tests", Guid.NewGuid().ToString("N"));
		ResetStatics();
		Commands.Start(Data, url);
		Do("wait " + wait);
	}

	/// <summary>Quits (the game saves) and starts again on the same data folder.</summary>
	public static void Restart(bool withServer = true)
	{
		Do("quit");
		Start(withServer, Data);
	}

	/// <summary>Runs player commands; returns what they printed.</summary>
	public static string Do(params string[] lines)
	{
		return string.Join("\n", lines.Select(Commands.Execute));
	}

	public static string Show() { return Commands.Execute("show"); }

	public static void Click(params string[] names)
	{
		foreach (string n in names)
		{
			Assert.Equal("", Commands.Execute("click " + n));
			Commands.Execute("wait 0.1");
		}
	}

	/// <summary>The page stack as the player shows it, e.g. "SignIn, Start, CatchNum".</summary>
	public static string Pages()
	{
		return Show().Split('\n')[0].Substring("pages: ".Length);
	}

	/// <summary>Runs frames until the condition holds, at most the given game seconds.</summary>
	public static bool Until(Func<bool> cond, float seconds)
	{
		for (float t = 0; t < seconds; t += 0.1f)
		{
			if (cond()) return true;
			Do("wait 0.1");
		}
		return cond();
	}

	/// <summary>Past the newbie guide: the mode choice, then the Start page's StartGame.</summary>
	public static void StartRun()
	{
		UnityEngine.PlayerPrefs.SetInt("FirstPlayEnd", 0);
		Click("StartGame", "StartGame");
	}

	// Puts every static field of the game back as it was before the first game ran.
	static void ResetStatics()
	{
		if (statics == null)
		{
			statics = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(GameMgr).Assembly.GetTypes())
			{
				if (t.IsGenericTypeDefinition) continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly) statics[f] = f.GetValue(null);
			}
		}
		foreach (var e in statics) e.Key.SetValue(null, e.Value);
	}
}
