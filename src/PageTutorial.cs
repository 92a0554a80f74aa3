/*
 * Three-panel tutorial carousel. InitMe picks the click or slide panel set from CatControl's
 * clickMode and shows only that root. The left and right buttons step index between 0 and 2 and
 * disable themselves at the ends. They then run Move, which slides the root and rescales the
 * outgoing and incoming panels, while isMove blocks new steps. CloseWindow returns to the setup
 * page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class PageTutorial : Page
{
	public Button leftBtn;
	public Button rightBtn;
	public RectTransform slideRoot;
	public RectTransform[] slideChilds;
	public RectTransform clickRoot;
	public RectTransform[] clickChilds;
	private int lastIndex;
	private int index;
	private RectTransform currRoot;
	private RectTransform[] currChilds;
	private bool isMove;
	public GameObject[] en_objs;
	public GameObject[] cn_objs;

	protected override void InitMe()
	{
		base.InitMe ();
		if (ConfigMgr.language == 0) {
			SetObjActive(en_objs,true);
			SetObjActive(cn_objs,false);
		} else {
			SetObjActive(en_objs,false);
			SetObjActive(cn_objs,true);
		}
		bool flag = CatControl.Instance.clickMode;
		clickRoot.gameObject.SetActive (flag);
		slideRoot.gameObject.SetActive (!flag);
		if (flag) {
			currRoot = clickRoot;
			currChilds = clickChilds;
		} else {
			currRoot = slideRoot;
			currChilds = slideChilds;
		}
	}
	
	void SetObjActive(GameObject[] objs,bool flag)
	{
		for (int i = 0; i < objs.Length; i++) {
			objs [i].SetActive (flag);
		}
	}

	public void CloseWindow ()
	{
		UiMgr.Me.ShowPage(PageTypes.Setup,PageShiftType.AddExclusive);
		CloseMe();
	}

	public void LeftClick ()
	{
		if (isMove)
			return;
		SoundMgr.Me.PlayButtonClick();		
		lastIndex = index;
		// The buttons disable at index 0 and 2, so index stays within 0..2 and each panel set
		// needs at least three children.
		if (--index == 0)
			leftBtn.interactable = false;
		if (index < 2) {
			rightBtn.interactable = true;
		}
		StartCoroutine(Move());
	}

	public void RightClick ()
	{
		if (isMove)
			return;
		SoundMgr.Me.PlayButtonClick();
		lastIndex = index;
		if (++index == 2)
			rightBtn.interactable = false;
		if (index > 0)
			leftBtn.interactable = true;
		StartCoroutine(Move());
	}

	IEnumerator Move ()
	{	
		if (isMove)
			yield break;
		isMove = true;
		// Panels are 600 units apart: stepping from 1 to 2 moves the root from x -600 to -1200
		// over 0.2 s, at y 20.
		Vector2 pos = new Vector2 (lastIndex * -600, index * -600);
		Vector3 smallScale = new Vector3 (0.5f, 0.5f, 1);
		Vector2 myTime = new Vector2 ();
		myTime.y = 0.2f;
		while (myTime.x < myTime.y) {
			myTime.x += Time.deltaTime;
			float LerpRate = myTime.x / myTime.y;
			currRoot.anchoredPosition = new Vector2 (Mathf.Lerp (pos.x, pos.y, LerpRate), 20);
			currChilds [lastIndex].localScale = Vector3.Lerp (Vector3.one, smallScale, LerpRate);
			currChilds [index].localScale = Vector3.Lerp (smallScale, Vector3.one, LerpRate);
			yield return null;
		}
		isMove = false;
	}
}
