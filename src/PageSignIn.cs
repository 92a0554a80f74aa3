/*
 * Daily sign-in page. InitMe fills each reward slot from DBMgr.Me.signInInfo and ticks the slots
 * already claimed. It then waits for IsSignIn to decide whether the button is usable. IsSignIn
 * fetches the time from ConfigMgr.timeUrl through GetNetTime, run on a helper "_NetTime" object,
 * and compares it with the stored last sign-in time. SingIn grants the next reward and stores the
 * new count along with that network time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class PageSignIn : Page
{
	static PageSignIn me;
	public static PageSignIn Me
	{
		get{ return me; }
	}
	public Image[] icons;
	public Image[] flags;
	public Text[] numbers;
	public Button signInBtn;
	public Image deactivate;
	public GameObject[] en_objs;
	public GameObject[] cn_objs;

	static string signInTime = string.Empty;
	static MonoBehaviour netTimeMono;
	public static bool isSignIn;
	static bool isError;
	static DateTime netTime;

	protected override void InitMe()
	{
		me = this;
		base.InitMe ();
		if (!CatInfoMgr.Me.IsOver || PageNewbieGuide.Me)
			CloseMe ();

		if (ConfigMgr.language == 0) {
			SetObjActive(en_objs,true);
			SetObjActive(cn_objs,false);
		} else {
			SetObjActive(en_objs,false);
			SetObjActive(cn_objs,true);
		}
		
		List<SignInInfo> list = DBMgr.Me.signInInfo;
		for (int i = 0; i < list.Count; i++) {
			// signInNum is 1-based, so the reward with signInNum 1 fills slot 0.
			int index = list[i].signInNum - 1;
			icons[index].sprite = ResourceMgr.Me.itemIcons[list[i].itemType];
			numbers[index].text = "x" + list[i].number;
			// With signInCount 3, slots 0 to 2 show their tick and later slots don't.
			if (index < CatInfoMgr.Me.signInCount)
				flags[index].enabled = true;
			else
				flags[index].enabled = false;
		}
		StartCoroutine(SetBtnActive());
	}

	void SetObjActive(GameObject[] objs,bool flag)
	{
		for (int i = 0; i < objs.Length; i++) {
			objs [i].SetActive (flag);
		}
	}

	IEnumerator SetBtnActive()
	{
		yield return StartCoroutine(IsSignIn ());
		if (!isSignIn) {
			signInBtn.interactable = true;
			deactivate.enabled = false;
		} else {
			signInBtn.interactable = false;
			deactivate.enabled = true;
		}
	}

	public void SingIn()
	{
		// The count read before the increment is the index of the reward to give: count 2 grants
		// slot 2 and stores 3.
		int rewardIndex = CatInfoMgr.Me.signInCount;
		CatInfoMgr.Me.signInCount++;
		SaveSignInCount(CatInfoMgr.Me.signInCount);
		flags[rewardIndex].enabled = true;
		signInBtn.interactable = false;
		deactivate.enabled = true;

		List<SignInInfo> list = DBMgr.Me.signInInfo;
		CatInfoMgr.Me.GetItem((GameItem)list[rewardIndex].itemType, list[rewardIndex].number);
	}

	void SaveSignInCount(int num)
	{
		// After the seventh sign-in the count wraps to 0, in memory and stored, so the next day
		// starts the cycle again even without a restart.
		if (num >= 7)
			num = 0;
		CatInfoMgr.Me.signInCount = num;
		PlayerPrefs.SetInt("signInCount", num);

		// The value stored is the network time from the last IsSignIn run, not the device clock,
		// written as a ToBinary long in text.
		signInTime = netTime.ToBinary().ToString();
		PlayerPrefs.SetString("signInTime",signInTime);
	}

	public static IEnumerator IsSignIn()
	{
		// With no network, or when GetNetTime sets isError below, the player counts as already
		// signed in, so the button stays disabled.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			isSignIn = true;
			yield break;
		}
		if (!netTimeMono) {
			GameObject go = new GameObject ("_NetTime");
			netTimeMono = go.AddComponent<NetTimeMono> ();
		}
		yield return netTimeMono.StartCoroutine (GetNetTime ());
		if (isError){
			isSignIn = true;
			yield break;
		}
		if (signInTime == string.Empty)
			signInTime = PlayerPrefs.GetString("signInTime");
		if (signInTime == string.Empty) {
			isSignIn = false;
			yield break;
		}
		
		DateTime lastTime = DateTime.FromBinary(Convert.ToInt64(signInTime));
		DateTime nowTime = netTime;
		print(lastTime.ToString()+"@@@@@@@@@@@@@@"+netTime.ToString());
		TimeSpan span = nowTime - lastTime;
		// A gap of a whole day or more allows sign-in. Otherwise a later day, month or year does:
		// last 23:00 on the 4th and now 08:00 on the 5th give span.Days 0, but Day 5 > 4, so
		// isSignIn is false.
		if (span.Days > 0) {
			isSignIn = false;
			yield break;
		} else {
			if (nowTime.Day > lastTime.Day || nowTime.Month > lastTime.Month || nowTime.Year > lastTime.Year) {
				isSignIn = false;
				yield break;
			} else {
				isSignIn = true;
			}
		}
	}

	static IEnumerator GetNetTime()
	{
		WWW www = new WWW(ConfigMgr.timeUrl);
		float t = 0;
		// The request is given up after about 5 seconds of frame time and treated as an error.
		while (!www.isDone) {
			t+=Time.deltaTime;
			if(t>5)
			{
				isError = true;
				yield break;
			}
			yield return null;
		}
		if (www.error != null) {
			isError = true;
			Debug.LogError(www.error);
		} else {
			isError = false;
			DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime
				(new DateTime(1970, 1, 1));
			// Ten characters from the third one on are read as Unix seconds; the seven appended
			// zeros turn them into 100-ns ticks, which are added to the local-time 1970 epoch.
			long lTime = long.Parse(www.text.Substring(2, 10) + "0000000");
			TimeSpan toNow = new TimeSpan(lTime);
			netTime = dtStart.Add(toNow);
		}
	}

	// The _NetTime object's own behaviour, which runs GetNetTime; Unity adds no bare MonoBehaviour.
	class NetTimeMono : MonoBehaviour
	{
	}
}
