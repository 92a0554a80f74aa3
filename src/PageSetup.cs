/*
 * Settings page. InitMe shows the English or Chinese object set according to ConfigMgr.language,
 * makes muteIcon match SoundMgr's mute state and sets the two toggles from CatControl's clickMode.
 * Mute flips the sound state and the icon together. ClickChangeMode saves the mode, closes this
 * page and opens the tutorial page.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageSetup : Page
{
	static PageSetup me;
	public static PageSetup Me
	{
		get{ return me; }
	}
	public GameObject muteIcon;
	public Toggle moveToggle;
	public Toggle clickToggle;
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
		muteIcon.SetActive(SoundMgr.Me.IsMute());
		if (CatControl.Instance.clickMode) {
			print("clickMode");
			clickToggle.isOn = true;
			moveToggle.isOn = false;
		} else {
			print("MoveMode");
			moveToggle.isOn = true;
			clickToggle.isOn = false;
		}
	}

	void SetObjActive(GameObject[] objs,bool flag)
	{
		for (int i = 0; i < objs.Length; i++) {
			objs [i].SetActive (flag);
		}
	}

	public void Mute()
	{
		SoundMgr.Me.Mute();
		// The icon is flipped rather than re-read from SoundMgr, so it relies on InitMe having
		// synced it first.
		muteIcon.SetActive(!muteIcon.activeSelf);
		SoundMgr.Me.PlayButtonClick();
	}

	public void ClickChangeMode()
	{
		// Only clickToggle is read; moveToggle is treated as its opposite.
		CatControl.Instance.SaveClickMode(clickToggle.isOn);
		CloseMe();
		UiMgr.Me.ShowPage(PageTypes.Tutorial,PageShiftType.AddExclusive);
	}
}
