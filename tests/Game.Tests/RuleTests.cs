/*
 * Checks game rules on the game's own data: how DBMgr reads level rows and saved upgrade levels,
 * how mission texts are parsed, and how the day's missions are drawn, saved, advanced and
 * rewarded. Sql writes into the data folder's SQLite file between a quit and a start, so the game
 * reads the edited rows when it starts again. Claim forces every current mission to be met and
 * collects them through the Missions page.
 */
using System;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

/// <summary>Game rules: DBMgr's reading, mission texts, the day's missions.</summary>
public class RuleTests
{
	/// <summary>
	/// PlayerPrefs keys holding the day's mission IDs for positions 0, 1 and 2, comma-separated. A
	/// fresh draw stores two IDs, and claiming the first leaves one.
	/// </summary>
	static readonly string[] Lists = { "ScoreMissionList", "ActionMissionList", "ItemMissionList" };

	/// <summary>
	/// Opens a new connection for each call and binds the values in order to the ? placeholders; a
	/// null value is bound as DBNull, giving SQL NULL.
	/// </summary>
	static void Sql(string db, string sql, params object[] values)
	{
		using (var c = new SqliteConnection("URI=file:" + db))
		{
			c.Open();
			var cmd = new SqliteCommand(sql, c);
			foreach (object v in values) cmd.Parameters.Add(new SqliteParameter { Value = v ?? DBNull.Value });
			cmd.ExecuteNonQuery();
		}
	}

	[Fact]
	public void DbReadsLaneCellsAndSavedUpgradeLevels()
	{
		Play.Start();
		// Cat's six upgrade levels in the order score, coin, invincibility, attract, fly, sprint,
		// as the assertion below reads them back.
		PlayerPrefs.SetString("CatEnhanceLv", "2,3,4,5,1,2");
		// Quitting stops the game before its database file is edited.
		Play.Do("quit");
		// A NULL lane, a row whose first lane is negative, index 8 (half a lane right), 18 (up high).
		Sql(Play.Data + "/animalData.db", "DELETE FROM EasyLevels1");
		Sql(Play.Data + "/animalData.db", "INSERT INTO EasyLevels1 VALUES (?,?,?,?,?,?),(?,?,?,?,?,?),(?,?,?,?,?,?),(?,?,?,?,?,?)",
			50, null, 3, null, null, 11, 60, -1, 0, 0, 0, 0, 70, null, 8, null, null, null, 80, 18, null, null, null, null);
		Play.Start(data: Play.Data);
		// Each entry takes z from the row's first column and x from the cell's column minus 3
		// (column 2 gives -1, column 5 gives 2). NULL cells give nothing and the row at z 60 gives
		// no entries. Index 8 moves x by +0.5 (-1 to -0.5), and 18 puts the obstacle at y 12.
		Assert.Equal(new[] { (3, new Vector3(-1, 0, 50)), (11, new Vector3(2, 0, 50)), (8, new Vector3(-0.5f, 0, 70)), (18, new Vector3(-2, 12, 80)) },
			ResourceMgr.Me.easyLevelInfos[0].Select(l => (l.index, l.localPos)));
		ObstacleInfo cat = DBMgr.Me.obstacleInfoDic["Cat"], dog = DBMgr.Me.obstacleInfoDic["Dog"];
		Assert.Equal(new[] { 2, 3, 4, 5, 1, 2 }, new[] { cat.scoreEnhanceLv, cat.coinEnhanceLv, cat.invincibilityEnhanceLv, cat.attractEnhanceLv, cat.flyEnhanceLv, cat.sprintEnhanceLv });
		// Dog has no saved levels, so each of its levels is 1; the maximum is 5 for every upgrade.
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, new[] { dog.scoreEnhanceLv, dog.coinEnhanceLv, dog.invincibilityEnhanceLv, dog.attractEnhanceLv, dog.flyEnhanceLv, dog.sprintEnhanceLv });
		Assert.Equal(new[] { 5, 5, 5, 5, 5, 5 }, new[] { cat.maxScoreLv, cat.maxCoinLv, cat.maxInvincibilityLv, cat.maxAttractLv, cat.maxFlyLv, cat.maxSprintLv });
	}

	[Fact]
	public void MissionTextsReadAsCodePairsInOrder()
	{
		TalroDor.StrAnalysis s = MissionInfo.dicHost;
		// The text splits at commas and each part at its colon into a (code, count) pair, kept in
		// the text's order; the third part gives (0, 60).
		Assert.Equal(new[] { (11, 2), (24, 1), (0, 60) }, s.GetData("抓捕狗:2,使用飞行:1,鱼:60").Select(p => (p.X, p.Y)));
	}

	[Fact]
	public void DayMissionsPickedSavedAndReloaded()
	{
		Play.Start();
		string today = DateTime.Now.ToString("MMdd");
		// MissionDate holds the day the missions were drawn, as month and day.
		Assert.Equal(today, PlayerPrefs.GetString("MissionDate"));
		string[] saved = Lists.Select(l => PlayerPrefs.GetString(l)).ToArray();
		for (int j = 0; j < 3; j++)
		{
			int[] ids = saved[j].Split(',').Select(int.Parse).ToArray();
			// Each list holds two different IDs, both missions of that list's position; the first
			// is the current mission.
			Assert.Equal(2, ids.Distinct().Count());
			Assert.All(ids, id => Assert.Equal(j, DBMgr.Me.missionInfo[id].Position));
			Assert.Equal(ids[0], MissionMgr.Me.nowMission[j].ID);
		}
		Play.Restart();
		Assert.Equal(saved, Lists.Select(l => PlayerPrefs.GetString(l)));
		Assert.Equal(saved.Select(l => l.Split(',')[0]), MissionMgr.Me.nowMission.Select(m => m.ID.ToString()));
		// An old date plus one emptied list makes the next start draw again, refilling that list
		// with two IDs.
		PlayerPrefs.SetString("MissionDate", "0000");
		PlayerPrefs.SetString(Lists[0], "");
		Play.Restart();
		Assert.Equal(today, PlayerPrefs.GetString("MissionDate"));
		Assert.Equal(2, PlayerPrefs.GetString(Lists[0]).Split(',').Length);
	}

	[Fact]
	public void DayMissionsDrawEveryMissionOfEachType()
	{
		Play.Start();
		for (int j = 0; j < 3; j++)
		{
			// Forty fresh days, drawn as MissionMgr draws them.
			var drawn = Enumerable.Range(0, 40).SelectMany(d => DBMgr.Me.GetRndTypeMission(j).GetRange(0, 2)).Distinct().OrderBy(id => id);
			Assert.Equal(DBMgr.Me.missionInfo.Where(m => m.Position == j).Select(m => m.ID).OrderBy(id => id), drawn);
		}
	}

	// Claims every met mission on the Missions page.
	static void Claim()
	{
		// A huge score and 9 in every counter meet all three current missions, so CheckMission
		// reports 3 before the three rewards are clicked.
		CatInfoMgr.Me.score = 1e6f;
		foreach (int[] ct in new[] { MissionMgr.Me.catchCt, MissionMgr.Me.strikeCt, MissionMgr.Me.itemUseCt })
			for (int i = 0; i < ct.Length; i++) ct[i] = 9;
		Assert.Equal(3, MissionMgr.Me.CheckMission());
		Play.Click("ShowMission", "GetReward", "GetReward", "GetReward");
	}

	[Fact]
	public void MissionsAdvanceThenAllSixGiveTheDaysFishOnce()
	{
		Play.Start();
		int[] ids = Lists.SelectMany(l => PlayerPrefs.GetString(l).Split(',')).Select(int.Parse).ToArray();
		Claim();
		// The ID lists flattened two per position put each second ID at 1, 3 and 5; claiming moves
		// every position on to its second mission, on screen and in PlayerPrefs.
		Assert.Equal(new[] { ids[1], ids[3], ids[5] }, MissionMgr.Me.nowMission.Select(m => m.ID));
		Assert.Equal(new[] { ids[1], ids[3], ids[5] }, Lists.Select(l => int.Parse(PlayerPrefs.GetString(l))));
		Assert.Equal("3 / 6", PageMissions.Me.missionNums.text);
		// The day's reward button stays off until all six missions are done.
		Assert.False(PageMissions.Me.rewardBtn.interactable);
		Play.Click("CloseWnd");
		Claim();
		// With both missions of every position claimed, no current mission is left.
		Assert.All(MissionMgr.Me.nowMission, Assert.Null);
		Assert.Equal("6 / 6", PageMissions.Me.missionNums.text);
		// The day's reward waits, on the page again and after a restart; then it is given once.
		Play.Click("CloseWnd", "ShowMission");
		Assert.True(PageMissions.Me.rewardBtn.interactable);
		Play.Restart();
		int fish = CatInfoMgr.Me.fishCoin;
		Play.Click("ShowMission", "GetDayReward");
		Assert.Equal(fish + 100, CatInfoMgr.Me.fishCoin);
		// After the 100-fish day reward the button is gone, and it stays gone after reopening the
		// page and after a restart, with the fish unchanged.
		Assert.Equal("no GetDayReward", Play.Do("click GetDayReward"));
		Play.Click("CloseWnd", "ShowMission");
		Assert.Equal("no GetDayReward", Play.Do("click GetDayReward"));
		Play.Restart();
		Play.Click("ShowMission");
		Assert.Equal("6 / 6", PageMissions.Me.missionNums.text);
		Assert.Equal("no GetDayReward", Play.Do("click GetDayReward"));
		Assert.Equal(fish + 100, CatInfoMgr.Me.fishCoin);
	}
}
