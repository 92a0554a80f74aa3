using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Player steps and screen reads that the store, services and data tests share.</summary>
static class Flow
{
	/// <summary>The pages and windows as `show` prints them, without the 3D view.</summary>
	public static string Screen()
	{
		string s = Play.Show();
		int i = s.IndexOf("\n== view");
		return i < 0 ? s : s.Substring(0, i);
	}

	/// <summary>The first button of that name on the screen: true on, false off, null absent.</summary>
	public static bool? On(string button)
	{
		string line = Screen().Split('\n').FirstOrDefault(l => l.StartsWith("  [" + button + "]"));
		return line == null ? null : !line.EndsWith("(off)");
	}

	/// <summary>The texts of that name on the screen, in order.</summary>
	public static string[] Texts(string name)
	{
		return Screen().Split('\n').Where(l => l.StartsWith("  " + name + ": ")).Select(l => l.Substring(name.Length + 4)).ToArray();
	}

	/// <summary>A run from the Start page (through the mode choice on the first) up to its Revive page.</summary>
	public static void GameOver(bool first = true)
	{
		if (first) Play.StartRun();
		else Play.Click("StartGame");
		Drive.Die();
	}

	/// <summary>From the Revive page to the Result page (through Missions when a mission is met).</summary>
	public static void ToResult()
	{
		Play.Click("CloseWindow");
		if (Play.Pages().StartsWith("Missions")) Play.Click("CloseWnd");
		Assert.Equal("Result, CatchNum", Play.Pages());
	}

	/// <summary>Sets the saved sign-in time (as PageSignIn saves it) and count.</summary>
	public static void SignedIn(DateTime when, int count)
	{
		PlayerPrefs.SetString("signInTime", when.ToBinary().ToString());
		PlayerPrefs.SetInt("signInCount", count);
	}

	/// <summary>The saved sign-in time.</summary>
	public static DateTime SignInTime()
	{
		return DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("signInTime")));
	}
}
