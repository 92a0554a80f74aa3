using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A player's hands for a run, through the player's swipes: what lies ahead, dodging animals,
/// going for a pickup or into an animal.
/// </summary>
static class Drive
{
	static CatControl Cat { get { return CatControl.Instance; } }

	/// <summary>The track's obstacles ahead of the cat that match, nearest first.</summary>
	public static Obstacle[] Ahead(Func<Obstacle, bool> f)
	{
		GameObject root = GameObject.Find("_Obstacle");
		if (!root) return new Obstacle[0];
		return root.GetComponentsInChildren<Obstacle>().Where(o => o.transform.position.z > -2 && f(o)).OrderBy(o => o.transform.position.z).ToArray();
	}

	// A bull stands half a lane right, over its lane and the next.
	static bool Covers(Obstacle o, int lane) { return o.runwayIndex == lane || o._name == "Niu" && o.runwayIndex + 1 == lane; }

	static string seeking;

	// An animal, or a speed-up that would change the run's speed unasked.
	static bool Threat(int lane, float far)
	{
		return Ahead(o => (o.type == ObstacleType.Animal && !o.isBack || o._name == "SpeedUp" && o.FlagLive && seeking != "SpeedUp")
			&& Covers(o, lane) && o.transform.position.z < far).Length > 0;
	}

	/// <summary>One swipe toward the lane, unless the cat is busy.</summary>
	public static void Toward(int lane)
	{
		if (!Cat.isTurn && !Cat.isJump && lane != Cat.runwayIndex)
			Play.Do(lane < Cat.runwayIndex ? "swipe left" : "swipe right");
	}

	/// <summary>Out of harm's way to the nearest clear lane; else toward the pickup.</summary>
	public static void Dodge(string seek = null)
	{
		int lane = Cat.runwayIndex;
		seeking = seek;
		if (Threat(lane, 16))
			Toward(new[] { 12f, 5f }.SelectMany(pass => new[] { -1, 1, -2, 2, -3, 3, -4, 4 }.Select(d => lane + d).Where(l => l >= -2 && l <= 2 && !Threat(l, 24)
				&& Enumerable.Range(Math.Min(l, lane) + 1, Math.Abs(l - lane) - 1).All(k => !Threat(k, pass)))).DefaultIfEmpty(lane).First());
		else if (seek != null && Ahead(o => o._name == seek && o.FlagLive && o.transform.position.z > 2).FirstOrDefault() is Obstacle p && !Threat(p.runwayIndex, 24))
			Toward(p.runwayIndex);
	}

	/// <summary>Runs frames, dodging (and seeking), until the condition holds; false after that long.</summary>
	public static bool Until(Func<bool> cond, float seconds, string seek = null)
	{
		for (float end = Time.unscaledTime + seconds - 0.01f; !cond(); Play.Do("wait 0.03"))
		{
			if (Time.unscaledTime > end) return false;
			Dodge(seek);
		}
		return true;
	}

	/// <summary>Toward the nearest animal ahead until the condition holds.</summary>
	public static bool Into(Func<bool> cond, float seconds = 60)
	{
		return Play.Until(() =>
		{
			Obstacle a = Ahead(o => o.type == ObstacleType.Animal && !o.isBack && o.transform.position.z > 1.5f && o.transform.position.z < 16).FirstOrDefault();
			if (a) Toward(a.runwayIndex);
			return cond();
		}, seconds);
	}

	/// <summary>Into animals until one costs a life (or ends the run).</summary>
	public static void Hit()
	{
		int lives = CatInfoMgr.Me.collisionNum;
		Into(() => CatInfoMgr.Me.collisionNum != lives || CatInfoMgr.Me.IsOver);
	}

	/// <summary>Hits animals until the run ends, then waits for the tumble.</summary>
	public static void Die()
	{
		for (int i = 0; i < 9 && !CatInfoMgr.Me.IsOver; i++) Hit();
		Play.Do("wait 1.5");
	}
}
