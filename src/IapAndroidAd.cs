/*
 * Shows ads through the Android activity and hands the outcome back to a one-shot callback. showAd
 * stores the request index and callback in static fields and then calls the activity's showAd.
 * onAdComplete takes a comma-separated "index,result" string, calls the callback and clears it.
 * Awake keeps the object across scene loads and requests a banner.
 */
using UnityEngine;
using System;

public class IapAndroidAd : MonoBehaviour
{
    /// <summary>
    /// -1 means no indexed request, so onAdComplete reports false.
    /// </summary>
    static int mAdIndex = 0;
    static Action<bool> OnFinishBuyEvent;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        showAd(AdType.AD_TYPE_BANNER);
    }

    static AndroidJavaObject AndroidActivity()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo;
    }

    public static void showAd(AdType _type, int _index = -1, Action<bool> _onFinishBuyEven = null)
    {
        Debug.LogError("showAd(AdType "+_type+",_index "+_index+",_onFinishBuyEven "+_onFinishBuyEven+")");
        // A newer call overwrites any pending request, and the earlier callback is dropped without
        // being called.
        mAdIndex = _index;
        Debug.LogError("0");
        OnFinishBuyEvent = _onFinishBuyEven;
        Debug.LogError("1");

        AndroidActivity().Call("showAd", (int)_type, _index);

        Debug.LogError("2");
        UiMgr.Me.HideWaiting();
        Debug.LogError("3");
    }

    public void onAdComplete(string _value)
    {
        Debug.LogError("onAdComplete(string " + _value + ")");
        string[] _data = _value.Split(',');
        Debug.LogError("_data.Length = " + _data.Length);
        for (int i = 0; i < _data.Length; i++)
        {
            Debug.LogError("_data[" + i + "] = " + _data[i]);
        }
        Debug.LogError("mAdIndex " + mAdIndex);
        Debug.LogError("OnFinishBuyEvent " + OnFinishBuyEvent);
        if (OnFinishBuyEvent != null)
        {
            // With mAdIndex 3, "3,1" gives true, while "3,0" or "2,1" gives false.
            if (int.Parse(_data[0]) != -1 && mAdIndex != -1 && int.Parse(_data[0]) == mAdIndex)
            {
                OnFinishBuyEvent(int.Parse(_data[1]) == 1 ? true : false);
            }
            else
            {
                OnFinishBuyEvent(false);
            }
            UiMgr.Me.HideWaiting();
            // Clearing the callback makes it fire at most once per showAd.
            OnFinishBuyEvent = null;
        }
        
    }
    
}
