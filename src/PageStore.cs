/*
 * Animal shop with a horizontal ScrollRect that snaps to one animal per position, plus item and
 * fish-coin tabs. InitMe spaces snap points evenly over 0..1, one for each id in
 * CatInfoMgr.animalIds. Start parses the saved "owned|select" text and jumps to the selected
 * animal. Update watches touch release and scroll velocity and drives the view to the nearest
 * point; MoveOver then sets the OK or unlock button, the item properties and the rabbit and hippo
 * previews. Unlock pays through Unipay and ProvideContent records the animal. Fish purchases go
 * through an ad callback that raises FishCoin, which animates the counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageStore : Page
{
	static PageStore me;
	string owned = string.Empty;
	string select = string.Empty;
	public UnityEngine.UI.ScrollRect sr;
	public Image[] itemLockIcons;
	public Button ok;
	public Button unlock;
	public Text priceNum;
	public ItemProperty[] items;
	public GameObject ItemBarObj;
	public Toggle coinToggleBtn;
	public GameObject[] en_objs;
	public GameObject[] cn_objs;
	public Renderer rabbitRenderer;

	public string[] CnPricing = new string[]{"￥0","￥0","￥6","￥6","￥12","￥12","￥18","￥18","￥25","￥25","￥30"};
	public string[] InterPricing = new string[]{"$0.99","$1.99","$2.99","$3.99","$4.99"};
	public int[] ItemPricing=new int[]{50,30,40,20};
	public  int[] priceOfOurCountry = new int[]{0,0,2,2,4,4,6,6,8,8,10};
	public int[] fishPricing = new int[]{0,0,60,60,120,120,180,180,250,250,300};
	public string[] coinCnPricing = new string[]{"￥6","￥12","￥25" };
	public string[] coinInterPricing = new string[]{"$0.99","$1.99","$2.99"};
	public int[] coinPriceOurCountry = new int[]{2,6,10};

	public int selectIndex;
	private float speedUp = 0;
	private bool nextMove = false;
	private bool isExecute = false;
	bool isOut = false;
	string[] Ids;
	float[] pos;
	float nearValue;
	Vector2 currSpeed = Vector2.zero;
	float minSpeed = 500;
	public Text FishNum;
	public Text[] coinPriceNum;
	public Text[] fishCount;
	Coroutine coroutine;
	public Animator hippoAni;
	Coroutine hippoCor;
	public GameObject ItemRoot;

	List<ItemShopItem> barObjList = new List<ItemShopItem>();

	public static PageStore Me 
	{
		get { return me; }
	}
	/// <summary>
	/// Fish amount per purchase tier. BuyFish and SetFishCount both index it, so it needs at least
	/// as many entries as fishCount labels.
	/// </summary>
	int[] fishCtList = new int[]{40,132,240};
	int buyFishCt;

	protected override void InitMe()
	{

		Ids = CatInfoMgr.Me.animalIds;
		// With 5 ids, dis is 0.25 and the snap points are 0, 0.25, 0.5, 0.75 and 1.
		float dis = 1.0f / (Ids.Length - 1);
		pos = new float[Ids.Length];
		for (int i = 0; i < Ids.Length; i++)
			pos [i] = i * dis;

		me = this;
		base.InitMe ();

		if (ConfigMgr.language == 0) {
			SetObjActive(en_objs,true);
			SetObjActive(cn_objs,false);
		} else {
			SetObjActive(en_objs,false);
			SetObjActive(cn_objs,true);
		}
		SetCoinPriceNum();
		SetFishCount();
	}

	void SetFishCount()
	{
		for (int i = 0; i < fishCount.Length; i++) {
			fishCount[i].text = "x"+fishCtList[i].ToString();
		}
	}

	void SetCoinPriceNum()
	{
		for (int i = 0; i < coinPriceNum.Length; i++) {
			coinPriceNum[i].text = "获取";
		}
	}

	void SetObjActive(GameObject[] objs,bool flag)
	{
		for (int i = 0; i < objs.Length; i++) {
			objs[i].SetActive(flag);
		}
	}

	void Start ()
	{
		InitItems ();
	}

	void Update ()
	{
		// Only the first touch counts: a new touch cancels any snapping in progress, and lifting
		// it lets Update begin snapping.
		if (Input.touchCount > 0) {
			Touch myT = Input.GetTouch (0);
			if (myT.phase == TouchPhase.Began) {
				isExecute = false;
				nextMove = false;
			}
			if (myT.phase == TouchPhase.Ended) {
				isExecute = true;
			}
		}
		//if Out, cal selectIndex
		if (isOut) {
			// After an overscroll past either end, Update waits until the elastic motion slows
			// below 10 units/s before picking the nearest point.
			if(Mathf.Abs(sr.velocity.x) < 10)
			{
				isOut = false;
				selectIndex = NearIndex (sr.horizontalNormalizedPosition, false);
				MoveOver ();
			}
		}
		if (!isExecute)
			return;
		// After release, the latest nonzero velocity is kept in currSpeed, and the buttons are
		// disabled while the list moves.
		if (!nextMove && sr.velocity != Vector2.zero) {
			currSpeed = sr.velocity;
			if(ok.interactable)
			{
				ok.interactable = false;
				unlock.interactable = false;
			}
		}
		if (!nextMove && currSpeed != Vector2.zero) {
			// Snapping starts once the remembered speed is below minSpeed or the list has stopped.
			// currSpeed.y is reused to hold the position where snapping began.
			if (Mathf.Abs (currSpeed.x) < minSpeed || sr.velocity == Vector2.zero) {
				if(sr.horizontalNormalizedPosition < 0 || sr.horizontalNormalizedPosition > 1)
				{
					isOut = true;
					currSpeed = Vector2.zero;
					isExecute = false;
					nextMove = false;
					return;
				}
				nextMove = true;
				currSpeed.y = sr.horizontalNormalizedPosition;
				// NearIndex ignores its direction flag, so the target is simply the closest point.
				// For example, at 0.6 with points every 0.25, index 2 (0.5) is chosen.
				selectIndex = NearIndex (currSpeed.y, currSpeed.x > 0);
				nearValue = pos [selectIndex];
			}
		}
		if (nextMove) {
			// The view is pushed toward the target at a speed that grows by 50 each frame. A
			// positive x velocity lowers the normalized position, so once it passes the target it
			// is clamped there and MoveOver ends the snap.
			if (currSpeed.y > nearValue) {
				sr.velocity = new Vector2 (minSpeed + speedUp, 0);
				if (sr.horizontalNormalizedPosition < nearValue) {
					sr.horizontalNormalizedPosition = nearValue;
					MoveOver ();
				}
			} else {
				sr.velocity = new Vector2 (- minSpeed - speedUp, 0);
				if (sr.horizontalNormalizedPosition > nearValue) {
					sr.horizontalNormalizedPosition = nearValue;
					MoveOver ();
				}
			}
			speedUp += 50;
		}
	}

	/// <summary>
	/// Ends a snap and clears all motion state. It shows OK for an owned animal or Unlock with a
	/// price otherwise, reloads item properties and restarts both preview coroutines so only one of
	/// each runs.
	/// </summary>
	void MoveOver ()
	{
		speedUp = 0;
		sr.velocity = Vector2.zero;
		currSpeed = Vector2.zero;
		isExecute = false;
		nextMove = false;
		ok.interactable = true;
		unlock.interactable = true;

		if (owned.Contains (selectIndex.ToString ())) {
			ok.gameObject.SetActive (true);
			unlock.gameObject.SetActive (false);
		} else
		{
			ok.gameObject.SetActive (false);
			unlock.gameObject.SetActive (true);
			// The price comes from the entry one below selectIndex: animal 3 shows
			// priceOfOurCountry[2], which is 2.
			priceNum.text = "￥"+priceOfOurCountry[selectIndex-1];
		}
		InitProperty ();
		if(coroutine != null)
			StopCoroutine(coroutine);
		coroutine = StartCoroutine (ShowRabbitAni ());

		rabbitRenderer.material.mainTexture = ResourceMgr.Me.textures [7];
		if (hippoCor != null)
			StopCoroutine (hippoCor);
		hippoCor = StartCoroutine (ShowHippoAni ());	
		hippoAni.CrossFade ("Run",0.2f);
	}

	int NearIndex (float f, bool isForward)
	{
		float minDis = Mathf.Infinity;
		int myIndex = 0;
		for (int i = 0; i < pos.Length; i++) {
			float nDis = Mathf.Abs (f - pos [i]);
			if (nDis < minDis) {                                    
				minDis = nDis;
				myIndex = i;
			}
		}
		return myIndex;
	}

	void InitProperty ()
	{
		bool flag = false;
		if (owned.Contains (selectIndex.ToString ()))
			flag = true;
		Debug.Log ("init prop 111111111111111111");
		ObstacleInfo myInfo = DBMgr.Me.obstacleInfoDic [Ids [selectIndex]];
		for (int i = 0; i < items.Length; i++)
			items [i].InitMe (myInfo, i, flag);
		
			Debug.Log("init prop 111111111111111111");
	}

	/// <summary>
	/// Runs only for the rabbit: after 3 seconds it swaps between two textures every 0.1 s until
	/// MoveOver stops it.
	/// </summary>
	IEnumerator ShowRabbitAni ()
	{
		if (Ids [selectIndex] != "Rabbit")
			yield break;
		float myTime = 0;
		while (myTime < 3) {
			myTime += Time.deltaTime;
			yield return null;
		}
		WaitForSeconds wf = new WaitForSeconds (0.1f);
		for (;;) {
			rabbitRenderer.material.mainTexture = ResourceMgr.Me.textures [5];
			yield return wf;
			rabbitRenderer.material.mainTexture = ResourceMgr.Me.textures [6];
			yield return wf;
		}
	}

	/// <summary>
	/// Runs only for the hippo: it fires the "ShuaiDao" trigger once, 3 seconds after selection.
	/// </summary>
	IEnumerator ShowHippoAni()
	{
		if (Ids [selectIndex] != "Hippo")
			yield break;
		float myTime = 0;
		while (myTime < 3) {
			myTime += Time.deltaTime;
			yield return null;
		}
		hippoAni.SetTrigger("ShuaiDao");
	}

	public void UpdatePropertys()
	{
		for (int i = 0; i < items.Length; i++)
			items [i].UpdateButton ();
	}

	/// <summary>
	/// Parses text such as "0,3|3": animals 0 and 3 lose their lock icons and the view jumps to
	/// pos[3]. An empty save leaves the page unchanged.
	/// </summary>
	public void InitItems()
	{
		FishNum.text = CatInfoMgr.Me.fishCoin.ToString();
		string myIDs = CatInfoMgr.Me.OwnedAnimals;
		if (myIDs == string.Empty)
			return;
		string[] str = myIDs.Split ('|');
		owned = str [0];
		select = str [1];
		str = owned.Split (',');
		int len = str.Length, i;
		for (i = 0; i < len; i++) {
			int n = int.Parse (str [i]);
			itemLockIcons [n].enabled = false;
			itemLockIcons[n].gameObject.SetActive(false);
		}
		if(select != string.Empty)
		{
			selectIndex = int.Parse(select);
				sr.horizontalNormalizedPosition = pos [selectIndex];
		}

		if (owned.Contains(select)) {
			ok.gameObject.SetActive (true);
			unlock.gameObject.SetActive (false);
		} else
		{
			ok.gameObject.SetActive (false);
			unlock.gameObject.SetActive (true);
		}
		MoveOver ();
	}

	public void SwitchToUpGradeTab (bool flag)
	{
		if (flag) {
			sr.horizontalNormalizedPosition = pos [selectIndex];
			MoveOver();
			SoundMgr.Me.PlayButtonClick();
		}
	}
	
	public void SwitchToCoinTab(bool flag)
	{
		if (flag) {
			SoundMgr.Me.PlayButtonClick();
		}
	}

	public void CloseAnimal ()
	{
		CloseMe ();
		CatInfoMgr.Me.CalculateProperty ();
		UiMgr.Me.NowPage.RefreshMe ();
	}

	public void OK ()
	{
		print("---------选用---------");
		// Saves the current index as the selection and keeps owned unchanged, then closes the page
		// and recalculates properties.
		select = selectIndex.ToString ();
		string ids = owned + "|" + select;
		CatInfoMgr.Me.SaveOwnedAnimal (ids);
		CloseAnimal ();
	}

	public  void Unlock ()
	{
		UiMgr.Me.ShowWaiting ();
		// The product number is selectIndex plus 4, so animal 2 pays for product 6.
		Unipay.Pay (selectIndex+4);
		Unipay.callback = ProvideContent;
		SoundMgr.Me.PlayButtonClick();
	}

	public void Restore ()
	{
		SoundMgr.Me.PlayButtonClick();
	}

	void ProvideContent () 
	{
		UiMgr.Me.HideWaiting ();
		print ("---------解锁---------");
		// Appends the index to the owned list and saves it with the current selection, which stays
		// unchanged until OK is pressed.
		owned = owned + "," + selectIndex.ToString ();
		string ids = owned + "|" + select;
		CatInfoMgr.Me.SaveOwnedAnimal (ids);

		itemLockIcons [selectIndex].enabled = false;
		ok.gameObject.SetActive (true);
		ok.interactable = true;
		unlock.gameObject.SetActive (false);
		unlock.interactable = true;
		UpdatePropertys();
		SoundMgr.Me.PlayUnlock();
		Debug.Log("Buy Ok");
	}

	public void SwitchToItemTab(bool flag)
	{
		ItemRoot.gameObject.SetActive (flag);
		if (flag) {
			// Bars are instantiated once, on the first open, one per ConfigMgr.itemCt. Later opens
			// reinitialise the same bars with current counts. ItemPricing needs at least itemCt
			// entries.
			if (barObjList.Count == 0) {
				for (int i = 0; i < ConfigMgr.itemCt; i++) {
					ItemShopItem barObj = Instantiate (ItemBarObj).GetComponent<ItemShopItem> ();
					barObj.InitMe (ItemRoot.transform, i, CatInfoMgr.Me.ItemCtList [i], ItemPricing [i]);
					barObjList.Add (barObj);
				}
			} else {
				for (int i = 0; i < ConfigMgr.itemCt; i++) {
					barObjList [i].InitMe (ItemRoot.transform, i, CatInfoMgr.Me.ItemCtList [i], ItemPricing [i]);
				}
			}
			SoundMgr.Me.PlayButtonClick();
		}
	}

	public void BuyFish(int idx)
	{
		buyFishCt = fishCtList[idx];
		// The amount is stored in buyFishCt before the ad starts, so ProvideBoughtFish grants the
		// tier chosen last.
		IapAndroidAd.showAd(AdType.AD_TYPE_SP,idx,ProvideBoughtFish);
	}

	public void RefreshItems()
	{
		for (int i = 0; i < barObjList.Count; i++) {
			barObjList[i].Refresh();
		}
	}

	void ProvideFish(int ct)
	{
		UiMgr.Me.ShowGetItem (GameItem.Fish, ct);
		FishCoin = CatInfoMgr.Me.fishCoin + ct;
		CatInfoMgr.Me.SaveData ();
	}
	
	void ProvideBoughtFish(bool _success)
	{
		if(_success){
		UiMgr.Me.ShowGetItem (GameItem.Fish, buyFishCt);
		FishCoin = CatInfoMgr.Me.fishCoin + buyFishCt;
		CatInfoMgr.Me.SaveData ();
		}
	}
	/// <summary>
	/// Setting FishCoin writes CatInfoMgr.fishCoin at once and animates the label from the old
	/// value.
	/// </summary>
	public int FishCoin 
	{
		get { return CatInfoMgr.Me.fishCoin; }
		set 
		{ 
			int lastNum = CatInfoMgr.Me.fishCoin;
			CatInfoMgr.Me.fishCoin = value;
			StartCoroutine(FishChange(lastNum));
		}
	}

	bool flagFishChanging;
	IEnumerator FishChange (int fromNum)
	{
		flagFishChanging = true;
		Vector2 inTime = new Vector2(0,0.5f);
		while (inTime.x < inTime.y) {
			inTime.x += Time.unscaledDeltaTime;
			float currRate = inTime.x / inTime.y;
			// The label counts over 0.5 s of unscaled time, so it also runs while paused. From 100
			// to 140, at 0.25 s it shows 100 + floor(0.5×40) = 120; the line after the loop sets
			// the exact total.
			FishNum.text = (fromNum + Mathf.FloorToInt((currRate * (CatInfoMgr.Me.fishCoin - fromNum)))).ToString();
			yield return null;
		}
		FishNum.text = CatInfoMgr.Me.fishCoin.ToString ();
	}
}
