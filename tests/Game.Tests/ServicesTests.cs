/*
 * Checks the services around play: daily sign-in, the rank board, settings, paid gifts, bomb mode
 * and the exit dialog. Flow's helpers, imported statically, read the screen: On tells whether a
 * named button is enabled (null when it is absent), Texts gives a named element's texts, and
 * Screen gives the whole dump. SignedIn and SignInTime write and read the stored last sign-in. The
 * day rules are tested by moving that stored time and restarting, and the board by pointing
 * rankUrl at a local file whose contents each step rewrites.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;
using static Flow;

/// <summary>Sign-in, rank, setup, gifts, bomb mode and exit, the sign-in's day rules
/// and the board's parsing.</summary>
public class ServicesTests
{
	[Fact]
	public void SignInOncePerServerDayRewardFromTableOffOffline()
	{
		Play.Start();
		Assert.Equal("SignIn, Start, CatchNum", Play.Pages());
		Play.Click("SingIn");
		// Day 1 pays 20 fish and stores both the count and the time of sign-in.
		Assert.Equal(20, CatInfoMgr.Me.fishCoin);
		Assert.False(On("SingIn"));
		Assert.Equal(1, PlayerPrefs.GetInt("signInCount"));
		Assert.True((DateTime.Now - SignInTime()).Duration() < TimeSpan.FromMinutes(1));

		// Restarting on the same day shows no sign-in page, and reopening it finds the button off.
		Play.Restart();
		Assert.Equal("Start, CatchNum", Play.Pages());
		Play.Click("OpenSignIn");
		Assert.False(On("SingIn"));

		// Moving the stored sign-in back a day makes the next start offer day 2.
		SignedIn(SignInTime().AddDays(-1), 1);
		Play.Restart();
		Assert.Equal("SignIn, Start, CatchNum", Play.Pages());
		Play.Click("SingIn");
		Assert.Equal(new[] { 2, 0, 0, 0 }, CatInfoMgr.Me.ItemCtList); // day 2: 2 Invincible

		Play.Start();
		// Offline, the sign-in button stays off, and a start without the server does not open the
		// page.
		Application.internetReachability = NetworkReachability.NotReachable;
		Play.Click("CloseMe", "OpenSignIn");
		Assert.False(On("SingIn"));
		Play.Start(withServer: false);
		Assert.Equal("Start, CatchNum", Play.Pages());
		Play.Click("OpenSignIn");
		Assert.False(On("SingIn"));
	}

	[Fact]
	public void SignIn_DayRules_PastMidnightOn_SeventhDayWrapsTheCount()
	{
		Play.Start();
		// A sign-in earlier on the same calendar day blocks another.
		SignedIn(DateTime.Today.AddMinutes(1), 3); // earlier today
		Play.Restart();
		Assert.Equal("Start, CatchNum", Play.Pages());

		// Less than a day ago but before midnight counts as a new day.
		SignedIn(DateTime.Today.AddMinutes(-1), 6); // under a day ago, but yesterday
		Play.Restart();
		Assert.Equal("SignIn, Start, CatchNum", Play.Pages());
		// Six signed rows stand for the six days done; day 7 pays 100 fish and resets the stored
		// count to 0.
		Assert.Equal(6, Screen().Split('\n').Count(l => l == "  Signed"));
		Play.Click("SingIn");
		Assert.Equal(100, CatInfoMgr.Me.fishCoin); // day 7
		Assert.Equal(7, Screen().Split('\n').Count(l => l == "  Signed"));
		Assert.Equal(0, PlayerPrefs.GetInt("signInCount"));

		// The next day, the game still running.
		typeof(PageSignIn).GetField("signInTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, SignInTime().AddDays(-1).ToBinary().ToString());
		Play.Click("CloseMe", "OpenSignIn");
		Assert.DoesNotContain("  Signed", Screen());
		Play.Click("SingIn");
		// After the wrap, the list shows no signed days and day 1 pays 20 again.
		Assert.Equal(100 + 20, CatInfoMgr.Me.fishCoin); // day 1 again
	}

	[Fact]
	public void RankSendsBestAndNameBoardBackBlockedWordRefusedOffline()
	{
		Play.Start();
		CatInfoMgr.Me.bestScore = 321;
		Play.Click("CloseMe", "OpenGameCenter");
		// The board shows the best score as its only row, ranked 1st.
		Assert.Equal("321", Texts("BestScore")[0]);
		Assert.Equal("1st", Texts("MyRank")[0]);
		Assert.Equal(new[] { "321" }, Texts("Score"));
		// A typed name is saved to RankName and replaces the board's name.
		Play.Do("type NameInput Bob", "wait 0.5");
		Assert.Equal(new[] { "Bob" }, Texts("Name"));
		Assert.Equal("Bob", PlayerPrefs.GetString("RankName"));
		// A blocked word shows an error and leaves the input, the stored name and the board as
		// they were.
		Play.Do("type NameInput admin", "wait 0.5");
		Assert.Equal("This name is not allowed", Texts("Error")[0]);
		Assert.Equal("Bob", Texts("NameInput")[0]);
		Assert.Equal("Bob", CatInfoMgr.Me.rankingName);
		Assert.Equal(new[] { "Bob" }, Texts("Name"));

		Play.Click("CloseMe");
		Application.internetReachability = NetworkReachability.NotReachable;
		Play.Click("OpenGameCenter");
		// Offline, the page shows No network without the waiting overlay.
		Assert.Equal("No network", Texts("NoNet")[0]);
		Assert.DoesNotContain("== Waiting", Screen());
	}

	[Fact]
	public void Rank_BoardParsing_RowsRankTextsEmptyAnswerError()
	{
		Play.Start();
		string board = Path.Combine(Play.Data, "board.txt");
		// The answer is rows of "name,score;" followed by "|" and the player's zero-based rank,
		// shown plus one: 3 gives 4th and 20 gives 21st; the trailing semicolon makes no extra
		// row.
		File.WriteAllText(board, "A,50;B,40;C,30;D,20;|3");
		ConfigMgr.rankUrl = "file://" + board;
		Play.Click("CloseMe", "OpenGameCenter");
		Assert.Equal(new[] { "1st", "2nd", "3rd", "4th" }, Texts("Rank"));
		Assert.Equal(new[] { "A", "B", "C", "D" }, Texts("Name"));
		Assert.Equal(new[] { "50", "40", "30", "20" }, Texts("Score"));
		Assert.Equal("4th", Texts("MyRank")[0]);

		File.WriteAllText(board, "A,50;B,40|1");
		// Each typed name sends a new request, so the rewritten file is read again.
		Play.Do("type NameInput B", "wait 0.2");
		Assert.Equal(new[] { "1st", "2nd" }, Texts("Rank"));
		Assert.Equal("2nd", Texts("MyRank")[0]);

		File.WriteAllText(board, "A,50|20");
		Play.Do("type NameInput E", "wait 0.2");
		Assert.Equal("21st", Texts("MyRank")[0]);

		// An empty answer gives no rows and no error; a missing file shows No network.
		File.WriteAllText(board, "");
		Play.Do("type NameInput C", "wait 0.2");
		Assert.Empty(Texts("Rank"));
		Assert.Empty(Texts("NoNet"));

		File.Delete(board);
		Play.Do("type NameInput D", "wait 0.2");
		Assert.Equal("No network", Texts("NoNet")[0]);
	}

	[Fact]
	public void SetupMuteAndControlModeSavedThenThatModesTutorialSlides()
	{
		Play.Start();
		Play.Click("CloseMe", "OpenSetup", "Mute");
		Assert.True(SoundMgr.Me.IsMute());
		Assert.Equal(1, PlayerPrefs.GetInt("Mute"));
		Assert.True(PageSetup.Me.muteIcon.activeSelf);
		Play.Click("Mute");
		Assert.False(SoundMgr.Me.IsMute());
		Assert.False(PageSetup.Me.muteIcon.activeSelf);

		// Screen lists toggles as "[name] on" or "off"; choosing ClickToggle turns MoveToggle off.
		Assert.Contains("[MoveToggle] on", Screen());
		Play.Click("ClickToggle");
		Assert.Contains("[MoveToggle] off", Screen());
		// Switching mode saves ClickMode and opens the tutorial for the chosen mode.
		Play.Click("ClickChangeMode");
		Assert.Equal("Tutorial, Start, CatchNum", Play.Pages());
		Assert.True(CatControl.Instance.clickMode);
		Assert.Equal(1, PlayerPrefs.GetInt("ClickMode"));
		PageTutorial tu = (PageTutorial)UiMgr.Me.NowPage;
		Assert.True(tu.clickRoot.gameObject.activeSelf);
		Assert.False(tu.slideRoot.gameObject.activeSelf);
		Assert.False(On("LeftClick"));
		Play.Click("RightClick");
		Play.Do("wait 0.3");
		Play.Click("RightClick");
		Play.Do("wait 0.3");
		// The slides are 600 apart: two right clicks reach -1200, the last slide, where right is
		// off; one left click goes back to -600 with both buttons on.
		Assert.Equal(-1200, tu.clickRoot.anchoredPosition.x, 1);
		Assert.False(On("RightClick"));
		Play.Click("LeftClick");
		Play.Do("wait 0.3");
		Assert.Equal(-600, tu.clickRoot.anchoredPosition.x, 1);
		Assert.True(On("LeftClick"));
		Assert.True(On("RightClick"));
	}

	[Fact]
	public void GiftsAskTheStandInAndGrantForItsAnswer()
	{
		Play.Start();
		Play.Click("CloseMe", "ShowGift1", "BuyGift");
		Play.Do("wait 5");
		Assert.Equal(0, CatInfoMgr.Me.fishCoin);
		Assert.Equal(new[] { 0, 0, 0, 0 }, CatInfoMgr.Me.ItemCtList);

		// Without answerPaid set, the purchase grants nothing; with it set, gift 1 grants 200 fish
		// and 3 each of the first two items.
		AndroidJavaObject.answerPaid = true;
		Play.Click("BuyGift");
		Play.Do("wait 5");
		Assert.Equal(200, CatInfoMgr.Me.fishCoin);
		Assert.Equal(new[] { 3, 3, 0, 0 }, CatInfoMgr.Me.ItemCtList);
		Assert.Equal("200", Texts("FishNum")[0]);
		Play.Click("CloseMe", "ShowGift2", "BuyGift");
		Play.Do("wait 5");
		// Gift 2 adds 500 fish and 5 each of the last two items, saved as "3,3,5,5" under ic.
		Assert.Equal(700, CatInfoMgr.Me.fishCoin);
		Assert.Equal("3,3,5,5", PlayerPrefs.GetString("ic"));

		Play.Click("CloseMe", "OpenGiftNewbie", "BuyGift");
		Play.Do("wait 3");
		// The newbie gift adds 3 catches and 10 of the first item, and then its button is removed.
		Assert.Equal(5 + 3, CatInfoMgr.Me.CatchNum);
		Assert.Equal(new[] { 13, 3, 5, 5 }, CatInfoMgr.Me.ItemCtList);
		Assert.Equal("Start, CatchNum", Play.Pages());
		Assert.Null(On("OpenGiftNewbie"));
	}

	[Fact]
	public void BombModePast5000StartsInBombStageOwnBestAndBoard()
	{
		Play.Start();
		PlayerPrefs.SetInt("FirstGameOver", 1);
		Play.Click("CloseMe");
		// The bomb button stays off at a best of 5000 and turns on once the best passes it.
		Assert.False(On("StartGameBomb"));
		CatInfoMgr.Me.bestScore = 5000;
		Play.Click("BackSelectMode");
		Assert.False(On("StartGameBomb"));
		CatInfoMgr.Me.bestScore = 5001;
		Play.Click("OpenGameCenter", "CloseMe", "BackSelectMode"); // the normal board gets 5001
		Assert.True(On("StartGameBomb"));

		PlayerPrefs.SetInt("FirstPlayEnd", 0);
		Play.Click("StartGameBomb", "StartGame");
		Assert.True(ObstacleMgr.Me.isBomb);
		Drive.Die();
		ToResult();
		// A bomb run's score is saved as bombBestScore and leaves bestScore at 0; the board then
		// shows the bomb best.
		int bomb = PlayerPrefs.GetInt("bombBestScore");
		Assert.Equal((int)CatInfoMgr.Me.score, bomb);
		Assert.Equal(0, PlayerPrefs.GetInt("bestScore"));

		Play.Click("ReturnMain", "OpenGameCenter");
		Assert.Equal(bomb.ToString(), Texts("BestScore")[0]);
		Assert.Equal(new[] { bomb.ToString() }, Texts("Score"));
	}

	[Fact]
	public void EscapeTogglesExitDialogOkQuitsWithTheDataSaved()
	{
		Play.Start();
		Play.Click("SingIn", "CloseMe", "OpenAddCatch", "AddCatchByFish"); // 10 fish, 8 catches, not saved yet
		// Escape opens and closes the dialog; Cancel closes it without quitting.
		Play.Do("key escape");
		Assert.Contains("== ExitDialog", Screen());
		Play.Do("key escape");
		Assert.DoesNotContain("== ExitDialog", Screen());
		Play.Do("key escape");
		Play.Click("ButtonCancel");
		Assert.DoesNotContain("== ExitDialog", Screen());
		Assert.False(Commands.Done);

		Play.Do("key escape");
		Play.Click("ButtonOk");
		// OK quits; starting again on the same data folder finds the fish and catches saved.
		Assert.True(Commands.Done);
		Play.Start(data: Play.Data);
		Assert.Equal(10, CatInfoMgr.Me.fishCoin);
		Assert.Equal(8, CatInfoMgr.Me.CatchNum);
	}
}
