/*
 * Drives the game's UI through a single instance reached by Me. Page prefabs are loaded into
 * PageList by PageTypes index and instantiated on demand. Open pages are tracked in two parallel
 * stacks: pageStack holds the IPage scripts and shiftFlags holds the PageShiftType each page was
 * opened with. The show and hide methods push and pop both stacks together, and the modal mask is
 * shown whenever the top flag is AddExclusive. The load coroutines report progress through
 * LoadRate. The class also runs the timed reward popups, the loading animation with the cat and
 * the startup flow that begins or restarts a run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class UiMgr : MonoBehaviour {
    /// <summary>
    /// Shown only when ConfigMgr.language is 0; cn_objs are shown for any other value.
    /// </summary>
    public GameObject[] en_objs;
    public GameObject[] cn_objs;
    public CanvasGroup transition;//UI切换时的渐变背景
    public GameObject loadingObj;
    public RectTransform loadingImage;
    static private UiMgr me = null;//单件指针
    public GameObject mask;//模态对话框的遮罩层
    public Transform mountTm;//界面挂在处
    public Transform overlayTm;//屏幕信息挂载处
    public GameObject infoTxt;
    public GameObject WaitObj;
    public GameObject buyDialog;
    public GameObject exitDialog;
    public Camera uiCamera;

    static public UiMgr Me { get { return me; } }
    //自定义的界面列表
    private GameObject[] PageList;
    //类型常量
    public const int PtypeRoot = 0;
    public const int PtypeAdd = 1;
    public const int PtypeSwift = 2;
    public const int PtypeUnique = 3;
    public const int PtypeLock = 4;
    public const int PtypeSubPage = 5;
    //页面常量
    public const int PageCastle = 0;//城堡界面
    public const int PagePerson = 1;//猫人界面
    public const int PagePersonDetail = 2;//猫人详细数据
    //界面切换用参数
    private PageTypes newPageEnum;
    private PageShiftType newPageShiftType;
    /// <summary>
    /// Open pages with the current page on top; the show and hide methods keep it at the same depth
    /// as shiftFlags.
    /// </summary>
    private Stack<IPage> pageStack;

    /// <summary>
    /// Progress from 0 to 100 for LoadMainPages and LoadBattlePages; LoadPages instead adds 1 per
    /// page without resetting it.
    /// </summary>
    private int loadRate;
    private Stack<PageShiftType> shiftFlags;

    public GameObject GetItemWnd;
    //游戏用控件
    public GameObject[] ItemList;
    public Text itemNum;
    /// <summary>
    /// GetItemProc keeps its popup open only while this stays true.
    /// </summary>
    private bool flagGetItemShowing;

    public Image catchTex;//捕猎页面 捕猎数量提示
    private bool firstInGame = true;//是否是第一次进入游戏

    /// <summary>
    /// Getter returns the top page, or null when nothing is open; the setter pushes a page rather
    /// than replacing the top one.
    /// </summary>
    public IPage NowPage
    {
        get
        {
            if (pageStack.Count == 0)
            {
                return null;
            }
            return pageStack.Peek();
        }
        set
        {
            pageStack.Push(value);
        }
    }

    /// <summary>
    /// Sets the instance returned by Me, so Me is null until this Awake has run.
    /// </summary>
    void Awake()
    {
        me = this;
        pageStack = new Stack<IPage>();
        shiftFlags = new Stack<PageShiftType>();

        // PageList has 20 slots indexed by (int)PageTypes, and every loader below stays under this
        // bound.
        int pageCount = 20;//界面数量
        PageList = new GameObject[pageCount];

        if (ConfigMgr.language == 0)
        {
            SetObjActive(en_objs, true);
            SetObjActive(cn_objs, false);
        }
        else
        {
            SetObjActive(en_objs, false);
            SetObjActive(cn_objs, true);
        }
    }

    void SetObjActive(GameObject[] objs,bool flag)
    {
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].SetActive(flag);
        }
    }

    /// <summary>
    /// Fills slots 0 and 1 from Pages/ before any of the full loaders run.
    /// </summary>
    public void LoadCover()
    {
        PageList[0] = Resources.Load<GameObject>("Pages/Loading");
        PageList[1] = Resources.Load<GameObject>("Pages/Cover");
    }

    //加载所有页面预设
    public IEnumerator LoadPages()
    {
        // Loads slots 1 through 19 one per frame, replacing the slot 1 prefab set by LoadCover.
        // Each path uses the PageTypes member name, so every enum name in that range needs a
        // prefab under Prefabs/Pages.
        int pageCount = 20;
        for (int pageTypes = 1; pageTypes < pageCount; pageTypes++)
        {
            Debug.Log("LoadPage:" + (PageTypes)pageTypes);
            PageList[pageTypes] = Resources.Load<GameObject>("Prefabs/Pages/" + (PageTypes)pageTypes);
            // loadRate is not reset here, so it ends 19 higher than it started.
            loadRate++;
            yield return null;
        }
    }

    /// <summary>
    /// Splits progress into four steps of 100 / 4 = 25: three global manager prefabs, then page
    /// slots 2 and 3. The five increments total 125, so the clamp and the final assignment hold
    /// LoadRate at 100.
    /// </summary>
    public IEnumerator LoadMainPages()
    {
        int pageCount = 4;
        loadRate = 0;
        int loadPer = 100 / pageCount;

        //预加载全局的资源池
        Instantiate(Resources.Load<GameObject>("Prefabs/ResPool"));
        loadRate += loadPer;
        // Yielding after each load spreads the work over frames, so a screen polling LoadRate can
        // redraw between steps.
        yield return null;

        Instantiate(Resources.Load<GameObject>("Prefabs/PlayerInfo"));
        loadRate += loadPer;
        yield return null;

        Instantiate(Resources.Load<GameObject>("Prefabs/SoundMgr"));
        loadRate += loadPer;
        yield return null;

        for (int pageTypes = 2; pageTypes < pageCount; pageTypes++)
        {
            Debug.Log("LoadPage:" + (PageTypes)pageTypes);
            PageList[pageTypes] = Resources.Load<GameObject>("Prefabs/Pages/" + (PageTypes)pageTypes);
            loadRate += loadPer;
            if (loadRate > 100) loadRate = 100;
            yield return null;
        }
        loadRate = 100;
    }

    //加载游戏用页面
    public IEnumerator LoadBattlePages() {
        int pageCount = 20;
        loadRate = 0;
        // With integer division, loadPer is 100 / ((20 - 5) - 3) = 100 / 12 = 8. The loop covers
        // 15 slots (5 to 19), so without the clamp progress would reach 120.
        int loadPer = 100 / ((pageCount - 5) - 3);//剩余界面加载占总加载的百分之

        for (int pageTypes = 5; pageTypes < pageCount; pageTypes++)
        {
            Debug.Log("LoadPage:" + (PageTypes)pageTypes);

            // The loop stops at the first slot that is already filled and reports 100, leaving
            // every later slot as it is.
            if (PageList[pageTypes] != null)
            {
                loadRate = 100;
                yield return null;
                break;
            }

            // Unlike LoadPages, this loads from Pages/ rather than Prefabs/Pages/.
            PageList[pageTypes] = Resources.Load<GameObject>("Pages/" + (PageTypes)pageTypes);
            loadRate += loadPer;
            if (loadRate > 100)
                loadRate = 100;
            yield return null;
        }
        loadRate = 100;
    }

    public int LoadRate
    {
        get { return loadRate; }
    }

    void Start()
    {
    }

    /// <summary>
    /// Opening the page that is already on top refreshes it instead of stacking a second copy.
    /// Otherwise the target and shift type go into fields that ShowNewPage reads, so they must be
    /// set before it runs.
    /// </summary>
    public void ShowPage(PageTypes p, PageShiftType shift)
    {
        if (p == PageTypes.None)
            return;
        if (NowPage != null && NowPage.PageEnum == p)
        {
            NowPage.RefreshMe();
            return;
        }

        newPageEnum = p;
        newPageShiftType = shift;
        // Shift types not listed here change nothing on the stacks.
        switch (shift)
        {
            case PageShiftType.Add:
            case PageShiftType.AddExclusive:
                ShowNewPage();
                break;
            case PageShiftType.CloseNow:
                HideNowPage();
                ShowNewPage();
                break;
            case PageShiftType.CloseAll:
                HideAllPage();
                ShowNewPage();
                break;
        }
    }

    //打开模态对话框
    private void ShowMask()
    {
        // Reparents the mask under mountTm and moves it to the last sibling, so it draws above the
        // pages already mounted there.
        mask.SetActive(true);
        mask.transform.SetParent(mountTm);
        mask.transform.localPosition = Vector3.zero;

        mask.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Reads newPageEnum and newPageShiftType, which ShowPage sets. The prefab must already be
    /// loaded into PageList at that index, since Unity's Instantiate throws on a null original.
    /// </summary>
    private void ShowNewPage()
    {
        if (newPageShiftType == PageShiftType.AddExclusive)
            ShowMask();
        GameObject go = Instantiate(PageList[(int)newPageEnum]);
        IPage script = go.GetComponent<IPage>();
        // A prefab without an IPage component is still instantiated but is not pushed, so the
        // stacks never track it.
        if (script == null)
            return;
        script.ShowMe();
        script.RefreshMe();
        // The page and its shift type are pushed together so both stacks keep the same depth.
        pageStack.Push(script);
        shiftFlags.Push(newPageShiftType);
    }

    /// <summary>
    /// Moves pageObj to the top of the stack, keeping its own shift flag and the order of the pages
    /// that were above it. Example: A, B, C with C on top and FloatMe(A) gives B, C, A. It only
    /// reorders the stacks, not the displayed objects. pageObj must be on the stack; otherwise the
    /// loop empties pageStack and Peek throws InvalidOperationException.
    /// </summary>
    public void FloatMe(IPage pageObj)
    {
        Stack<IPage> stackTemp = new Stack<IPage>();
        Stack<PageShiftType> shiftTemp = new Stack<PageShiftType>();
        while (pageStack.Peek() != pageObj)
        {
            stackTemp.Push(pageStack.Pop());
            shiftTemp.Push(shiftFlags.Pop());
        }
        pageStack.Pop();
        PageShiftType shift = shiftFlags.Pop();
        // Popping the temporary stacks puts the displaced pages back in their original order.
        while (stackTemp.Count > 0)
        {
            pageStack.Push(stackTemp.Pop());
            shiftFlags.Push(shiftTemp.Pop());
        }
        pageStack.Push(pageObj);
        shiftFlags.Push(shift);
    }

    public void HideNowPage()
    {
        // Reading NowPage on an empty stack gives null, so FlagLock throws NullReferenceException;
        // a locked top page makes the call do nothing.
        if (NowPage.FlagLock)
        {
            return;
        }
        // The popped flag belongs to the page being closed. The mask is then shown again only if
        // the page now on top was also opened exclusively.
        if (shiftFlags.Pop() == PageShiftType.AddExclusive)
            mask.SetActive(false);
        pageStack.Pop().HideMe();
        if (shiftFlags.Count > 0 && shiftFlags.Peek() == PageShiftType.AddExclusive) {
            mask.SetActive(true);
            mask.transform.SetSiblingIndex(mountTm.childCount - 3);
        } else {
            mask.SetActive(false);
        }
    }

    /// <summary>
    /// Closes p wherever it sits in the stack, ignoring FlagLock, and restores the pages above it
    /// in their order. As in FloatMe, p must be on the stack. Afterwards the mask follows the new
    /// top flag.
    /// </summary>
    public void HidePage(IPage p)
    {
        Stack<IPage> stackTemp = new Stack<IPage>();
        Stack<PageShiftType> shiftTemp = new Stack<PageShiftType>();
        while (pageStack.Peek() != p)
        {
            stackTemp.Push(pageStack.Pop());
            shiftTemp.Push(shiftFlags.Pop());
        }
        pageStack.Pop().HideMe();
        shiftFlags.Pop();
        while (stackTemp.Count > 0)
        {
            pageStack.Push(stackTemp.Pop());
            shiftFlags.Push(shiftTemp.Pop());
        }
        if (shiftFlags.Count > 0 && shiftFlags.Peek() == PageShiftType.AddExclusive) {
            mask.SetActive(true);
            mask.transform.SetSiblingIndex(mountTm.childCount - 3);
        } else {
            mask.SetActive(false);
        }
    }

    /// <summary>
    /// Hides every page without FlagLock and keeps the locked ones in their original relative
    /// order. Example: A (locked), B, C (locked), D from bottom to top leaves A, C, and the mask
    /// then depends on the flag C was opened with.
    /// </summary>
    public void HideAllPage()
    {
        Stack<IPage> stackTemp = new Stack<IPage>();
        Stack<PageShiftType> shiftTemp = new Stack<PageShiftType>();
        while (pageStack.Count > 0)
        {
            if (!pageStack.Peek().FlagLock)
            {
                pageStack.Pop().HideMe();
                shiftFlags.Pop();
                continue;
            }
            stackTemp.Push(pageStack.Pop());
            shiftTemp.Push(shiftFlags.Pop());
        }
        while (stackTemp.Count > 0)
        {
            pageStack.Push(stackTemp.Pop());
            shiftFlags.Push(shiftTemp.Pop());
        }
        if (shiftFlags.Count > 0 && shiftFlags.Peek() == PageShiftType.AddExclusive) {
            mask.SetActive(true);            
        } else {
            mask.SetActive(false);
        }
    }


    public void ShowBuyDialog(string _desc,Action<bool> _onFinishBuyEven) {
        // Hands the text and callback to the BuyDialog component; this method does not activate
        // buyDialog itself.
        buyDialog.GetComponent<BuyDialog>().SetDesc(_desc,_onFinishBuyEven);
    }

    void Update()
    {
        // Each Escape press flips the exit dialog between shown and hidden.
        if(Input.GetKeyDown(KeyCode.Escape)) {
            exitDialog.SetActive(!exitDialog.activeSelf);
        }
    }

    public void ShowInfo(string str, Color c, Vector3 p, float inTime)
    {
        
    }

    public void ShowGetItem(GameItem item, int num)
    {
        StartCoroutine(GetItemProc(item, num));        
        SoundMgr.Me.PlayLevelUp();
    }

    /// <summary>
    /// Shows only the ItemList entry whose index equals the item's enum value, so values 0 to 4
    /// pick one icon and any other value hides all five. ItemList needs at least five entries.
    /// </summary>
    private IEnumerator GetItemProc(GameItem item, int ct)
    {
        flagGetItemShowing = true;
        GetItemWnd.SetActive(true);
        StartCoroutine(PlayParticle());

        for (int i = 0; i < 5; ++i)
        {
            if ((int)item == i)
                ItemList[i].SetActive(true);
            else
                ItemList[i].SetActive(false);
        }

        itemNum.text = "x" + ct;
        // x counts unscaled seconds toward y = 1, so the popup lasts about one second even while
        // Time.timeScale is 0.
        Vector2 inTime = new Vector2(0.0f, 1.0f);
        while (inTime.x < inTime.y && flagGetItemShowing)
        {
            inTime.x += Time.unscaledDeltaTime;
            yield return null;
        }
        GetItemWnd.SetActive(false);
    }

    /// <summary>
    /// Runs only while the game is paused, when the particle system would not advance by itself. It
    /// steps the system manually by unscaled time for one second, including children and without
    /// restarting.
    /// </summary>
    IEnumerator PlayParticle()
    {
        if(Time.timeScale != 0)
            yield break;
        ParticleSystem ps = GetItemWnd.GetComponentInChildren<ParticleSystem>();
        Vector2 t = new Vector2(0.0f, 1.0f);
        while (t.x < t.y)
        {
            t.x += Time.unscaledDeltaTime;
            ps.Simulate(Time.unscaledDeltaTime, true, false);
            yield return null;
        }
    }

    public void GetAddCatch(int ct)
    {
        StartCoroutine(GetAddCatchProc(ct));
        SoundMgr.Me.PlayLevelUp();
    }

    /// <summary>
    /// Uses the same popup as GetItemProc but hides all item icons and shows catchTex instead. It
    /// ignores flagGetItemShowing and always runs the full second.
    /// </summary>
    private IEnumerator GetAddCatchProc(int ct)
    {
        GetItemWnd.SetActive(true);
        catchTex.gameObject.SetActive(true);
        StartCoroutine(PlayParticle());
        for (int i = 0; i < 5; ++i)
        {
            ItemList[i].SetActive(false);
        }
        itemNum.text = "x" + ct;
        Vector2 inTime = new Vector2(0.0f, 1.0f);
        while (inTime.x < inTime.y)
        {
            inTime.x += Time.unscaledDeltaTime;
            // PingPong(x * 12, 2) goes from 0 to 2 and back every 1/3 second, so the scale swings
            // between 1 and 3 about three times. Example: x = 0.1 gives PingPong(1.2, 2) = 1.2 and
            // a scale of 2.2.
            catchTex.transform.localScale = Vector3.one * (Mathf.PingPong(inTime.x * 12, 2.0f) + 1.0f);
            yield return null;
        }
        catchTex.gameObject.SetActive(false);
        GetItemWnd.SetActive(false);
    }

    public void ShowWaiting()
    {
        WaitObj.SetActive(true);
    }

    public void HideWaiting()
    {
        WaitObj.SetActive(false);
    }

    public void ShowLoading()
    {
        // Adds the Player layer bit to the UI camera's culling mask so the cat renders on the
        // loading screen; LoadingAni clears that bit at the end. The cat is turned and placed at
        // LoadingAni's start position first.
        loadingObj.SetActive(true);
        //开启猫摄像机
        uiCamera.cullingMask |= 1 << (LayerMask.NameToLayer("Player"));

        CatControl.Instance.transform.eulerAngles = new Vector3(0, 90, 0);
        CatControl.Instance.transform.position = new Vector3(-1.8f, -0.88f, -2f);
        
        StartCoroutine(LoadingAni());
    }
    
    /// <summary>
    /// Runs for 8 seconds of scaled time, so it does not advance while timeScale is 0. rate grows
    /// from 0 to 1, widening the bar through anchorMax.x and moving the cat along a straight line.
    /// Example: after 4 s, rate is 0.5, anchorMax.x is 0.5 and the cat is at x = 0.
    /// </summary>
    private IEnumerator LoadingAni()
    {
        Vector3 startPos = new Vector3(-1.8f, -0.88f, -2f);
        Vector3 endPos = new Vector3(1.8f, -0.88f, -2f);

        Vector2 myTime = new Vector2(0.0f, 8.0f);
        while (myTime.x < myTime.y)
        {
            myTime.x += Time.deltaTime;
            float rate = myTime.x / myTime.y;
            loadingImage.anchorMax = new Vector2(rate, 1.0f);
            CatControl.Instance.transform.position = startPos + (endPos - startPos) * rate;
            yield return null;
        }
        // Clears only the Player bit and leaves the rest of the mask unchanged.
        uiCamera.cullingMask &= ~(1 << (LayerMask.NameToLayer("Player")));
        loadingObj.SetActive(false);
        
        CatControl.Instance.Reset();
        GuiderMgr.Me.enabled = true;        
        if (ConfigMgr.showCover)
        {
            startupObj.SetActive(true);
        }
    }

    public GameObject startupObj;
    public Button bombBtn;

    /// <summary>
    /// Without the FirstPlayEnd preference, it opens the newbie guide page and resets the cat,
    /// track, catch count and obstacles. With the preference set, the first call after launch only
    /// clears firstInGame, and every later call restarts the run through GameMgr.
    /// </summary>
    public void CloseStartup()
    {
        startupObj.SetActive(false);
        if (!PlayerPrefs.HasKey("FirstPlayEnd"))
        {
            if(PageSignIn.Me) PageSignIn.Me.CloseMe();
            PageStart.Me.CloseMe();
			GuiderMgr.Me.gameObject.SetActive(false);
			ShowPage(PageTypes.NewbieGuide, PageShiftType.Add);
            //重置游戏信息
            CatInfoMgr.Me.ResetData(false);
            CatControl.Instance.Reset();
            RunPlane.Me.Reset();
            GameMgr.Me.SpdDownView();
            //跑道重置
            PageCatchNum.Me.Reset();
            ObstacleMgr.Me.RestartObstacle();
        }
        else
        {
            if (firstInGame)
            {
                firstInGame = false;
            }
            else
            {
				GuiderMgr.Me.gameObject.SetActive(false);
				GameMgr.Me.Restart(false, false);
            }
        }
    }
    
    public void StartGame(bool isBomb)
    {
        // Bomb mode is set before CloseStartup, so any restart it triggers already sees the chosen
        // mode.
        CatInfoMgr.Me.isBombMode = isBomb;
        CloseStartup();
    }

    //解锁炸弹
    public void IsUnlockBomb()
    {
        // Enables the bomb button only when bestScore is above 5000 (exactly 5000 does not count);
        // nothing here disables it again.
        if(CatInfoMgr.Me.bestScore > 5000)
        {
            bombBtn.interactable = true;
        }
    }
}
