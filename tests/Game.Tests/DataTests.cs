/*
 * Plays whole games through Play and Flow, then checks three things: the upgrade tutorial's single
 * appearance, the state that must survive Play.Restart on the same data folder, and how the end of
 * a run is scored, rewarded and saved. Each test starts its own game with Play.Start. It sets or
 * reads PlayerPrefs and CatInfoMgr directly where clicking would take too long.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Flow;

/// <summary>The upgrade tutorial, data kept across restarts, and CatInfoMgr's rules.</summary>
public class DataTests
{
	/// <summary>
	/// The tutorial pages come only after the first game over. Finishing them sets FirstGameOver to
	/// 1, so the second game over goes straight back to Start.
	/// </summary>
	[Fact]
	public void UpgradeTutorialOnceAfterFirstGameOver()
	{
		Play.Start();
		Play.Click("SingIn", "CloseMe"); // 20 fish
		GameOver();
		ToResult();
		Play.Click("ReturnMain");
		Assert.Equal("UpgradeTutorial, Start, CatchNum", Play.Pages());
		Play.Click("OnMyClick");
		Assert.Equal("UpgradeTutorial, Store, Start, CatchNum", Play.Pages());
		int fish = CatInfoMgr.Me.fishCoin;
		Play.Click("OnMyClick");
		// The tutorial's upgrade costs 10 fish and leaves Cat's score level at 2 of 5, as the
		// Level text shows.
		Assert.Equal(fish - 10, CatInfoMgr.Me.fishCoin);
		Assert.Equal(2, DBMgr.Me.obstacleInfoDic["Cat"].scoreEnhanceLv);
		Assert.Equal("2/5", Texts("Level")[0]);
		Play.Click("OnMyClick");
		Assert.Equal("Start, CatchNum", Play.Pages());
		Assert.Equal(1, PlayerPrefs.GetInt("FirstGameOver"));

		// first: false clicks StartGame directly, because the mode choice only comes before the
		// first run.
		GameOver(first: false);
		ToResult();
		Play.Click("ReturnMain");
		Assert.Equal("Start, CatchNum", Play.Pages());
	}

	[Fact]
	public void ScoresFishItemsAnimalsUpgradesMissionsSignInSettingsSurviveRestart()
	{
		Play.Start();
		// Marking the first game over as done keeps the upgrade tutorial out of the click sequence
		// below.
		PlayerPrefs.SetInt("FirstGameOver", 1);
		Play.Click("SingIn", "CloseMe");
		GameOver();
		ToResult();
		Play.Click("ReturnMain", "OpenSetup", "Mute", "ClickToggle", "ClickChangeMode", "CloseWindow", "CloseMe");
		CatInfoMgr.Me.fishCoin += 100;
		Play.Click("OpenStore", "Upgrade");                          // Cat's score: 10 fish
		Play.Do("swipe left", "wait 2", "swipe left", "wait 2");
		Play.Click("OK", "OpenStore", "SwitchToItemTab", "Buy");     // DiShu; an Invincible: 50 fish
		Play.Click("CloseAnimal");
		CatInfoMgr c = CatInfoMgr.Me;
		Assert.True(c.bestScore > 0);
		Assert.Equal("1,0,0,0 0,1,2|2 1", string.Join(",", c.ItemCtList) + " " + c.OwnedAnimals + " " + c.signInCount);
		// State is compared as one string, so any saved value that a restart loses or changes
		// fails the next assertion.
		string before = State();

		Play.Restart();
		c = CatInfoMgr.Me;
		Assert.Equal(before, State());
		Assert.Equal(2, DBMgr.Me.obstacleInfoDic["Cat"].scoreEnhanceLv);
		// With Cat at score level 2 the factor is (20 + 12) / 2, an integer division giving 16.
		Assert.Equal((20 + 12) / 2, c.currProperty.scoreFactor);
		Assert.True(CatControl.Instance.clickMode);
		Assert.True(SoundMgr.Me.IsMute());
		Assert.Equal("Start, CatchNum", Play.Pages()); // signed in today
	}

	/// <summary>
	/// Joins the best score, fish, item counts, owned animals, sign-in count, the current missions'
	/// IDs and the completed count with spaces.
	/// </summary>
	static string State()
	{
		CatInfoMgr c = CatInfoMgr.Me;
		return string.Join(" ", c.bestScore, c.fishCoin, string.Join(",", c.ItemCtList), c.OwnedAnimals, c.signInCount,
			string.Join(",", MissionMgr.Me.nowMission.Select(m => m.ID)), MissionMgr.Me.CompletedCt);
	}

	[Fact]
	public void CatInfoMgr_SaveDataRewardsTheRunOnly()
	{
		Play.Start();
		PlayerPrefs.SetInt("FirstGameOver", 1);
		Play.Click("CloseMe");
		GameOver();
		CatInfoMgr c = CatInfoMgr.Me;
		c.currProperty.coinFactor = 500; // a bonus of dis / 20 fish
		float score = c.score, dis = RunPlane.Me.currentDis;
		int runFish = c.currFishCoin, fish = c.fishCoin;
		ToResult();
		// The final score is the run's score raised by scoreFactor percent plus 2 per unit of
		// distance, e.g. score 100, factor 16 and distance 50 give 100 × 1.16 + 100 = 216.
		Assert.Equal(score * (1 + c.currProperty.scoreFactor * 0.01f) + dis * 2, c.score, 1);
		// The bonus is dis × coinFactor / 10000 fish, truncated after adding the run's fish, e.g.
		// dis 400 with coinFactor 500 adds 20.
		Assert.Equal((int)(dis * 0.01f * 500 * 0.01f + runFish), c.currFishCoin);
		Assert.Equal(fish + c.currFishCoin, c.fishCoin);
		// bestScore is saved as the truncated final score.
		Assert.Equal((int)c.score, PlayerPrefs.GetInt("bestScore"));
		Play.Do("wait 2.5");
		Assert.Equal(((int)c.score).ToString(), Texts("Score")[0]);
		Assert.Equal("x" + c.currFishCoin, Texts("FishNum")[0]);

		// Back on the Start page the ground rolls on: no run, nothing to reward.
		int best = (int)c.score;
		fish = c.fishCoin;
		Play.Click("ReturnMain");
		// 150 seconds on the Start page, then a restart, must leave both the best score and the
		// fish unchanged.
		Play.Do("wait 150");
		Play.Restart();
		Assert.Equal(best, CatInfoMgr.Me.bestScore);
		Assert.Equal(fish, CatInfoMgr.Me.fishCoin);
	}
}
