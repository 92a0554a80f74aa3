/*
 * Drives a run of the game. Start shows loading, waits for DBMgr.LoadData and stops if it failed;
 * otherwise it sets up managers and pages and opens the sign-in page when needed. While the run is
 * not over, Update enters one of three special modes (craze, UFO or bomb) at random each time the
 * distance passes crazeDis, times the active mode with crazeTime, and ends it after its configured
 * duration. Restart, StartOnBomb, Resurgence and GameOver switch pages and reset the cat, track
 * and obstacles. Each run allows one revive, tracked by flagRevived.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMgr : MonoBehaviour
{
    private static GameMgr me;
    /// <summary>
    /// Seconds spent in the current special mode; set to 0 whenever a mode is entered and advanced
    /// by Update while one is active.
    /// </summary>
    private float crazeTime;
    private MissionMgr missionMgr;

    public CamControl cam;
    public ScoreShower score;
    public int MyRank;
    public bool flagShareReward;
    /// <summary>
    /// Counts game overs only while PlayerPrefs has no "Rated" key.
    /// </summary>
    public int GameOverTime;
    /// <summary>
    /// Cleared at every start and restart and set by Resurgence; GameOver offers the Revive page
    /// only while it is false.
    /// </summary>
    private bool flagRevived;

    private bool flagPause;

    /// <summary>
    /// Distance at which the next special mode starts. Each entry multiplies it by crazeFactor and
    /// Restart resets it; with a start of 1000 and a factor of 2, the thresholds run 1000, 2000,
    /// 4000.
    /// </summary>
    private float crazeDis = ConfigMgr.startCrazeDis;

    /// <summary>
    /// Filled with two UFOs by UfoMode(true); when the mode ends, each is sent away and the list is
    /// cleared.
    /// </summary>
    private List<UfoControl> ufoList = new List<UfoControl>();

    public static GameMgr Me { get { return me; } }
    void Awake()
    {
        me = this;
        // Created here in Awake so UiMgr is in the scene before Start calls UiMgr.Me.
        Instantiate(Resources.Load<GameObject>("Prefabs/Pages/UiMgr"));
    }


    IEnumerator Start()
    {
        score = cam.transform.Find("NumRoot").GetComponent<ScoreShower>();
        UiMgr.Me.ShowLoading();
        StrRes.LoadBlockWords();
        // Nothing else is set up until the database has loaded; if loading failed, Start stops
        // here and the rest of setup never runs.
        yield return StartCoroutine(DBMgr.Me.LoadData());
        if (!DBMgr.Me.IsSucceed)
        {
            yield break;
        }

        CatInfoMgr.Me.LoadData();
        RunPlane.Me.Reset();
        UiMgr.Me.IsUnlockBomb();
        yield return StartCoroutine(UiMgr.Me.LoadPages());

        UiMgr.Me.ShowPage(PageTypes.CatchNum, PageShiftType.Add);
        PageCatchNum.Me.FlagLock = true;
        UiMgr.Me.ShowPage(PageTypes.Start, PageShiftType.Add);
        missionMgr = new MissionMgr();
        ObstacleMgr.Me.Init();
        yield return StartCoroutine(PageSignIn.IsSignIn());
        if (!PageSignIn.isSignIn)
        {
            UiMgr.Me.ShowPage(PageTypes.SignIn, PageShiftType.AddExclusive);
        }
    }

    public void GameOver()
    {
        if (!PlayerPrefs.HasKey("Rated"))
        {
            GameOverTime++;
        }

        UiMgr.Me.HideAllPage();
        // The first game over of a run offers a revive. After that, data is saved and the Missions
        // page appears when CheckMission reports more than 0, otherwise the Result page.
        if (!flagRevived)
        {
            UiMgr.Me.ShowPage(PageTypes.Revive, PageShiftType.Add);
        }
        else
        {
            CatInfoMgr.Me.SaveData();
            if (MissionMgr.Me.CheckMission()>0)
            {
                UiMgr.Me.ShowPage(PageTypes.Missions, PageShiftType.Add);
                PageMissions.Me.FlagGameEndShow = true;
            }
            else
            {
                UiMgr.Me.ShowPage(PageTypes.Result, PageShiftType.Add);
            }
        }
        score.PlayEnd();
    }

    /// <summary>
    /// Starts a run directly in the bomb obstacle state with bombStep at 0; crazeDis and crazeTime
    /// keep their current values.
    /// </summary>
    public void StartOnBomb(bool isRestartForest)
    {
        UiMgr.Me.HideAllPage();
        UiMgr.Me.ShowPage(PageTypes.InGame, PageShiftType.Add);
        score.gameObject.SetActive(true);
        score.ScoreRest();
        GuiderMgr.Me.gameObject.SetActive(false);

        CatInfoMgr.Me.ResetData(true);
        CatControl.Instance.Reset();       
        RunPlane.Me.Reset();
        Me.SpdDownView();
        flagRevived = false;
        PageCatchNum.Me.Reset();
        MissionMgr.Me.ResetCounter();
        StartCoroutine(SceneTransition());
        ObstacleMgr.Me.bombStep = 0;
        ObstacleMgr.Me.isBomb = true;
        ObstacleMgr.Me.RestartObstacle();
        if (isRestartForest)
        {
            ObstacleMgr.Me.RestartForest();
        }
        SoundMgr.Me.PlaySpecialBackground(true);

        // One item from ItemCtList[3] starts the run sped up and invincible for sprintTime * 0.01
        // seconds, so a sprintTime of 300 gives 3 seconds; without one, the cat gets 2 seconds.
        if (CatInfoMgr.Me.ItemCtList[3] > 0)
        {
            CatInfoMgr.Me.ItemCtList[3]--;
            CatInfoMgr.Me.SpeedUp();
            StartCoroutine(CatInfoMgr.Me.Invincible(CatInfoMgr.Me.currProperty.sprintTime * 0.01f));
        }
        else
        {
            StartCoroutine(CatInfoMgr.Me.Invincible(2));
        }
    }

    /// <summary>
    /// When start is true the game goes straight into a run; when it is false the game returns to
    /// the Start page with the guider shown and the score hidden.
    /// </summary>
    public void Restart(bool start, bool isRestartForest)
    {
        UiMgr.Me.HideAllPage();
        if (start)
        {
            UiMgr.Me.ShowPage(PageTypes.InGame, PageShiftType.Add);
            score.gameObject.SetActive(true);
            score.ScoreRest();
        }
        else
        {
            UiMgr.Me.ShowPage(PageTypes.Start, PageShiftType.Add);
            score.gameObject.SetActive(false);
        }
        GuiderMgr.Me.gameObject.SetActive(!start);

        CatInfoMgr.Me.ResetData(start);
        CatControl.Instance.Reset();
        RunPlane.Me.Reset();
        Me.SpdDownView();
        flagRevived = false;
        PageCatchNum.Me.Reset();
        MissionMgr.Me.ResetCounter();
        crazeDis = ConfigMgr.startCrazeDis;

        // An active mode is switched off, which itself runs the transition and restarts obstacles
        // and forest, so isRestartForest matters only when no mode is active.
        if (ObstacleMgr.Me.isCraze)
        {
            CrazeMode(false);
        }
        else if (ObstacleMgr.Me.isUfo)
        {
            UfoMode(false);
        }
        else if(ObstacleMgr.Me.isBomb)
        {
            BombMode(false);
        }
        else
        {
            if (isRestartForest)
            {
                StartCoroutine(SceneTransition());
                ObstacleMgr.Me.RestartObstacle();
                ObstacleMgr.Me.RestartForest();
            }
            else
            {
                StartCoroutine(SceneTransition());
                ObstacleMgr.Me.RestartObstacle();
            }
        }

        if (CatInfoMgr.Me.ItemCtList[3] > 0 && start)
        {
            CatInfoMgr.Me.ItemCtList[3]--;
            CatInfoMgr.Me.SpeedUp();
            StartCoroutine(CatInfoMgr.Me.Invincible(CatInfoMgr.Me.currProperty.sprintTime * 0.01f));
        }
        else
        {
            StartCoroutine(CatInfoMgr.Me.Invincible(2));
        }
    }

    public bool FlagRevived { get { return flagRevived; } }
    /// <summary>
    /// Continues the current run after a revive. Setting flagRevived sends the next GameOver to the
    /// results, and the track speed is set again from CatInfoMgr.Me.speed.
    /// </summary>
    public void Resurgence()
    {
        UiMgr.Me.ShowPage(PageTypes.InGame, PageShiftType.Add);
        flagRevived = true;
        score.ScoreRest();

        CatInfoMgr.Me.Rebirth();
        CatControl.Instance.Reset();

        StartCoroutine(CatInfoMgr.Me.Invincible(2));
        RunPlane.Me.ChangeSpeed(CatInfoMgr.Me.speed, 0, 0);
    }

    public void SpdDownView()
    {
        // The camera angle changes only when the cat is not jumping: -30 while the guider is
        // active, -15 otherwise. Distance, fov, speed lines and animation speed are reset every
        // time.
        if (!CatControl.Instance.isJump)
        {
            if (GuiderMgr.Me.gameObject.activeInHierarchy)
            {
                Me.cam.angleY = -30f;
            }
            else
            {
                Me.cam.angleY = -15f;
            }
        }
        cam.distance = 2.7f;
        cam.fov = 120;
        cam.spdLine.Stop();
        CatControl.Instance.animator.speed = 1f;
    }

    public void SpdUpView()
    {
        cam.angleY = 1.25f;
        cam.distance = 1.5f;
        cam.fov = 130;
        cam.spdLine.Play();
        CatControl.Instance.animator.speed = 2.5f;
    }

    /// <summary>
    /// When isCraze is true, this raises crazeDis, restarts crazeTime, speeds the track up for
    /// crazeDuration and hides the grounds; when it is false, the grounds show again. Either way it
    /// restarts obstacles and forest, grants 2 seconds of invincibility and switches the background
    /// sound.
    /// </summary>
    void CrazeMode(bool isCraze)
    {
        print("--------狂热模式---------" + isCraze);
        StartCoroutine(SceneTransition());
        if (isCraze)
        {
            crazeDis *= ConfigMgr.crazeFactor;
            crazeTime = 0;
            RunPlane.Me.ChangeSpeed(CatInfoMgr.Me.speed, ConfigMgr.spdUpValue, ConfigMgr.crazeDuration);
            Me.SpdUpView();
            SoundMgr.Me.PlaySpeedUp();
        }

        for (int i = 0; i < RunPlane.Me.grounds.Length; i++)
        {
            RunPlane.Me.grounds[i].SetActive(!isCraze);
        }

        ObstacleMgr.Me.isCraze = isCraze;
        ObstacleMgr.Me.RestartObstacle();
        ObstacleMgr.Me.RestartForest();
        StartCoroutine(CatInfoMgr.Me.Invincible(2));
        SoundMgr.Me.PlaySpecialBackground(isCraze);
        SoundMgr.Me.PlayEnterCraze();
    }

    void UfoMode(bool isUfo)
    {
        print("--------UFO模式---------" + isUfo);
        if (!isUfo)
        {
            foreach (UfoControl u in ufoList)
            {
                u.ToLeave();
            }
            ufoList.Clear();
        }
        ObstacleMgr.Me.isUfo = isUfo;
        StartCoroutine(SceneTransition());
        if (isUfo)
        {
            UfoControl u = Instantiate(ResourceMgr.Me.Ufo).GetComponent<UfoControl>();
            ufoList.Add(u);
            u = Instantiate(ResourceMgr.Me.Ufo).GetComponent<UfoControl>();
            ufoList.Add(u);
            Debug.Log("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$  UfoCt:" + ufoList.Count);
            crazeDis *= ConfigMgr.crazeFactor;
            crazeTime = 0;
        }
        ObstacleMgr.Me.RestartObstacle();
        ObstacleMgr.Me.RestartForest();
        StartCoroutine(CatInfoMgr.Me.Invincible(2));
        SoundMgr.Me.PlaySpecialBackground(isUfo);
    }

    public void UfoLostSpd()
    {
        foreach (UfoControl u in ufoList)
        {
            u.ToLostSpd();
        }
    }

    void BombMode(bool isBomb)
    {
        print("--------炸弹模式---------" + isBomb);
        StartCoroutine(SceneTransition());
        if (isBomb)
        {
            crazeDis *= ConfigMgr.crazeFactor;
            crazeTime = 0;
            ObstacleMgr.Me.bombStep = 0;
        }
        ObstacleMgr.Me.isBomb = isBomb;
        ObstacleMgr.Me.RestartObstacle();
        ObstacleMgr.Me.RestartForest();
        StartCoroutine(CatInfoMgr.Me.Invincible(2));
        SoundMgr.Me.PlaySpecialBackground(isBomb);
    }

    /// <summary>
    /// Fades the transition overlay's alpha from 1 to 0 over 1.5 seconds, for example to 0.5 at
    /// 0.75 seconds, then hides it.
    /// </summary>
    IEnumerator SceneTransition()
    {
        StartCoroutine(CatControl.Instance.TransitionCatAni());
        UiMgr.Me.transition.gameObject.SetActive(true);
        const float useTime = 1.5f;
        float myTime = 0;
        while (myTime < useTime)
        {
            myTime += Time.deltaTime;
            UiMgr.Me.transition.alpha = 1 - (myTime / useTime);
            yield return null;
        }
        UiMgr.Me.transition.gameObject.SetActive(false);
    }

    void Update()
    {
        if (!CatInfoMgr.Me.IsOver)
        {
            // Random.Range(0, 3) with ints returns 0, 1 or 2, so each mode has an equal chance.
            // Because entering a mode multiplies crazeDis, this check stays false until the
            // distance passes the new threshold.
            if (!CatInfoMgr.Me.isBombMode && RunPlane.Me.currentDis > crazeDis && !CatControl.Instance.isJump)
            {
                switch (Random.Range(0,3))
                {
                    case 0:
                        CrazeMode(true);
                        break;
                    case 1:
                        UfoMode(true);
                        break;
                    default:
                        BombMode(true);
                        break;
                }

                
            }

            // Each mode ends only after its duration has passed and the cat is not jumping, so the
            // exit waits for a landing.
            if (ObstacleMgr.Me.isCraze)
            {
                crazeTime += Time.deltaTime;
                if (crazeTime > ConfigMgr.crazeDuration && !CatControl.Instance.isJump)
                {
                    CrazeMode(false);
                }
            }

            if (ObstacleMgr.Me.isUfo)
            {
                crazeTime += Time.deltaTime;
                if (crazeTime > ConfigMgr.ufoDuration && !CatControl.Instance.isJump)
                {
                    UfoMode(false);
                }
            }

            if (!CatInfoMgr.Me.isBombMode && ObstacleMgr.Me.isBomb)
            {
                crazeTime += Time.deltaTime;
                if (crazeTime > ConfigMgr.bombDuration && !CatControl.Instance.isJump)
                {
                    BombMode(false);
                }
            }
            score.SetScore(RunPlane.Me.currentDis);
        }

    }

    void OnApplicationPause()
    {
        Debug.Log("paused");
        flagPause = !flagPause;
    }

    void OnApplicationQuit()
    {
        // Saves player data and points the first two ground materials back at their textures
        // before quitting.
        CatInfoMgr.Me.SaveData();
        ResourceMgr.Me.groundMaterial[0].mainTexture = ResourceMgr.Me.groundTexture[0];
        ResourceMgr.Me.groundMaterial[1].mainTexture = ResourceMgr.Me.groundTexture[1];
    }
}
