/*
 * Start page. At init it picks the language object set, shows the rank button when GCenterMgr
 * reports Game Center ready, and hides the newbie-gift button once the "GiftNewbie" preference key
 * exists; RefreshMe repeats that last check. The other public methods are button handlers. They
 * either start a round or open another page through UiMgr.ShowPage and play a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageStart : Page
{
	static PageStart me;
	public static PageStart Me
	{
		get{ return me; }
	}
	public GameObject RankBtn;
	public GameObject giftNewbieBtn;
	public bool canCatch = true;
	public GameObject[] en_objs;
	public GameObject[] cn_objs;
	

	protected override void InitMe()
	{
		base.InitMe ();
		me = this;
		if (ConfigMgr.language == 0) {
			SetObjActive(en_objs,true);
			SetObjActive(cn_objs,false);
		} else {
			SetObjActive(en_objs,false);
			SetObjActive(cn_objs,true);
		}
		if (GCenterMgr.Me.GameCenterOK) {
			// ShowRankBtn ignores its rank argument and only reveals the button.
			ShowRankBtn( GameMgr.Me.MyRank);
		}
			// Only the key's presence matters, so any stored value hides the button.
			if (PlayerPrefs.HasKey ("GiftNewbie"))
				giftNewbieBtn.SetActive (false);
			else
				giftNewbieBtn.SetActive (true);
	}

	void SetObjActive(GameObject[] objs,bool flag)
	{
		for (int i = 0; i < objs.Length; i++) {
			objs [i].SetActive (flag);
		}
	}

	void Start ()
	{
	}

	public void StartGame()
	{
		// Nothing happens unless CatInfoMgr reports IsOver. Bomb mode starts through StartOnBomb;
		// otherwise Restart runs.
		if (CatInfoMgr.Me.IsOver) {
			if (CatInfoMgr.Me.isBombMode) {
				GameMgr.Me.StartOnBomb(true);
			} else {
				GameMgr.Me.Restart(true,true);
			}
			SoundMgr.Me.PlayButtonClick();			
		}
	}

	public void BackSelectMode()
	{
		// Goes back by reactivating UiMgr.startupObj rather than through ShowPage.
		UiMgr.Me.startupObj.SetActive(true);
		UiMgr.Me.IsUnlockBomb();
	}

	public void OpenSignIn()
	{
		UiMgr.Me.ShowPage (PageTypes.SignIn, PageShiftType.AddExclusive);
		SoundMgr.Me.PlayButtonClick();
	}

	public void OpenStore()
	{
		// The store is the one page here opened with Add instead of AddExclusive.
		UiMgr.Me.ShowPage (PageTypes.Store, PageShiftType.Add);
		SoundMgr.Me.PlayButtonClick();
	}
	
	public void OpenAddCatch()
	{
		UiMgr.Me.ShowPage (PageTypes.AddCatch, PageShiftType.AddExclusive);
		SoundMgr.Me.PlayButtonClick();
	}

	public void OpenSetup()
	{
		UiMgr.Me.ShowPage (PageTypes.Setup, PageShiftType.AddExclusive);
		SoundMgr.Me.PlayButtonClick();
	}

	public void ShowRankBtn(int myRank)
	{
		RankBtn.SetActive (true);
	}

	public void OpenGameCenter()
	{
		UiMgr.Me.ShowPage(PageTypes.Rank,PageShiftType.AddExclusive);
		SoundMgr.Me.PlayButtonClick();
	}

	public void ShowMission()
	{
		UiMgr.Me.ShowPage(PageTypes.Missions,PageShiftType.AddExclusive);
		SoundMgr.Me.PlayButtonClick();
	}

	public void ShowGift1()
	{		
		UiMgr.Me.ShowPage(PageTypes.GiftA,PageShiftType.AddExclusive);
		SoundMgr.Me.PlayButtonClick();		
	}

	public void ShowGift2()
	{		
		UiMgr.Me.ShowPage(PageTypes.GiftB,PageShiftType.AddExclusive);
		SoundMgr.Me.PlayButtonClick();
	}

	public void OpenGiftNewbie()
	{
		UiMgr.Me.ShowPage(PageTypes.GiftBagNewbie,PageShiftType.AddExclusive);
		SoundMgr.Me.PlayButtonClick();
	}

	public void MoreGame()
	{	}

	public override void RefreshMe()
	{
		if (PlayerPrefs.HasKey ("GiftNewbie"))
			giftNewbieBtn.SetActive (false);
		else
			giftNewbieBtn.SetActive (true);
	}
}
