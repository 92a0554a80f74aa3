/*
 * Plays the game end to end through the Play, Drive and Flow helpers (clicks, swipes, waits, and
 * steering until a condition holds), then checks the state left on the singleton managers and the
 * open pages. Run is the usual entry point: it closes the sign-in page, applies an optional setup,
 * then starts the run, so setup values such as owned animals or item stock are in place when the
 * run begins. Private reads a manager's non-public float timer so a test can date an effect's
 * start. Several tests set collisionNum very high so that missed dodges never end the run before
 * the checks finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The demo, the guide, a run and its end, the missions.</summary>
public class RunTests
{
	/// <summary>
	/// Shorthands for two singletons read throughout; Special is true while any of ObstacleMgr's
	/// three special-stage flags is set, and tests skip or relax timing checks then.
	/// </summary>
	static CatControl Cat { get { return CatControl.Instance; } }
	static CatInfoMgr Info { get { return CatInfoMgr.Me; } }
	static bool Special { get { return ObstacleMgr.Me.isCraze || ObstacleMgr.Me.isUfo || ObstacleMgr.Me.isBomb; } }

	// Past the sign-in into a run, after the setup.
	static void Run(Action setup = null)
	{
		Play.Start();
		Play.Click("CloseMe");
		// The setup runs after the sign-in page is closed and before StartRun, so the run reads
		// what it sets; with no setup the null-conditional call does nothing.
		setup?.Invoke();
		Play.StartRun();
	}

	static float Private(object o, string field)
	{
		// GetField returns null for a wrong name, which makes GetValue throw, and the unboxing
		// cast throws unless the field holds a float.
		return (float)o.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
	}

	static void Items(int n)
	{
		// Sets the first four stock slots to n; ItemsSpendStockForTheirTime shows that a run
		// started with one of each spends the fourth slot at once, leaving {1,1,1,0} and speed 17.
		for (int i = 0; i < 4; i++) Info.ItemCtList[i] = n;
	}

	[Fact]
	public void AttractDemoTurnsLeftRightAndCatches()
	{
		Play.Start();
		float dis = RunPlane.Me.currentDis;
		// The idle start screen plays a demo by itself: within 3 s the cat moves to lane -1, whose
		// x is -1 × trackWidth, then returns to lane 0 and catches a dog.
		Assert.True(Play.Until(() => Cat.runwayIndex == -1, 3));
		Play.Do("wait 0.3");
		Assert.Equal(-RunPlane.Me.trackWidth, Cat.transform.position.x, 3);
		Assert.True(Play.Until(() => Cat.runwayIndex == 0, 3));
		Assert.True(Play.Until(() => Cat.animal, 10));
		Assert.Equal("Dog(Clone)", Cat.animal.name);
		Assert.Equal(5, Info.CatchNum);
		Assert.True(RunPlane.Me.currentDis > dis + 10);
		// Pages lists the open pages newest first, as the later "Rank, Result, CatchNum" shows, so
		// the demo opens no page of its own.
		Assert.Equal("SignIn, Start, CatchNum", Play.Pages());
	}

	// Waits for the guide's next paused tip, then acts.
	static void Guide(string act)
	{
		// The guide pauses the game (timeScale 0) at each tip; a swipe gets 0.5 s to finish its
		// lane change, and anything else is the name of a button to click.
		Assert.True(Play.Until(() => Time.timeScale == 0 && PageNewbieGuide.Me.tipObj.activeSelf, 20));
		if (act.StartsWith("swipe")) Play.Do(act, "wait 0.5");
		else Play.Click(act);
	}

	[Fact]
	public void FirstPlayOpensNewbieGuide()
	{
		Play.Start();
		Play.Click("CloseMe", "StartGame");
		// A first play opens the guide in place of the in-game page; finishing it stores
		// FirstPlayEnd and restores timeScale to 1.
		Assert.Equal("NewbieGuide, CatchNum", Play.Pages());
		Guide("Next");
		Guide("swipe left");
		Assert.Equal(-1, Cat.runwayIndex);
		Guide("swipe right");
		Assert.Equal(0, Cat.runwayIndex);
		Guide("swipe up");
		Assert.True(Play.Until(() => Cat.animal, 3));
		Guide("Next");
		Guide("Next");
		Assert.True(Play.Until(() => Play.Pages() == "Start, CatchNum", 3));
		Assert.True(PlayerPrefs.HasKey("FirstPlayEnd"));
		Assert.Equal(5, Info.CatchNum);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void RunRollsLevelsByDistance()
	{
		Run();
		// A hit that the dodging misses costs a life, not the run.
		Info.collisionNum = 1000;
		Assert.Equal("InGame, CatchNum", Play.Pages());
		float dis = RunPlane.Me.currentDis;
		Play.Do("wait 2");
		// At the base speed of 9 units a second, 2 s covers 18 units; 0.1 either way allows for
		// frame timing.
		Assert.InRange(RunPlane.Me.currentDis, dis + 17.9f, dis + 18.1f);
		// The score is drawn as digit sprites whose names are the digits, read here in child
		// order; the number shown may trail the integer distance by one.
		string shown = string.Concat(GameMgr.Me.score.GetComponentsInChildren<SpriteRenderer>().Select(r => r.name));
		Assert.InRange(int.Parse(shown), (int)RunPlane.Me.currentDis - 1, (int)RunPlane.Me.currentDis);
		// Each course's obstacles change lanes with its own chance: easy, normal, hard.
		var seen = new Dictionary<Obstacle, (float dis, float p)>();
		// Records, for each obstacle first seen ahead, the distance at which it appeared and its
		// lane-change chance p, skipping special stages, until 1700 units or a 300 s limit.
		Assert.True(Drive.Until(() =>
		{
			if (!Special)
				foreach (Obstacle o in Drive.Ahead(o => !seen.ContainsKey(o))) seen[o] = (RunPlane.Me.currentDis, o.p);
			return RunPlane.Me.currentDis > 1700;
		}, 300));
		// The bounds leave 20-unit gaps at 600 and 1500, so an obstacle first seen around a course
		// change is not counted; one first seen at 1000 must have p 0.4.
		foreach (var (from, to, p) in new[] { (0f, 590f, 0.3f), (610f, 1490f, 0.4f), (1510f, 2000f, 0.5f) })
		{
			var course = seen.Values.Where(s => s.dis > from && s.dis < to).ToList();
			Assert.NotEmpty(course);
			Assert.All(course, s => Assert.Equal(p, s.p));
		}
	}

	static ObstacleRunning[] Groups()
	{
		// Top-level groups under the _Obstacle object; sub-groups (isSub) are left out, so Except
		// compares whole groups.
		return GameObject.Find("_Obstacle").GetComponentsInChildren<ObstacleRunning>().Where(r => !r.isSub).ToArray();
	}

	// An animal's angle round the ground's axis, in degrees ahead of the cat.
	static float Angle(Obstacle o)
	{
		Vector3 d = o.transform.position - RunPlane.Me.transform.position;
		// Atan2(z, y) gives the angle in the y-z plane around the ground's centre; it shrinks as
		// the ground turns an animal toward the cat, so the start angle minus the current one is
		// positive.
		return MathF.Atan2(d.z, d.y) * Mathf.Rad2Deg;
	}

	[Fact]
	public void Run_AnimalsMadeDuringABoostCloseAtTheGroundSpeedAfterIt()
	{
		Run();
		Info.collisionNum = 1000;
		var before = Groups();
		// The item's speed-up, long enough to make a group; another one ends it 0.2 s later.
		Info.currProperty.sprintTime = 1500;
		Info.SpeedUp();
		// 17 is the boosted speed; waiting also for a group that was not present before ensures
		// some obstacles were made while boosting.
		Assert.True(Drive.Until(() => RunPlane.Me.currentSpeed == 17 && Groups().Except(before).Any(), 15));
		var made = Groups().Except(before).ToList();
		Info.currProperty.sprintTime = 20;
		Info.SpeedUp();
		Assert.True(Drive.Until(() => RunPlane.Me.currentSpeed == 9, 1));
		// parentRunning twice climbs from the animal to its top-level group; z > 20 picks one
		// still far enough ahead to be timed for 0.5 s.
		Obstacle a = Drive.Ahead(o => o.type == ObstacleType.Animal && made.Contains(o.parentRunning.parentRunning) && o.transform.position.z > 20).First();
		float from = Angle(a), t = Time.time;
		Drive.Until(() => false, 0.5f);
		// The expected closing rate is the ground speed of 9, less the animal's table speed in
		// hundredths, times wFactor; an animal with speed 300 gives (9 − 3) × wFactor.
		float w = (9 - DBMgr.Me.obstacleInfoDic[a._name].speed * 0.01f) * RunPlane.Me.wFactor;
		// Allows 2% either way for frame timing.
		Assert.InRange((from - Angle(a)) / (Time.time - t), w * 0.98f, w * 1.02f);
	}

	[Fact]
	public void SwipesMoveOneLaneWithinFive()
	{
		Run();
		// Five lanes, -2 to 2: a swipe past an edge leaves the cat where it is.
		foreach (var (swipe, lane) in new[] { ("left", -1), ("left", -2), ("left", -2), ("right", -1), ("right", 0), ("right", 1), ("right", 2), ("right", 2) })
		{
			Play.Do("swipe " + swipe, "wait 0.2");
			Assert.Equal(lane, Cat.runwayIndex);
			Assert.Equal(lane * RunPlane.Me.trackWidth, Cat.transform.position.x, 3);
		}
		// Click mode, as the Setup page saves it: a tap on the left half moves one lane left.
		Cat.SaveClickMode(true);
		// The swipes left the cat in lane 2, so the tap brings it to lane 1.
		Play.Do("tap 100 200", "wait 0.3");
		Assert.Equal(1, Cat.runwayIndex);
	}

	[Fact]
	public void CatchRidesAnAnimalOrAsksForCatches()
	{
		Run();
		Info.CatchNum = 0;
		// Drive.Into steers until an animal is in catch range with neither it nor the cat turning.
		Assert.True(Drive.Into(() => Cat.canJumpObstacle && !Cat.canJumpObstacle.isTurn && !Cat.isTurn));
		Play.Do("swipe up");
		// With no catches left, the swipe opens AddCatch over the run and pauses it.
		Assert.Equal("AddCatch, InGame, CatchNum", Play.Pages());
		Assert.Equal(0, Time.timeScale);
		Play.Click("CloseWindow");
		Info.CatchNum = 2;
		Obstacle ob = Cat.canJumpObstacle;
		// Click mode, as the Setup page saves it: a tap on the animal catches it.
		Cat.SaveClickMode(true);
		Vector3 at = Camera.main.WorldToScreenPoint(ob.transform.position);
		// The animal's world position is turned into screen pixels so the tap lands on it; 2.5 s
		// lets the catch finish.
		Play.Do("tap " + (int)at.x + " " + (int)at.y, "wait 2.5");
		Assert.Equal(ob.gameObject, Cat.animal);
		Assert.Equal(1, Info.CatchNum);
		// Lives become the caught animal's collisionNum from the table, whose key is the object
		// name without the "(Clone)" suffix.
		Assert.Equal(DBMgr.Me.obstacleInfoDic[ob.name.Replace("(Clone)", "")].collisionNum, Info.collisionNum);
		Assert.Equal(1, MissionMgr.Me.catchCt.Sum());
		Assert.False(PageCatchNum.Me.canCatch);
	}

	[Fact]
	public void PickupsAndHits()
	{
		// Owned animals are stored as "ids|selected": 0 to 3 are owned and 3 is selected, which
		// starts the run with 2 lives.
		Run(() => Info.OwnedAnimals = "0,1,2,3|3");
		Assert.Equal(2, Info.collisionNum);
		Assert.True(Drive.Until(() => Info.currFishCoin > 0, 60, "Fish_Jump"));
		Assert.Equal("x" + Info.currFishCoin, PageInGame.Me.fishNum.text);
		Assert.True(Drive.Until(() => Info.score > 0, 60, "Star"));
		// A star adds its table level to a score that starts from 0.
		Assert.Equal(DBMgr.Me.obstacleInfoDic["Star"].level, Info.score);
		Assert.Equal(Info.score.ToString(), PageInGame.Me.scoreNum.text);
		// Speed-ups lie in some easy and normal levels only: a run past them starts again.
		float speed = 9;
		// speed holds the previous reading, so the condition fires on the first rise in speed
		// outside a special stage; each failed 160 s drive restarts the run, at most three times.
		for (int i = 0; !Drive.Until(() => speed < (speed = RunPlane.Me.currentSpeed) && !Special, 160, "SpeedUp"); i++)
		{
			Assert.True(i < 3);
			Play.Click("Restart");
		}
		Assert.Equal(17, RunPlane.Me.currentSpeed);
		// From the pickup on: the ground's own clock of what is left of the boost.
		float t = Time.time - (2 - Private(RunPlane.Me, "boostTime"));
		Assert.True(Drive.Until(() => RunPlane.Me.currentSpeed == 9 || Special, 3));
		// A special stage starting meanwhile ends the wait early, so the timing is not checked in
		// that case.
		if (!Special) Assert.InRange(Time.time - t, 1.9f, 2.2f);
		// Each hit takes one life; once none are left, the ridden animal is dropped and the next
		// hit ends the run.
		for (int lives = Info.collisionNum; lives > 0; lives--)
		{
			Drive.Hit();
			Assert.Equal(lives - 1, Info.collisionNum);
		}
		Assert.True(Play.Until(() => !Cat.animal, 1));
		Drive.Hit();
		Assert.True(Info.IsOver);
		Assert.Equal("InGame, CatchNum", Play.Pages());
		// The revive page replaces the in-game page about a second after the end.
		Play.Do("wait 1.1");
		Assert.Equal("Revive, CatchNum", Play.Pages());
	}

	[Fact]
	public void ItemsSpendStockForTheirTime()
	{
		Run(() => Items(1));
		PropertyInfo p = Info.currProperty;
		Assert.Equal(new[] { 1, 1, 1, 0 }, Info.ItemCtList);
		Assert.Equal(17, RunPlane.Me.currentSpeed);
		// With a stock of one each, the fourth slot (the speed-up) is spent as the run starts, and
		// the other three are then used by their buttons in turn.
		Lasts(p.sprintTime, () => RunPlane.Me.currentSpeed == 17);
		Assert.Equal(9, RunPlane.Me.currentSpeed);
		Play.Click("Magnet");
		Lasts(p.attractTime, () => Info.FlagMagnite);
		Play.Click("Invincible");
		// Invincibility shows as a tint on the cat's first skinned renderer; it is over when the
		// colour is white again.
		Lasts(p.invincibilityTime, () => Cat.skinnedRenderers[0].material.color != Color.white);
		Play.Click("Fly");
		Assert.True(Cat.Rocket.activeSelf);
		Lasts(p.flyTime, () => Info.flagFly);
		Assert.False(Cat.Rocket.activeSelf);
		Assert.Equal(new[] { 0, 0, 0, 0 }, Info.ItemCtList);
		// The use counts record only the three button uses, not the speed-up spent at the start.
		Assert.Equal(new[] { 1, 1, 1, 0 }, MissionMgr.Me.itemUseCt);
		Assert.False(Info.IsOver);
	}

	// The effect holds for the time (hundredths of a second) and then ends.
	static void Lasts(int time, Func<bool> on)
	{
		// Checks 0.2 s before and after the end: for a time of 500, the effect must be on at 4.8 s
		// and off at 5.2 s.
		Drive.Until(() => false, time * 0.01f - 0.2f);
		Assert.True(on());
		Drive.Until(() => false, 0.4f);
		Assert.False(on());
	}

	[Fact]
	public void SpecialStagesPast500Then1250()
	{
		Run();
		// A hit that the dodging misses costs a life, not the run.
		Info.collisionNum = 1000;
		foreach (float at in new[] { 500f, 1250f })
		{
			Assert.True(Drive.Until(() => Special, 200));
			// Each special stage starts within 10 units past 500 and past 1250.
			Assert.InRange(RunPlane.Me.currentDis, at, at + 10);
			bool craze = ObstacleMgr.Me.isCraze;
			// A craze stage hides the first ground.
			if (craze) Assert.False(RunPlane.Me.grounds[0].activeSelf);
			// From the stage's start: GameMgr's own clock of it.
			float t = Time.time - Private(GameMgr.Me, "crazeTime");
			Assert.True(Drive.Until(() => !Special, 20));
			Assert.InRange(Time.time - t, craze ? 9.9f : 14.9f, craze ? 11 : 16);
		}
		Assert.False(Info.IsOver);
	}

	[Fact]
	public void GameOverRevivesForTenFish()
	{
		Run(() => Info.fishCoin = 10);
		// Ten fish are exactly the revive price, which is shown on the page and spent in full.
		Drive.Die();
		Assert.Equal("Revive, CatchNum", Play.Pages());
		Assert.Equal("10", PageRevive.Me.fishNum.text);
		Play.Click("ReviveByFish");
		Assert.Equal(0, Info.fishCoin);
		Assert.Equal("InGame, CatchNum", Play.Pages());
		float dis = RunPlane.Me.currentDis;
		Assert.False(Drive.Until(() => Info.IsOver, 2));
		// 2 s at speed 9 covers 18 units, so more than 17 shows the run went on after the revive.
		Assert.True(RunPlane.Me.currentDis > dis + 17);
		Drive.Die();
		// With the fish spent, the second death moves on to Missions if any were met, otherwise to
		// Result.
		Assert.Matches("^(Result|Missions), CatchNum$", Play.Pages());
	}

	// Game over, the revive closed: the missions met, if any, then the result.
	static PageResult Result()
	{
		Drive.Die();
		Flow.ToResult();
		// The result page is found under the UI mount rather than through Pages.
		return UiMgr.Me.mountTm.GetComponentInChildren<PageResult>();
	}

	[Fact]
	public void ResultCountsUpAndKeepsTheBest()
	{
		Run();
		Drive.Until(() => false, 5);
		PageResult r = Result();
		int score = (int)Info.score;
		Play.Do("wait 0.5");
		// Half a second in, the score is still counting up; by 2.1 s it shows the full score.
		Assert.InRange(int.Parse(r.score.text), 1, score - 1);
		Play.Do("wait 1.6");
		Assert.Equal(score.ToString(), r.score.text);
		Assert.Equal("x" + Info.currFishCoin, r.fishNum.text);
		Assert.Equal("0", r.bestScore.text);
		// A best of 0 is shown, and the new-best icon sits at (-307, 247), its place when the
		// score beats the old best.
		Assert.Equal(new Vector2(-307, 247), r.newIcon.anchoredPosition);
		Assert.Equal(score, PlayerPrefs.GetInt("bestScore"));
		Assert.Equal(Info.currFishCoin, PlayerPrefs.GetInt("fishCoin"));
		Play.Click("OpenGameCenter");
		Assert.Equal("Rank, Result, CatchNum", Play.Pages());
		Play.Click("CloseMe", "Restart");
		Assert.Equal("InGame, CatchNum", Play.Pages());
		r = Result();
		Play.Do("wait 2.1");
		Assert.Equal(score.ToString(), r.bestScore.text);
		// The icon is at that place only if the second score beats the first.
		Assert.Equal((int)Info.score > score, r.newIcon.anchoredPosition == new Vector2(-307, 247));
		Assert.Equal(Math.Max(score, (int)Info.score), PlayerPrefs.GetInt("bestScore"));
		Play.Click("ReturnMain");
		Assert.EndsWith("Start, CatchNum", Play.Pages());
	}

	// Each mission's reward in the packaged table, by ID.
	static readonly (GameItem item, int n)[] Rewards = { (GameItem.Fish, 50), (GameItem.Fish, 100), (GameItem.Invincible, 1), (GameItem.Fish, 50),
		(GameItem.Magnet, 1), (GameItem.Fish, 80), (GameItem.Sprint, 1), (GameItem.Fish, 60), (GameItem.Fish, 60), (GameItem.Fly, 1) };

	[Fact]
	public void MetMissionsClaimedOnce()
	{
		Run(() => Items(1));
		// Lets the start speed-up run, then uses the three other items 1.2 s apart.
		Drive.Until(() => false, 2.5f);
		foreach (string item in new[] { "Invincible", "Magnet", "Fly" })
		{
			Play.Click(item);
			Drive.Until(() => false, 1.2f);
		}
		Drive.Until(() => !Info.flagFly, 10);
		Drive.Die();
		// Closes the revive page; met missions open Missions before Result.
		Play.Click("CloseWindow");
		Assert.Equal("Missions, CatchNum", Play.Pages());
		PageMissions m = PageMissions.Me;
		Assert.Equal("0 / 6", m.missionNums.text);
		// Clone copies the array of references, so a slot whose reference changed is one that was
		// claimed and replaced.
		MissionInfo[] before = (MissionInfo[])MissionMgr.Me.nowMission.Clone();
		int fish = Info.fishCoin, claimed = 0;
		int[] items = (int[])Info.ItemCtList.Clone();
		while (Play.Do("click GetReward") == "") claimed++;
		Assert.InRange(claimed, 1, 3);
		for (int i = 0; i < 3; i++)
		{
			if (MissionMgr.Me.nowMission[i] == before[i]) continue;
			// The reward follows the claimed mission's ID; items are stored at slot GameItem − 1.
			var (item, n) = Rewards[before[i].ID];
			if (item == GameItem.Fish) fish += n;
			else items[(int)item - 1] += n;
		}
		// The third slot is always among those claimed in this run.
		Assert.NotEqual(before[2], MissionMgr.Me.nowMission[2]);
		Assert.Equal(fish, Info.fishCoin);
		Assert.Equal(items, Info.ItemCtList);
		Play.Do("wait 1");
		Assert.Equal(claimed + " / 6", m.missionNums.text);
		// Progress after the claims: one of six gives a fill of about 0.167.
		Assert.Equal(claimed / 6f, m.progressBar.fillAmount, 3);
		Play.Click("CloseWnd");
		Assert.Equal("Result, CatchNum", Play.Pages());
	}
}
