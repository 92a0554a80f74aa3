/*
 * Routes in-app purchases and the exit prompt to methods on the current Android activity, passing
 * the names of OnFinishBuy and OnSureExit as the methods to receive the results. A successful
 * purchase runs the static callback; any other result hides the UI waiting indicator.
 */
using UnityEngine;
using System;

public class Unipay :MonoBehaviour {

	private const string SUCCESS_CODE = "0";
	private const string FAILED_CODE = "1";
	private const string OTHER_CODE = "2";
	public static Action callback;

	private static AndroidJavaClass jc;
	private static AndroidJavaObject jo;

    private static string _storeName = "Unipay";

    void Awake()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call ("initApp");
    }

	public static void Pay(int code)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

		// The purchase code and the result handler's name are passed to the activity's buy method.
		jo.Call("buy", code,"OnFinishBuy");
	}

	public static string  GetPath()
	{
        //选择内置存储设备上的储存位置/data/data/{PackageName}/files
        string path = Application.persistentDataPath;
        return path;
	}

	void OnFinishBuy(string result)
	{
		// The result must hold at least two comma-separated fields, since the log reads index 1.
		// The first field is the status code, so "0,5" counts as a success.
		string[] results = result.Split (',');


		Debug.Log ("完成购买:" + results [1] + ",购买结果:" + results [0]);
        if(results[0] == SUCCESS_CODE)
        {
            // With no callback assigned, a success does nothing further and the waiting indicator
            // stays up.
            if (callback != null)
                callback();
        }
        else
        {
            UiMgr.Me.HideWaiting();
        }
	}

	void Update()
	{
		// Each Escape press asks the activity to show its exit prompt.
		if(Input.GetKeyDown(KeyCode.Escape))
        {
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("exit", _storeName ,"OnSureExit");
        }
	}

	void OnSureExit(string result)
	{
		Debug.Log ("OnSureExit = " + result);
		// Only the exact string "true" quits; any other reply keeps the app running.
		if (result == "true")
        {
			Application.Quit();
		}
	}
}
