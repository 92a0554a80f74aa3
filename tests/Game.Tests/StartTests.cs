/*
 * Starts with a 4 s wait to catch the loading screen at 50%, then checks the mode choice and
 * sign-in pages, and that the copied animal database matches the packaged one byte for byte.
 */
using System;
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartLoadsThenModeChoiceAndSignIn()
	{
		Play.Start(wait: 4);
		Assert.Contains("\nloading 50%\n", Play.Show());
		Play.Do("wait 5");
		string s = Play.Show();
		Assert.DoesNotContain("loading", s);
		Assert.Equal("SignIn, Start, CatchNum", Play.Pages());
		Assert.Contains("== ModeChoice\n  [StartGame]", s);
		Assert.True(DBMgr.Me.IsSucceed);
		Assert.Equal(File.ReadAllBytes(AppContext.BaseDirectory + "assets/animalData.db"), File.ReadAllBytes(Play.Data + "/animalData.db"));
	}
}
