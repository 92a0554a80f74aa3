/*
 * Base for UI pages. Awake calls InitMe, which mounts the page under UiMgr.Me.mountTm, records its
 * size and clears the flags; Update then calls UpdateMe each frame for subclasses. ShowMe
 * activates the page once, while HideMe clears the shown flag and, by default, destroys the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Page : MonoBehaviour, IPage
{
    bool flagLock;
    protected RectTransform rttm;
    protected Vector2 baseSize;

    protected bool flagShown;
    protected float timeShow;
    protected float timeHide;

    public virtual PageTypes PageEnum
    {
        get
        {
            return PageTypes.None;
        }
    }


    public bool FlagLock
    {
        get
        {
            return flagLock;
        }

        set
        {
            flagLock = value;
        }
    }

    public bool FlagShown
    {
        get
        {
            return flagShown;
        }
    }

    public void FloatMe()
    {
        rttm.SetAsLastSibling();
        UiMgr.Me.FloatMe(this);
    }

    /// <summary>
    /// Overrides of InitMe must call base.InitMe so rttm is set before they use it.
    /// </summary>
    private void Awake()
    {
        InitMe();
    }

    private void Update()
    {
        SizeUpdate();
        UpdateMe();
    }

    public virtual void UpdateMe()
    {
        
    }

    protected virtual void InitMe()
    {
        rttm = GetComponent<RectTransform>();
        rttm.SetParent(UiMgr.Me.mountTm);
        rttm.localScale = Vector3.one;
        rttm.localPosition = Vector3.zero;
        // baseSize is read before the offsets are zeroed, so it keeps the prefab's own size.
        baseSize = rttm.sizeDelta;
        flagShown = false;
        flagLock = false;
        // Zero offsets put the rect's edges exactly on its anchors.
        rttm.offsetMax = Vector2.zero;
        rttm.offsetMin = Vector2.zero;
    }

    public virtual void LoadMe()
    {

    }

    public virtual void ShowMe()
    {
        if (!flagShown)
        {
            gameObject.SetActive(true);
            flagShown = true;
        }
    }

    public virtual void HideMe()
    {
        flagShown = false;
        HideAniEndCall();
    }

    public void CloseMe()
    {
        UiMgr.Me.HidePage(this);
        SoundMgr.Me.PlayButtonClick();
    }

    public virtual void RefreshMe()
    {

    }

    protected void SizeUpdate()
    {
        
    }


    protected virtual void ShowAniEndCall()
    {
        flagShown = true;
    }

    /// <summary>
    /// The default hide destroys the page, so showing it again needs a new instance unless a
    /// subclass overrides this.
    /// </summary>
    protected virtual void HideAniEndCall()
    {
        Destroy(gameObject);
    }
}
