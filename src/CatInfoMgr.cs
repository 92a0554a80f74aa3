/*
 * Holds one shared instance of the player's run state and saved progress: score, fish coins, item
 * counts, remaining hits and the timed power-up flags for magnet, invincibility and flight.
 * Obstacles report hits through CollisionObstacle, which uses eventDic to pick a handler by
 * obstacle type; the handler updates score, hits or coins, refreshes the in-game page and knocks
 * the obstacle away. The power-ups are coroutines that a MonoBehaviour must start, and each one
 * sets a flag that other code reads while it runs. LoadData must run before SaveData or GetItem,
 * because it creates itemCtList and fills currProperty, whose factors SaveData uses to turn a
 * finished run into score and coins. ResetData and Rebirth switch the shared isOver flag between
 * runs, and every collision handler checks that flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// 兔子信息管理类
/// </summary>
public class CatInfoMgr
{
	#region Info or Data
	private static CatInfoMgr me;  //兔子信息管理的实例
	/// <summary>
	/// Holds one count per non-gold item. GetItem writes to slot (int)itype - 1, so the item with
	/// enum value 1 goes to index 0. Only LoadData creates the array, either from the saved "ic"
	/// string or as ConfigMgr.itemCt zeros.
	/// </summary>
	private int[] itemCtList;      //增益道具数量列表
	private bool flagInvincible;   //是否处于受击无敌状态
	/// <summary>
	/// These timer fields are shared with a running Invincible coroutine, so a second call can
	/// restart its countdown.
	/// </summary>
	private float invincibleTime;  //无敌的倒计时
	private float invincibleSumTime;//无敌的总共持续时间

	[HideInInspector]
	public bool flagFly; //是否在飞行增益中
	/// <summary>
	/// Recorded when flight starts, so the cat returns to this height when it lands.
	/// </summary>
	private float startPosY; //开始飞行时兔子的Y坐标
	public int bombBestScore;    //当前火箭模式最高分
	public bool isBombMode = false;  //当前是否处于火箭模式

	public bool FlagMagnite;  //是否磁铁效果
	public float score;       //当前分数
	public int bestScore;     //最高分数
	public int fishCoin;      //鱼干总量
	public int currFishCoin;  //当前鱼干数量
	public int signInCount;   //签到次数
	public int collisionNum;  //碰撞次数
	public int collisionNumSum; //总计能碰撞次数
	private static Dictionary<string,int> cq ;
	public float speed = 9f;  //当前速度
	public string rankingName = "盒子猫";  //排行榜名
	/// <summary>
	/// 产生碰撞时触发的事件委托
	/// </summary>
	/// <param name="o"></param>
	private delegate void CollisionEvent(Obstacle o);
	/// <summary>
	/// Maps each obstacle type to its handler. The constructor fills in three entries, and
	/// CollisionObstacle indexes the map directly, so any other type throws KeyNotFoundException.
	/// </summary>
	private Dictionary<ObstacleType, CollisionEvent> eventDic = new Dictionary<ObstacleType, CollisionEvent>();

	public CatInfoMgr ()
	{
		// The login runs once, the first time anything reads Me.
		GCenterMgr.Me.Login ();
		eventDic.Add (ObstacleType.Animal, CollisionAnimal);
		eventDic.Add (ObstacleType.Gold, CollisionGold);
		eventDic.Add (ObstacleType.SpeedUp, SpeedUp);
	}

	/// <summary>
	/// 获取实例
	/// </summary>
	public static CatInfoMgr Me {
		get {
			if (me == null) {
				me = new CatInfoMgr ();
			}
			return me;
		}
	}

	/// <summary>
	/// 增益道具数量列表
	/// </summary>
	public int[] ItemCtList {
		get { return itemCtList; }
	}

	/// <summary>
	/// 获取道具
	/// </summary>
	/// <param name="itype">道具类型</param>
	/// <param name="ct">数量</param>
	public void GetItem (GameItem itype, int ct)
	{
		// Gold adds to fishCoin instead of an item slot. Both paths show the pickup, and then
		// SaveData saves the counts.
		if (itype != GameItem.Gold) {
			itemCtList [(int)itype - 1] += ct;
			UiMgr.Me.ShowGetItem (itype, ct);
		} else {
			Me.fishCoin += ct; 
			UiMgr.Me.ShowGetItem (itype, ct);
		}
		// If the run is over and its rewards are still pending, this SaveData call also grants
		// them.
		SaveData ();
	}

	/// <summary>
	/// 清除无敌效果
	/// </summary>
	public void ClearInvincible ()
	{
		// Sets every skinned renderer back to white and the scale back to 1, the same reset
		// Invincible does at its end. A running Invincible coroutine is not stopped and keeps
		// recolouring until its timer runs out.
		for (int i = 0, ct = CatControl.Instance.skinnedRenderers.Length; i < ct; i ++) {
			CatControl.Instance.skinnedRenderers[i].material.color = Color.white;
		}
		CatControl.Instance.transform.localScale = Vector3.one;
		flagInvincible = false;
	}

	/// <summary>
	/// 磁铁效果
	/// </summary>
	/// <returns>count.</returns>
	/// <param name="inTime">磁铁生效时间</param>
	public IEnumerator MagnetOn (float inTime)
	{
		FlagMagnite = true;
		// Each magnet use is counted for missions when it starts, not when it ends.
		MissionMgr.Me.itemUseCt[MissionMgr.ItemAtract]++;
		// x is the elapsed time and y is the duration. Each pass adds one frame's deltaTime before
		// yielding, so the magnet lasts at least inTime seconds of scaled time.
		Vector2 time = new Vector2 (0, inTime);
		while (time.x < time.y) {
			time.x += Time.deltaTime;
			yield return null;
		}
		FlagMagnite = false;
	}

	/// <summary>
	/// 无敌效果
	/// </summary>
	/// <returns>成功撒花.</returns>
	/// <param name="inTime">无敌时间.</param>
	public IEnumerator Invincible (float inTime)
	{
		// If the effect is already running, only the shared timer and duration are reset. The
		// running coroutine reads them every frame, so the effect lasts inTime from now without
		// starting a second colour loop.
		if (flagInvincible) {
			invincibleTime = 0;
			invincibleSumTime = inTime;
			yield break;
		}

		flagInvincible = true;
		invincibleTime = 0;
		invincibleSumTime = inTime;
		int ct = CatControl.Instance.skinnedRenderers.Length;
		int frame = 0, colorIndex = 0;
		while (invincibleTime < invincibleSumTime) {
			invincibleTime += Time.deltaTime;
			frame ++;
			// frame runs 0..13 and frame >> 2 gives indices 0..3 into colorCircle, e.g. frame 13
			// gives 3, so each colour shows for four frames.
			colorIndex = frame >> 2;
			if (frame > 12) {
				frame = 0;
			}
			for (int i = 0; i < ct; i ++) {
				CatControl.Instance.skinnedRenderers[i].material.color = colorCircle[colorIndex];
			}
			// Scale pulses between 1.0 and 1.1: frame 0 gives 1 + 0.5 * 0.2 = 1.1, and frame 6
			// gives 1.0.
			float s = 1 + Mathf.Abs(frame * 1.0f / 12 - 0.5f) * 0.2f;
			CatControl.Instance.transform.localScale = new Vector3(s, s, s);
			yield return null;
		}
		// When the timer ends, the tint and scale are restored and the flag is cleared.
		for (int i = 0; i < ct; i ++) {
			CatControl.Instance.skinnedRenderers[i].material.color = Color.white;
		}
		CatControl.Instance.transform.localScale = Vector3.one;
		flagInvincible = false;
	}
	/// <summary>
	/// The four tints cycled by Invincible, picked by frame &gt;&gt; 2.
	/// </summary>
	private Color[] colorCircle = new Color[]{new Color(1f,0.5f,0.5f,1f),new Color(1,0.92f,0.5f,1),new Color(0.5f,1f,0.5f,1f),new Color(0.5f,0.5f,1f,1)};

	/// <summary>
	/// 飞行效果
	/// </summary>
	/// <returns>成功撒花.</returns>
	/// <param name="inTime">飞行时间.</param>
	public IEnumerator Fly (float inTime)
	{
		// Calling Fly again while flying is ignored; unlike Invincible, it does not extend the
		// effect.
		if (flagFly) {
			yield break;
		}
		
		//等待不在跳跃中
		while (CatControl.Instance.isJump || CatControl.Instance.isTurn) {
			yield return null;
		}
		GameMgr.Me.cam.spdLine.Play ();
		CatControl.Instance.animator.SetInteger ("state", 1);
		MissionMgr.Me.itemUseCt[MissionMgr.ItemFly]++;
		flagFly = true;
		// If the animal's name contains "Dog", the rocket is moved down and back; any other animal
		// puts it at the origin. With no animal, the rocket position is left unchanged.
		if(CatControl.Instance.animal!= null){
			if(CatControl.Instance.animal.name.Contains("Dog")){
				CatControl.Instance.Rocket.transform.localPosition = new Vector3(0,-0.65f,-0.7f);
			}else{
				CatControl.Instance.Rocket.transform.localPosition = new Vector3(0,0,0);
			}
		}
		
		Vector2 time = new Vector2 (0, inTime);
		startPosY = CatControl.Instance.transform.localPosition.y;
		// The loop also ends early if flagFly is cleared, as ResetData and Rebirth do.
		while (time.x < time.y && flagFly) {
			time.x += Time.deltaTime;
			// rate goes from 0 to 1 over the flight, and the curve value is scaled by 5. For
			// example, a curve value of 1 puts the cat 5 units above startPosY.
			float rate = time.x / time.y;
			float yFix = CatControl.Instance.flyCurve.Evaluate (rate);
			Vector3 p = CatControl.Instance.transform.localPosition;
			p.y = startPosY + yFix * 5;
			CatControl.Instance.transform.localPosition = p;
			yield return null;
		}

		// The cat waits out any turn before it is set back to startPosY.
		while (CatControl.Instance.isTurn) {
			yield return null;
		}

		Vector3 nowP = CatControl.Instance.transform.localPosition;
		nowP.y = startPosY;
		CatControl.Instance.transform.localPosition = nowP;
		flagFly = false;

		CatControl.Instance.Rocket.SetActive (false);
		CatControl.Instance.animator.SetInteger ("state", 0);
		GameMgr.Me.cam.spdLine.Stop ();
	}
	#endregion

	#region Anamal Property
	public PropertyInfo currProperty = new PropertyInfo();  //保存当前配置
	#endregion
	/// <summary>
	/// RestoreOwnedAnimal maps index i of this array to animal number i + 3 in animalIds.
	/// </summary>
	private string[] ids = new string[]{"com.u.alpaca","com.u.rabbit","com.u.monkey","com.u.HouSaiLei","com.u.wormpig","com.u.panda","com.u.bison","com.u.hippo","com.u.worldtiger"};
	#region CatchNum
	private int catchNum = 10;   //抓捕数量
	/// <summary>
	/// 抓捕数量
	/// </summary>
	/// <value>The catch number.</value>
	public int CatchNum {
		get { return this.catchNum; }
		// Values above 99 are clamped to 99; lower values are stored as given. The catch-number
		// page is then updated.
		set {
			this.catchNum = value;
			if (this.catchNum > 99) {
				this.catchNum = 99;
			}
			PageCatchNum.Me.ChangeNum (this.catchNum);
		}
	}
	#endregion

	#region Animals
	/// <summary>
	/// The number after '|' in ownedAnimals indexes this array, and CalculateProperty looks up the
	/// resulting name in DBMgr.
	/// </summary>
	public string[] animalIds = new string[]{"Cat","Dog","DiShu","YangTuo","Rabbit","Monkey","HouSaiLei","Pig","Panda","Niu","Hippo","Tiger"};
	/// <summary>
	/// The format is a comma list of owned animal numbers, then '|', then the number of the
	/// selected animal. For example, "|5" selects animalIds[5], "Monkey".
	/// </summary>
	private string ownedAnimals = "0,1,2,3,4,5,6,7,8,9,10|5";  //所有已到手的兔子编号，以逗号分隔
	/// <summary>
	/// 获取所有已拥有的兔子，以逗号分隔
	/// </summary>
	/// <value>The owned animals.</value>
	public string OwnedAnimals {
		get { return ownedAnimals; }
		set {ownedAnimals = value;}
	}

	/// <summary>
	/// Finds the product's index and adds 3 to get the animal number. For example, "com.u.rabbit"
	/// is at index 1, giving 4, which is "Rabbit". The number is appended unless the list already
	/// contains it, and the selection is kept. Nothing is written to PlayerPrefs here;
	/// SaveOwnedAnimal does that.
	/// </summary>
	public void RestoreOwnedAnimal(string product){
		Debug.Log(product);
		int num = -1;
		for(int i=0;i< ids.Length;i++){
			if(ids[i] == product){
				num = i;
				break;
			}
		}
		num += 3;
		// ownedAnimals must contain a '|', because sArr[1] is read.
		string [] sArr = ownedAnimals.Split(new char[]{'|'});
		Debug.Log("check now have");
		if(!sArr[0].Contains(num.ToString())){
			sArr[0] = sArr[0] + "," + num.ToString();
		}
		ownedAnimals = sArr[0] + "|" + sArr[1];

		UiMgr.Me.HideWaiting();
		PageStore.Me.InitItems();
	}
	#endregion

	#region RunTime
	/// <summary>
	/// Starts as true, so collisions and pickups have no effect until ResetData(true) or Rebirth.
	/// </summary>
	private bool isOver = true;   //判断游戏是否结束
	public bool IsOver {
		get { return isOver; }
	}
	#endregion

	/// <summary>
	/// 与障碍物的碰撞事件
	/// </summary>
	/// <param name="o">Object such as animal,coin, etc.</param>
	public void CollisionObstacle (Obstacle o)
	{
		eventDic [o.type] (o);
	}
	/// <summary>
	/// 与动物碰撞
	/// </summary>
	/// <param name="o">动物.</param>
	private void CollisionAnimal (Obstacle o)
	{
		SoundMgr.Me.PlayOnCollision ();
		GameObject collisionEffect = MonoBehaviour.Instantiate (ResourceMgr.Me.efx[0]);
		Transform ce = collisionEffect.transform;
		ce.position = o.transform.position;
		MonoBehaviour.Destroy (ce.gameObject, 1.0f);
		// Hits only count while the game is running and the cat is not invincible. The effect and
		// the bounce happen in every case.
		if (!isOver && !flagInvincible) {//没有输（还存在“机会”）而且不处于无敌状态
			collisionNum --;
			// Strikes are counted for missions only while collisionNum is still 0 or more after
			// the decrement.
			if(collisionNum > -1){
				switch(o._name){
				case "Dog":
					MissionMgr.Me.strikeCt[MissionMgr.AnimalDog]++;
					break;
				case "YangTuo":
					MissionMgr.Me.strikeCt[MissionMgr.AnimalAlpaca]++;
					break;
				case "Monkey":
					MissionMgr.Me.strikeCt[MissionMgr.AnimalMonkey]++;
					break;
				case "Pig":
					MissionMgr.Me.strikeCt[MissionMgr.AnimalPig]++;
					break;
				case "Niu":
					MissionMgr.Me.strikeCt[MissionMgr.AnimalBull]++;
					break;
				case "Tiger":
					MissionMgr.Me.strikeCt[MissionMgr.AnimalTiger]++;
					break;
				case "Panda":
					MissionMgr.Me.strikeCt[MissionMgr.AnimalPanda]++;
					break;
				case "HouSaiLei":
					MissionMgr.Me.strikeCt[MissionMgr.AnimalMonkeyGranade]++;
					break;
				case "DiShu":
					MissionMgr.Me.strikeCt[MissionMgr.AnimalMouse]++;
					break;
				case "Rabbit":
					MissionMgr.Me.strikeCt[MissionMgr.AnimalRabbit]++;
					break;
				case "Hippo":
					MissionMgr.Me.strikeCt[MissionMgr.AnimalHippo]++;
					break;
				}
			}
			// For example, starting from 2: the first hit leaves 1 and updates the health bar, the
			// second leaves 0 and removes the carried animal, and the third leaves -1 and ends the
			// game. ResetData sets the count to 0, so there the first hit ends the game.
			if (collisionNum > 0) {
				PageInGame.Me.SetBlood (collisionNum,collisionNumSum);
			} else if (collisionNum == 0) {
				CatControl.Instance.StartCoroutine (CatControl.Instance.RemoveAnimal ());
			} else {
				Debug.Log ("<b><color=brown>Game Over!</color></b>");
				isOver = true;
				CatControl.Instance.CatTumble ();
				RunPlane.Me.ChangeSpeed (0, speed, 0);
				SoundMgr.Me.PlayCatCry ();
			}
		}
		
		//障碍物自动就反弹
		Transform tr = o.transform;
		Transform catTr = CatControl.Instance.transform;
		Rigidbody rigid = o.GetComponent<Rigidbody> ();
		// An obstacle more than 0.5 units to the left is pushed left, one more than 0.5 to the
		// right is pushed right, and one in between goes either way at random. The impulse is (±1,
		// 2, 1.5) * 5.
		if (tr.position.x < catTr.position.x - 0.5f) {
			rigid.AddForce(new Vector3(-1,2,1.5f) * 5,ForceMode.Impulse);
		} else if (tr.position.x > catTr.position.x + 0.5f) {
			rigid.AddForce(new Vector3(1,2,1.5f) * 5,ForceMode.Impulse);
		} else if (UnityEngine.Random.value < 0.5f) {
			rigid.AddForce(new Vector3(-1,2,1.5f) * 5,ForceMode.Impulse);
		} else {
			rigid.AddForce(new Vector3(1,2,1.5f) * 5,ForceMode.Impulse);
		}
		
		// Marking the obstacle as knocked back and turning off its collider stops it from hitting
		// the cat again.
		o.isBack = true;
		o.GetComponent<Collider>().enabled = false;
	}
	/// <summary>
	/// 碰撞硬币
	/// </summary>
	/// <param name="o">硬币.</param>
	private void CollisionGold (Obstacle o)
	{
		if (!isOver) {//没有输
			// "Fish_Jump" counts as one fish coin; any other pickup adds its level to the score.
			if (o._name == "Fish_Jump") {
				currFishCoin ++;
				PageInGame.Me.SetFish(currFishCoin);
				o.GetComponentInChildren<Animator>().enabled = false;
				SoundMgr.Me.PlayGetCoin ();
			} else {
				score += o.level;
				PageInGame.Me.SetScore ((int)score);
				SoundMgr.Me.PlayGetStar (o._name);
				
			}

		}
		// The newbie-guide step handles the fish even when isOver is true, so the guide works
		// outside a running game.
		if(PageNewbieGuide.Me != null && PageNewbieGuide.Me.stepCatchAnimal&&o._name == "Fish_Jump"){
			o.GetComponentInChildren<Animator>().enabled = false;
			SoundMgr.Me.PlayGetCoin ();
			PageNewbieGuide.Me.fish = o;
			PageNewbieGuide.Me.Next();
		}

		// Whatever isOver is, the pickup is detached, shrunk to half size, popped upward and
		// flagged to remove itself.
		o.GetComponentInChildren<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		o.GetComponent<Collider> ().enabled = false;
		o.transform.parent = null;
		o.transform.localScale *= 0.5f;

		o.canDestroy = true;//通知它自行消失
		Rigidbody m_rigidbody = o.GetComponent<Rigidbody> ();// 障碍物弹起
		m_rigidbody.AddForce (Vector3.up * 10, ForceMode.Impulse);
		o.FlagLive = false;
	}
	/// <summary>
	/// 碰撞加速
	/// </summary>
	/// <param name="o">加速道具.</param>
	public void SpeedUp (Obstacle o = null)
	{
		// With an obstacle, the fixed ConfigMgr boost and duration are used. Without one, the
		// duration is sprintTime * 0.01, so a sprintTime of 300 gives 3.
		if(o != null){
			RunPlane.Me.ChangeSpeed(speed, ConfigMgr.spdUpValue, ConfigMgr.spdUpDuration);
		}else{
			RunPlane.Me.ChangeSpeed(speed, ConfigMgr.spdUpValue, currProperty.sprintTime * 0.01f);
		}
		GameMgr.Me.SpdUpView ();
		GameMgr.Me.UfoLostSpd ();
		SoundMgr.Me.PlaySpeedUp ();
	}

	#region Save or Load
	/// <summary>
	/// 从本地加载数据
	/// </summary>
	public void LoadData ()
	{
		// Defaults to 5 when nothing has been saved, replacing the field initializer's 10.
		if (PlayerPrefs.HasKey ("catchNum")) {
			catchNum = PlayerPrefs.GetInt ("catchNum");
		} else {
			catchNum = 5;
		}
		//加载最高分
		bestScore = PlayerPrefs.GetInt ("bestScore");
		bombBestScore = PlayerPrefs.GetInt ("bombBestScore");
		//加载已拥有的兔子
		ownedAnimals = PlayerPrefs.GetString ("OwnedAnimal");
		Debug.Log ("Bought animals string: ==============" + ownedAnimals);

		

		// With no saved string, animals 0 to 2 are owned and the selection is empty, which
		// CalculateProperty treats as 0.
		if (ownedAnimals == string.Empty) {
			ownedAnimals = "0,1,2|";
		}
		//读取上一次使用的排行榜名
		rankingName = PlayerPrefs.GetString ("RankName", rankingName);
		CatControl.Instance.clickMode = PlayerPrefs.GetInt ("ClickMode") == 1;
		ObstacleInfo info = DBMgr.Me.obstacleInfoDic ["Cat"];
		// The database value is scaled by 0.01, so 900 gives a speed of 9.
		speed = info.speed * 0.01f;
		fishCoin = PlayerPrefs.GetInt ("fishCoin");
		// The array length follows the saved list, not ConfigMgr.itemCt. int.Parse throws on any
		// entry that is not a number.
		if (PlayerPrefs.HasKey ("ic")) {
			string str = PlayerPrefs.GetString ("ic");
			string []strs = str.Split (',');
			itemCtList = new int[strs.Length];
			for (int i=0; i<strs.Length; i++) {
				itemCtList [i] = int.Parse (strs [i]);
			}
		} else {
			itemCtList = new int[ConfigMgr.itemCt];
		}
		signInCount = PlayerPrefs.GetInt ("signInCount");

		// This call comes last because it reads ownedAnimals, which is loaded above.
		CalculateProperty ();
	}

	/// <summary>
	/// 本次数据保存到本地
	/// </summary>
	public void SaveData ()
	{
		// Run rewards are granted once per finished run, because ResetData(true) clears isSaveData
		// and this block sets it again. For example, score 100, scoreFactor 20 and distance 50
		// give 100 * 1.2 + 100 = 220. Distance 1000, coinFactor 50 and 3 fish give 5 + 3 = 8
		// coins.
		if (isOver && !isSaveData) {
			isSaveData = true;
			score = score * (1 + currProperty.scoreFactor * 0.01f) + RunPlane.Me.currentDis * 2;
			currFishCoin = (int)(RunPlane.Me.currentDis * 0.01f * currProperty.coinFactor * 0.01f + currFishCoin);

			fishCoin += currFishCoin;
			int bs = isBombMode ? bombBestScore : bestScore;
			// The best-score key is written only when the score beats it; ResetData updates the
			// in-memory best afterward.
			if ((int)(score) > bs) {
				PlayerPrefs.SetInt (isBombMode ? "bombBestScore" : "bestScore", (int)(score));
				GCenterMgr.Me.ReportScore ("com.BoxCat.HighScore", (long)(score));
			}
		}
		// Item counts are saved as a comma list, the format LoadData parses. Substring drops the
		// trailing comma, so itemCtList must not be empty.
		string s = string.Empty;
		for (int i=0; i<itemCtList.Length; i++) {
			s = s + itemCtList [i].ToString () + ",";
		} 
		s = s.Substring (0, s.Length - 1);
		PlayerPrefs.SetString ("ic", s);
		PlayerPrefs.SetString ("RankName", rankingName);
		PlayerPrefs.SetInt ("catchNum", catchNum);
		PlayerPrefs.SetInt ("fishCoin", fishCoin);
		
	}
	
	bool isSaveData = true;
	/// <summary>
	/// 实时保存已拥有兔子的数据
	/// </summary>
	public void SaveOwnedAnimal (string s)
	{
		ownedAnimals = s;
		PlayerPrefs.SetString ("OwnedAnimal", s);
	}

	/// <summary>
	/// 重置当前数据
	/// </summary>
	public void ResetData (bool start)
	{
		// The best score for the current mode is updated in memory from the finished run before
		// the score is cleared.
		if (isOver) {
			if (isBombMode) {
				if ((int)(score) > bombBestScore) {
					bombBestScore = (int)(score);
				}
			} else {
				if ((int)(score) > bestScore) {
					bestScore = (int)score;
				}
			}
		}
		// ResetData(false) leaves the game in the over state, so collisions and pickups are
		// ignored, and no run for SaveData to reward.
		isOver = !start;
		score = 0;
		currFishCoin = 0;
		// With start true, the rewards for the new run stay pending until SaveData grants them.
		isSaveData = !start;
		collisionNum = 0;
		collisionNumSum = 0;
		FlagMagnite = false;
		flagInvincible = false;
		flagFly = false;
	}
	/// <summary>
	/// 复活
	/// </summary>
	public void Rebirth(){
		// Score, hits and isSaveData are kept, so the same run continues. Clearing flagFly also
		// ends a running Fly loop.
		isOver = false;
		FlagMagnite = false;
		flagInvincible = false;
		flagFly = false;
	}
	#endregion

	#region newinfo
	/// <summary>
	/// 计算当前的配置
	/// </summary>
	public void CalculateProperty ()
	{
		ObstacleInfo catInfo = DBMgr.Me.obstacleInfoDic ["Cat"];
		// The selected number after '|' picks the animal, and an empty selection means 0, "Cat".
		// Each property is the average of the cat's value at its level and the selected animal's
		// value, so 20 and 40 give 30.
		string str = ownedAnimals.Split('|')[1];
		if(str == string.Empty){
			str = "0";
		}

		str = animalIds[int.Parse(str)];
		ObstacleInfo animalInfo = DBMgr.Me.obstacleInfoDic [str];
		currProperty.scoreFactor = (catInfo.property [catInfo.scoreEnhanceLv].scoreFactor + animalInfo.property [animalInfo.scoreEnhanceLv].scoreFactor) / 2;
		currProperty.coinFactor = (catInfo.property [catInfo.coinEnhanceLv].coinFactor + animalInfo.property [animalInfo.coinEnhanceLv].coinFactor) / 2;
		currProperty.invincibilityTime = (catInfo.property [catInfo.invincibilityEnhanceLv].invincibilityTime + animalInfo.property [animalInfo.invincibilityEnhanceLv].invincibilityTime) / 2;
		currProperty.attractTime = (catInfo.property [catInfo.attractEnhanceLv].attractTime + animalInfo.property [animalInfo.attractEnhanceLv].attractTime) / 2;
		currProperty.flyTime = (catInfo.property [catInfo.flyEnhanceLv].flyTime + animalInfo.property [animalInfo.flyEnhanceLv].flyTime) / 2;
		currProperty.sprintTime = (catInfo.property [catInfo.sprintEnhanceLv].sprintTime + animalInfo.property [animalInfo.sprintEnhanceLv].sprintTime) / 2;
	}
	#endregion

	public int level = 1;
}
