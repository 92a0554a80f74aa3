/*
 * Keeps the day's missions, two for each of the Score, Action and Item types, in PlayerPrefs under
 * the MissionTypeList keys, MissionDate and MissionState. The constructor restores the lists when
 * the stored date is today and otherwise draws new ones from DBMgr. The head of each list is that
 * type's current mission in nowMission. During a run the counters fill, CheckMission marks which
 * current missions are met, and GainReward pays one out, pops it and saves through
 * SaveMissionProgress, which also recomputes CompletedCt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TalroDor;

public class MissionMgr
{
	/// <summary>
	/// Two missions per type across three types, matching the GetRange(0,2) draws.
	/// </summary>
	public const int maxMissionCt = 6;
	public const int AnimalDog				= 0;
	public const int AnimalAlpaca			= 1;
	public const int AnimalMonkey			= 2;
	public const int AnimalMonkeyGranade	= 3;
	public const int AnimalPig				= 4;
	public const int AnimalPanda			= 5;
	public const int AnimalBull				= 6;
	public const int AnimalTiger			= 7;
	public const int AnimalHippo			= 8;
	public const int AnimalRabbit			= 9;
	public const int AnimalMouse			= 10;
	public const int ItemInvincible			= 0;
	public const int ItemAtract				= 1;
	public const int ItemFly				= 2;
	public const int ItemSprint				= 3;

	private static MissionMgr me;
	public static MissionMgr Me
	{ get { return me; } }
	
	/// <summary>
	/// One list of mission database indices per type, indexed by MissionType. The head is the
	/// current mission and is removed when its reward is taken.
	/// </summary>
	private List<List<int>> MissionLists = new List<List<int>>();
	private string[] MissionTypeList = new string[] { "ScoreMissionList", "ActionMissionList", "ItemMissionList" };
	
	private bool flagCompleteAll;
	private int completedCt;

	public MissionInfo[] nowMission = new MissionInfo[3];
	/// <summary>
	/// Slots 0–2 record whether each type's current mission is met, and slot 3 whether the
	/// all-complete reward was taken. Saved as MissionState, e.g. "1,0,0,0".
	/// </summary>
	private bool[] missionFlags = new bool[4];
	
	// Value Update
	public int score;
	/// <summary>
	/// Per-run counters indexed by the Animal and Item constants. CheckMission compares them to
	/// conditions and ResetCounter zeroes them.
	/// </summary>
	public int[] catchCt = new int[ConfigMgr.animalCt];
	public int[] itemUseCt = new int[ConfigMgr.itemCt];
	public int[] strikeCt = new int[ConfigMgr.animalCt];

	public MissionMgr()
	{
		me = this;
		int i = 0;
		flagCompleteAll = false;
		
		UnityEngine.Random.seed = DateTime.Now.GetHashCode();
		DateTime d = DateTime.Now;
		// Month and day only, e.g. March 7 becomes "0307".
		string today = string.Format("{0:00}{1:00}", d.Month, d.Day);
		
		if (!PlayerPrefs.HasKey("MissionDate"))
			PlayerPrefs.SetString("MissionDate", string.Empty);
		
		// Get rnd missions
		if (PlayerPrefs.GetString("MissionDate") == today)
		{			
			// Same day: rebuild each type's list from its comma string, e.g. "12,7" gives [12, 7].
			// An empty string leaves the list empty.
			for (int j = 0; j < (int)MissionType.Max; j++)
			{
				string temp = PlayerPrefs.GetString(MissionTypeList[j]);
				MissionLists.Add(new List<int>());
				
				if (temp != string.Empty)
				{
					string[] strArr = temp.Split(',');
					
					for (int k = 0; k < strArr.Length; k++)
					{
						int DBIndex = int.Parse(strArr[k]);
						MissionLists[j].Add(DBIndex);
					}
				}
			}
			string strt = PlayerPrefs.GetString("MissionState");
			if (strt != string.Empty)
			{
				string[] strArr = strt.Split(',');
				
				for (int k = 0; k < 4; k++)
				{
					if (int.Parse (strArr[k]) == 0)
					{
						missionFlags[k] = false;
					}
					else
					{
						missionFlags[k] = true;
					}
				}
			}
			else
			{
				missionFlags[0] = false;
				missionFlags[1] = false;
				missionFlags[2] = false;
				missionFlags[3] = false;
			}
			
			// Every mission is taken and the all-complete reward is not yet claimed, so that
			// reward is offered.
			if (MissionLists[0].Count == 0 && MissionLists[1].Count == 0 && MissionLists[2].Count == 0
			    && !missionFlags[0] && !missionFlags[1] && !missionFlags[2]
			    && !missionFlags[3])
			{
				flagCompleteAll = true;
			}
		}
		// Initialize Mission
		else
		{
			// Store Date
			PlayerPrefs.SetString("MissionDate", today);
			PlayerPrefs.SetString(MissionTypeList[(int)MissionType.Score], string.Empty);
			PlayerPrefs.SetString(MissionTypeList[(int)MissionType.Action], string.Empty);
			PlayerPrefs.SetString(MissionTypeList[(int)MissionType.Item], string.Empty);
			PlayerPrefs.SetString("MissionState", "0,0,0,0");
			
			// Make Rnd Mission Lists
			string missionStr = string.Empty;
			// GetRange(0,2) takes the first two of DBMgr's random list for the type and throws if
			// the list holds fewer than two.
			MissionLists.Add(DBMgr.Me.GetRndTypeMission((int)MissionType.Score).GetRange(0,2));
			MissionLists.Add(DBMgr.Me.GetRndTypeMission((int)MissionType.Action).GetRange(0,2));
			MissionLists.Add(DBMgr.Me.GetRndTypeMission((int)MissionType.Item).GetRange(0,2));
			
			// Save Mission Lists
			i = 0;
			foreach (List<int> lstTmp in MissionLists)
			{
				missionStr = string.Empty;
				foreach (int DBIndex in lstTmp)
				{
					missionStr += (DBIndex.ToString () + ",");
				}
				// Drops the trailing comma. Each new list holds two entries, so the string is
				// never empty here.
				missionStr = missionStr.Substring(0, missionStr.Length-1);
				PlayerPrefs.SetString(MissionTypeList[i], missionStr);
				i++;
			}
		}
		
		if (MissionLists[(int)MissionType.Score].Count > 0)
			nowMission[(int)MissionType.Score] = DBMgr.Me.missionInfo[MissionLists[(int)MissionType.Score][0]];
		if (MissionLists[(int)MissionType.Action].Count >0)
			nowMission[(int)MissionType.Action] = DBMgr.Me.missionInfo[MissionLists[(int)MissionType.Action][0]];
		if (MissionLists[(int)MissionType.Item].Count > 0)
			nowMission[(int)MissionType.Item] = DBMgr.Me.missionInfo[MissionLists[(int)MissionType.Item][0]];
		
		// In-memory flags start cleared for this session. CheckMission and GetDayAllReward set
		// them again.
		missionFlags[0] = false;
		missionFlags[1] = false;
		missionFlags[2] = false;
		missionFlags[3] = false;
		
		// Missions done = 6 minus those left, e.g. one left in each list gives 3.
		completedCt = 0;
		completedCt += MissionLists[(int)MissionType.Score].Count;
		completedCt += MissionLists[(int)MissionType.Action].Count;
		completedCt += MissionLists[(int)MissionType.Item].Count;
		completedCt = maxMissionCt - completedCt;
	}
	
	public bool MissionFlag(int idx)
	{
		return missionFlags[idx];
	}
	
	public int CompletedCt
	{
		get {return completedCt;}
	}
	
	public bool FlagCompleteAll
	{
		get {return flagCompleteAll;}
	}

	/// <summary>
	/// Marks the all-complete reward as claimed and saves it, so a later load with empty lists does
	/// not offer the reward again.
	/// </summary>
	public void GetDayAllReward()
	{
		missionFlags[3] = true;
		flagCompleteAll = false;
		
		SaveMissionProgress();
	}
	
	/// <summary>
	/// Deletes every mission key, so the next MissionMgr built makes a fresh draw.
	/// </summary>
	public void ResetMission()
	{
		PlayerPrefs.DeleteKey("MissionDate");
		PlayerPrefs.DeleteKey("ScoreMissionList");
		PlayerPrefs.DeleteKey("ActionMissionList");
		PlayerPrefs.DeleteKey("ItemMissionList");
		PlayerPrefs.DeleteKey("MissionState");
	}
	
	/// <summary>
	/// catchCt and strikeCt share the animalCt length, so one loop clears both.
	/// </summary>
	public void ResetCounter()
	{
		score = 0;
		for (int i = 0; i < catchCt.Length; i++)
		{
			this.catchCt[i] = 0;
			this.strikeCt[i] = 0;
		}
		for (int i = 0; i < ConfigMgr.itemCt; i++)
		{
			this.itemUseCt[i] = 0;
		}
	}
	
	/// <summary>
	/// Pays the first pair of the current Reward as a GameItem and amount, then pops the list and
	/// moves to the next mission or null. nowMission[idx] must not be null. Once all three lists
	/// are empty, the all-complete flag is raised before saving.
	/// </summary>
	public void GainReward(int idx)
	{
		List <int2> lst = MissionInfo.dicHost.GetData(nowMission[idx].Reward);

		CatInfoMgr.Me.GetItem( (GameItem)lst[0].X, lst[0].Y);
		MissionLists[idx].RemoveAt(0);
		if (MissionLists[idx].Count > 0)
			nowMission[idx] = DBMgr.Me.missionInfo[MissionLists[idx][0]];
		else
			nowMission[idx] = null;
		missionFlags[idx] = false;
		if (MissionLists[(int)MissionType.Score].Count == 0 && MissionLists[(int)MissionType.Action].Count == 0
		    && MissionLists[(int)MissionType.Item].Count == 0)
		    flagCompleteAll = true;
		
		SaveMissionProgress();
	}
	
	/// <summary>
	/// Marks all three types as met and the all-complete reward as unclaimed. It changes memory
	/// only and saves nothing.
	/// </summary>
	public void CompleteAll()
	{
		missionFlags[0] = true;
		missionFlags[1] = true;
		missionFlags[2] = true;
		missionFlags[3] = false;
	}
	
	private void SaveMissionProgress()
	{
		string missionStr = string.Empty;
		
		int i = 0;
		foreach (List<int> lstTmp in MissionLists)
		{
			missionStr = string.Empty;
			// An empty list is stored as an empty string. The guard keeps Substring from getting a
			// negative length.
			if (lstTmp.Count > 0)
			{
				foreach (int DBIndex in lstTmp)
				{
					missionStr += (DBIndex.ToString () + ",");
				}
				missionStr = missionStr.Substring(0, missionStr.Length-1);
			}
			PlayerPrefs.SetString(MissionTypeList[i], missionStr);
			i++;
		}
		missionStr = string.Empty;
		for (int j = 0; j < 4; j++)
		{
			if (missionFlags[j] == true)
			{
				missionStr += "1,";
			}
			else
			{
				missionStr += "0,";
			}
		}
		missionStr = missionStr.Substring(0, missionStr.Length-1);
		PlayerPrefs.SetString("MissionState", missionStr);
		
		completedCt = 0;
		completedCt += MissionLists[(int)MissionType.Score].Count;
		completedCt += MissionLists[(int)MissionType.Action].Count;
		completedCt += MissionLists[(int)MissionType.Item].Count;
		completedCt = maxMissionCt - completedCt;
	}

	/// <summary>
	/// Re-evaluates each non-null current mission: every condition pair must hold, a failing pair
	/// ends the scan by pushing j past the end, and keywords outside the switch are passed over.
	/// Sets missionFlags for those types and returns how many missions are met.
	/// </summary>
	public int CheckMission()
	{
		int mFlagCt = 0;
		
		for (int i = 0; i < (int)MissionType.Max; i++)
		{
			if (this.nowMission[i] != null)
			{
				List <int2> condLst = MissionInfo.dicHost.GetData(nowMission[i].Condition);
				bool mFlag = true;
				
				for (int j = 0; j < condLst.Count; j++)
				{
					switch ((MissionKeyword)condLst[j].X)
					{
					case MissionKeyword.StageScore:
						// Stage score is read from CatInfoMgr.Me.score, not from this class's
						// score field.
						if (CatInfoMgr.Me.score < condLst[j].Y)
						{
							mFlag = false;
							j = condLst.Count;
						}
						break;
					case MissionKeyword.CatchDog:
					case MissionKeyword.CatchAlpaca:
					case MissionKeyword.CatchMonkey:
					case MissionKeyword.CatchMonkeyGranade:
					case MissionKeyword.CatchPig:
					case MissionKeyword.CatchPanda:
					case MissionKeyword.CatchBull:
					case MissionKeyword.CatchTiger:
					case MissionKeyword.CatchHippo:
					case MissionKeyword.CatchRabbit:
					case MissionKeyword.CatchMouse:
						// The keyword's offset from CatchDog indexes catchCt, so the catch
						// keywords must run in the order of the Animal constants.
						if (this.catchCt[condLst[j].X - (int)MissionKeyword.CatchDog] < condLst[j].Y)
						{
							mFlag = false;
							j = condLst.Count;
						}
						break;
					case MissionKeyword.UseInvincibility:
					case MissionKeyword.UseAttract:
					case MissionKeyword.UseFly:
					case MissionKeyword.UseSprint:
						// Same offset scheme, using UseInvincibility as the base into itemUseCt.
						if (this.itemUseCt[condLst[j].X - (int)MissionKeyword.UseInvincibility] < condLst[j].Y)
						{
							mFlag = false;
							j = condLst.Count;
						}
						break;
					case MissionKeyword.StrikeDog:
					case MissionKeyword.StrikeAlpaca:
					case MissionKeyword.StrikeMonkey:
					case MissionKeyword.StrikeMonkeyGranade:
					case MissionKeyword.StrikePig:
					case MissionKeyword.StrikePanda:
					case MissionKeyword.StrikeBull:
					case MissionKeyword.StrikeTiger:
					case MissionKeyword.StrikeHippo:
					case MissionKeyword.StrikeRabbit:
					case MissionKeyword.StrikeMouse:
						if (this.strikeCt[condLst[j].X - (int)MissionKeyword.StrikeDog] < condLst[j].Y)
						{
							j = condLst.Count;
							mFlag = false;
						}
						break;
					};
				}
				
				this.missionFlags[i] = mFlag;
				
				if (mFlag)
				{
					mFlagCt++;
				}
			}
		}
		
		return mFlagCt;
	}
}
