/*
 * Guided upgrade walkthrough. Its static step survives the page closing. The first click opens the
 * store and reopens this page a frame later, and step 1 then moves the button onto the first
 * animal. Later clicks upgrade item 0, then close the store and set "FirstGameOver".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class PageUpgradeTutorial : Page
{
	static int step = 0;
	public Image finger;
	public Sprite[] textures;
	int index = 0;
	public RectTransform btn;

	protected override void InitMe()
	{
		base.InitMe ();
		switch(step)
		{
		case 0:
		btn.anchoredPosition = new Vector2(170,100);
			break;
		case 1:
			btn.anchoredPosition = new Vector2(829,691);
			PageStore.Me.selectIndex = 0;
			PageStore.Me.SwitchToUpGradeTab(true);
			break;		
		}
		StartCoroutine(ClickAni());
	}
	
	public void OnMyClick()
	{
		step++;
		switch(step)
		{
		case 1:
			PageStart.Me.OpenStore();
			CloseMe();
			UiMgr.Me.StartCoroutine(ShowInStore());
			break;
		case 2:
			PageStore.Me.items[0].Upgrade();
			btn.anchoredPosition = new Vector2(1016,1556);
			break;
		case 3:
			PageStore.Me.CloseAnimal();
			PlayerPrefs.SetInt("FirstGameOver",1);
			CloseMe();
			break;
		}
	}

	// 商店的Start初始化之后再显示
	static IEnumerator ShowInStore()
	{
		yield return null;
		UiMgr.Me.ShowPage(PageTypes.UpgradeTutorial, PageShiftType.AddExclusive);
	}

	IEnumerator ClickAni ()
	{
		WaitForSeconds wfs = new WaitForSeconds (0.2f);
		for (;;) {
			yield return wfs;
			index ++;
			// The finger alternates between the first two sprites every 0.2 s.
			finger.sprite = textures [index % 2];
		}
	}
}
