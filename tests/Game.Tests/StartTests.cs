using Xunit;

public class StartTests
{
	[Fact]
	public void Job01_StartLoadsThenModeChoiceAndSignIn()
	{
		Play.Start(wait: 4);
		Assert.Contains("loading", Play.Show());
		Play.Do("wait 5");
		string s = Play.Show();
		Assert.DoesNotContain("loading", s);
		Assert.Equal("SignIn, Start, CatchNum", Play.Pages());
		Assert.Contains("== ModeChoice\n  [StartGame]", s);
		Assert.True(DBMgr.Me.IsSucceed);
		Assert.True(System.IO.File.Exists(Play.Data + "/animalData.db"));
	}
}
