/*
 * Runs the first-play tutorial as a numbered step machine. Steps 0 to 5 each pause the game with
 * Time.timeScale = 0 and show a tip. Steps 0, 4 and 5 enable the button. Steps 1 to 3 disable it,
 * loop a hand gesture and wait for the matching swipe, which Update reads only while paused and
 * Execute turns into a move before resuming time. All waits use unscaled time, because scaled time
 * stands still while paused. Step 6 stores the FirstPlayEnd key, closes the page and restarts the
 * game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PageNewbieGuide : Page {
    static PageNewbieGuide me;
    public static PageNewbieGuide Me { get { return me; } }

    public GameObject tipObj;
    public Text content;
    public RectTransform arrow, hand;
    public Sprite[] handSprites;
    public Image handImage;
    public Button btn;

    public Image flagFish;
    
    /// <summary>
    /// Indexed by step, one tip for each of steps 0 to 5. enTips keeps the same order and is used
    /// when ConfigMgr.language is 0.
    /// </summary>
    string[] tips = new string[] { "欢迎来到我（盒子猫）的世界，接下来我会教你如何操作。", "点住屏幕向左滑动，就能向左移动一格。", "点住屏幕向右滑动，就能向右移动一格。", "看到前面那只动物了吗？当出现绿色标志时，点住屏幕向上滑动，就能捕获它当坐骑咯。", "刚刚吃到路上的鱼了吗？对，就是它，它可以在商店里对属性进行升级和购买道具，一定要多多吃它哦！", "基础教学就到这里，其他还有使用道具，升级属性等功能，自己慢慢试试哦，祝玩得开心！" };
    string[] enTips = new string[] { "Welcome to my world,Next I will teach you how to play.", "Slide to the left,You can move to the left one.", "Slide to the right,You can move to the right one.", "Can you see the animal in front，When the green flag,Slide to the up,Will be catch and ride it.", "Has touch the fish on the road？Yes,it is,It can be in the store to upgrade the property and buy items." , "Basic teaching is over,and use item,upgrade property...try it youself,Have a good time!" };
    int step = 0;

    Vector2 startPos, endPos;
    [HideInInspector]
    public bool stepCatchAnimal = false;

    [HideInInspector]
    public Obstacle fish;
    /// <summary>
    /// fishAni holds the blinking marker from step 4 so that step 5 can stop it. coroutine holds
    /// the hand gesture, which Execute stops once the swipe is done.
    /// </summary>
    Coroutine fishAni, coroutine;

    /// <summary>
    /// 页面初始化
    /// </summary>
    protected override void InitMe() {
        base.InitMe();
        me = this;
        StartCoroutine(NextStep());
    }

    private void Update() {
        // Swipes are read only while a tip has paused the game, so swipes made during normal play
        // are ignored here.
        if (Time.timeScale != 0) {
            return;
        }
        //判断触摸输入，如果不存在触摸设备那么不检测
        if (Input.touchCount > 0) {
            //记录第一只手的触摸动作
            Touch tempTouch = Input.GetTouch(0);

            //触摸动作的开始
            if (tempTouch.phase == TouchPhase.Began) {
                //按下的点
                startPos = tempTouch.position;
            }
            //触摸动作的结束
            if (tempTouch.phase == TouchPhase.Ended) {
                endPos = tempTouch.position;
                MoveJudge();
            }
        }
    }

    /// <summary>
    /// 判断滑动方向
    /// </summary>
    void MoveJudge() {
        Vector2 touchMoveDirection = endPos - startPos;

        // Swipes of 10 pixels or less are ignored. The larger axis then picks the direction, so
        // (-60, 20) counts as a left swipe. A mainly downward swipe does nothing.
        if (touchMoveDirection.sqrMagnitude > 10 * 10) {
            if (Mathf.Abs(touchMoveDirection.x) > Mathf.Abs(touchMoveDirection.y)) {
                if (touchMoveDirection.x < 0) {
                    Execute(0);
                } else {
                    Execute(1);
                }
            } else {
                if (touchMoveDirection.y > 0) {
                    Execute(2);
                }
            }
        }
    }

    /// <summary>
    /// 0 left, 1 right, 2 up
    /// </summary>
    /// <param name="code"></param>
    void Execute(int code) {
        // Each direction acts only at its own step: left at 1, right at 2, up at 3. A match stops
        // the gesture, resumes time, hides the tip and performs the move.
        if (code == 0 && step == 1) {
            if (coroutine != null) {
                StopCoroutine(coroutine);
            }
            Time.timeScale = 1;
            tipObj.SetActive(false);
            arrow.gameObject.SetActive(false);
            hand.gameObject.SetActive(false);
            CatControl.Instance.Turn(true);
        }

        if (code == 1 && step == 2) {
            if (coroutine != null) {
                StopCoroutine(coroutine);
            }
            Time.timeScale = 1;
            tipObj.SetActive(false);
            arrow.gameObject.SetActive(false);
            hand.gameObject.SetActive(false);
            CatControl.Instance.Turn(false);
        }

        if (code == 2 && step == 3) {
            if (coroutine != null) {
                StopCoroutine(coroutine);
            }
            Time.timeScale = 1;
            tipObj.SetActive(false);
            arrow.gameObject.SetActive(false);
            hand.gameObject.SetActive(false);
            // Uses the obstacle that WaitAnimal waited for, so canJumpObstacle is already set by
            // the time step 3 shows its tip.
            CatControl.Instance.IsJump(CatControl.Instance.canJumpObstacle.GetComponent<Rigidbody>());
        }
    }

    public void Next() {
        step++;
        StartCoroutine(NextStep());
    }

    IEnumerator NextStep() {
        switch (step) {
            case 0:
                // The delays before steps 0, 2 and 4 let play run on for a moment before the game
                // is paused for the tip.
                yield return StartCoroutine(WaitTime(1f));
                Time.timeScale = 0;
                btn.interactable = true;
                if(ConfigMgr.language == 0) {
                    content.text = enTips[step];
                } else {
                    content.text = tips[step];
                }
                tipObj.gameObject.SetActive(true);
                break;
            case 1:
                Time.timeScale = 0;
                btn.interactable = false;
                if (ConfigMgr.language == 0) {
                    content.text = enTips[step];
                } else {
                    content.text = tips[step];
                }
                tipObj.gameObject.SetActive(true);
                coroutine = StartCoroutine(MoveAni());
                break;
            case 2:
                yield return StartCoroutine(WaitTime(1.5f));
                Time.timeScale = 0;
                btn.interactable = false;

                if (ConfigMgr.language == 0) {
                    content.text = enTips[step];
                } else {
                    content.text = tips[step];
                }
                tipObj.gameObject.SetActive(true);
                coroutine = StartCoroutine(MoveAni());
                break;
            case 3:
                // This is not yielded, so NextStep ends at once; the tip appears only when
                // canJumpObstacle becomes set.
                StartCoroutine(WaitAnimal());
                break;
            case 4:
                yield return StartCoroutine(WaitTime(0.4f));
                Time.timeScale = 0;
                btn.interactable = true;

                if (ConfigMgr.language == 0) {
                    content.text = enTips[step];
                } else {
                    content.text = tips[step];
                }
                tipObj.gameObject.SetActive(true);
                fishAni = StartCoroutine(FishAni());
                break;
            case 5:
                // Expects fishAni to have been started in step 4. The marker is hidden here
                // because stopping the coroutine leaves it on screen.
                StopCoroutine(fishAni);
                flagFish.gameObject.SetActive(false);
                Time.timeScale = 0;
                btn.interactable = true;

                if (ConfigMgr.language == 0) {
                    content.text = enTips[step];
                } else {
                    content.text = tips[step];
                }
                tipObj.gameObject.SetActive(true);
                break;

            case 6:
                // Time is resumed before the wait, though WaitTime uses unscaled time either way.
                // Clearing me afterwards leaves Me null once the page closes.
                PlayerPrefs.SetInt("FirstPlayEnd", 0);
                Time.timeScale = 1;
                yield return StartCoroutine(WaitTime(0.5f));
                CloseMe();
                me = null;
                GameMgr.Me.Restart(false ,false);
                break;
        }
    }

    IEnumerator FishAni() {
        // Maps the fish's world-space bounds centre to a screen point with the main camera, then
        // into the UI camera's world space. It then zeroes the local z so the marker sits on the
        // canvas plane.
        Vector3 pos = fish.r.bounds.center;

        pos = Camera.main.WorldToScreenPoint(pos);
        pos = UiMgr.Me.uiCamera.ScreenToWorldPoint(pos);
        flagFish.transform.position = pos;
        pos = flagFish.transform.localPosition;
        pos.z = 0;
        flagFish.transform.localPosition = pos;
        flagFish.gameObject.SetActive(true);
        while (true) {
            Vector2 t = new Vector2(0, 0.5f);
            while (t.x < t.y) {
                t.x += Time.unscaledDeltaTime;
                // rate goes 1 to 0 to 1 over each 0.5 s cycle; at t.x = 0.25 it is 0, so the
                // marker blinks out and back twice a second. The outer loop only ends when step 5
                // stops the coroutine.
                float rate = Mathf.Abs(((t.x / t.y) * 2) - 1);
                flagFish.canvasRenderer.SetAlpha(rate);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Counts unscaled time, so it still finishes while Time.timeScale is 0, where WaitForSeconds
    /// would never complete.
    /// </summary>
    IEnumerator WaitTime(float f) {
        float t = 0;
        while (t < f) {
            t += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    IEnumerator WaitAnimal() {
        // Polls every frame until CatControl reports an obstacle in canJumpObstacle, then shows
        // the step 3 tip the same way the other steps do.
        while (!CatControl.Instance.canJumpObstacle) {
            yield return null;
        }

        Time.timeScale = 0;
        btn.interactable = false;

        if (ConfigMgr.language == 0) {
            content.text = enTips[step];
        } else {
            content.text = tips[step];
        }
        tipObj.gameObject.SetActive(true);
        coroutine = StartCoroutine(MoveAni());
    }

    IEnumerator MoveAni() {
        // These locals shadow the swipe fields, so the animation never disturbs the recorded touch
        // positions.
        Vector2 startPos = Vector2.zero, endPos = Vector2.zero;
        switch (step) {
            case 1:
                // For each step, the arrow is turned to the swipe direction (180 for left, 0 for
                // right, 90 for up) and the hand path is set in anchored units.
                arrow.localEulerAngles = new Vector3(0, 0, 180);
                arrow.anchoredPosition = new Vector2(100, 0);
                startPos = new Vector2(0, 0);
                endPos = new Vector2(-500, 0);
                break;

            case 2:
                arrow.localEulerAngles = Vector3.zero;
                arrow.anchoredPosition = new Vector2(-100, 0);
                startPos = new Vector2(0, 0);
                endPos = new Vector2(500, 0);
                break;

            case 3:
                arrow.localEulerAngles = new Vector3(0, 0, 90);
                arrow.anchoredPosition = new Vector2(200, -200);
                startPos = new Vector2(200, -100);
                endPos = new Vector2(200, 400);
                break;
        }
        arrow.gameObject.SetActive(true);
        hand.gameObject.SetActive(true);

        // Loops until Execute stops it. Each cycle is a 0.2 s slide shaped by GuiderMgr's
        // slideCurve, a 0.5 s rest, a jump back to the start and another 0.5 s, about 1.2 s in
        // all.
        while (true) {
            handImage.sprite = handSprites[1];
            float myTime = 0;
            float useTime = 0.2f;
            while (myTime < useTime) {
                myTime += Time.unscaledDeltaTime;
                float rate = GuiderMgr.Me.slideCurve.Evaluate(myTime / useTime);
                hand.anchoredPosition = Vector2.Lerp(startPos, endPos, rate);
                yield return null;
            }
            handImage.sprite = handSprites[0];
            yield return StartCoroutine(WaitTime(0.5f));
            hand.anchoredPosition = startPos;
            yield return StartCoroutine(WaitTime(0.5f));

        }
    }
}
