/// <summary>
/// MissionInfo's codes: animals in MissionMgr's Animal order.
/// </summary>
public enum MissionKeyword
{
    StageScore = 10,
    /// <summary>
    /// Catch codes run from 11 to 21, so CatchMouse is 21.
    /// </summary>
    CatchDog = 11,
    CatchAlpaca,
    CatchMonkey,
    CatchMonkeyGranade,
    CatchPig,
    CatchPanda,
    CatchBull,
    CatchTiger,
    CatchHippo,
    CatchRabbit,
    CatchMouse,
    UseInvincibility = 22,
    UseAttract,
    UseFly,
    UseSprint,
    /// <summary>
    /// Each Strike code is its Catch code plus 15; for example, StrikeDog is 26 and CatchDog is 11.
    /// </summary>
    StrikeDog = 26,
    StrikeAlpaca,
    StrikeMonkey,
    StrikeMonkeyGranade,
    StrikePig,
    StrikePanda,
    StrikeBull,
    StrikeTiger,
    StrikeHippo,
    StrikeRabbit,
    StrikeMouse
}
