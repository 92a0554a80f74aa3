/*
 * A confirm dialog: Exit quits, and Cancel resumes time only when no add-catch page or newbie
 * guide exists.
 */
using UnityEngine;


using UnityEngine.UI;



public class PageExitGame : Page

{

    /// <summary>

    /// 退出游戏

    /// </summary>

    public void Exit()

    {

        Application.Quit();

    }



    /// <summary>

    /// 取消

    /// </summary>

    public void Cancel()

    {
        if (!PageAddCatch.Instance && !PageNewbieGuide.Me)
            Time.timeScale = 1f;
        CloseMe();

    }

}
