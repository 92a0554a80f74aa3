using UnityEngine;

/// <summary>
/// Static tuning values shared across the game; the const values are compiled into the code that
/// uses them.
/// </summary>
public class ConfigMgr
{
	// 中/英
	public static int language = 1; //default
	// 启动封面显示
	public static bool showCover = true;
	// 跑道宽度
	public const float width = 12;
	// 跑道条数
	public const int runwayNumber = 5;
	// 动物
	public const int animalCt = 11;
	// 道具
	public const int itemCt = 4;
	// 障碍出现的位置
	// X轴偏移
	public const float xOffset = 0;
	// 且Y轴偏移，设置与悬浮障碍物Y轴一样，不起冲突
	public const float yOffset = 0.05f;
	// 生成起始位置，Z轴偏移
	public const float zOffset = -1 * 40;
	// 间隔距离
	public const float interval = 5;
	// 障碍物长度
	public const float obstacleLength = 10;
	// 障碍树出现的位置
	// 生成树时使用，存在误差，导致两边并不等
	public const float forestX = 0;
	// 且Y轴偏移，设置与悬浮障碍物Y轴一样，不起冲突
	public const float forestY = 0;
	// 出现位置
	public const float forestZ = -1 * 50;
	// 间隔
	public const float forestInterval = 0;
	// 树林长度
	public const float forsetLength = 20;
	// 加速效果
	public const float spdUpValue = 8f;
	// 加速持续时间
	public const float spdUpDuration = 2f;
	// 简单与中等状态切换距离
	public const float easyNormalDis = 600;
	// 中等与困难状态切换距离
	public const float normalHardDis = 1500;
	// 新手引导个数
	public const int guiderNum = 3;
	// 简单状态下障碍物数量
	public const int easyNum = 25;
	// 中等状态下障碍物数量
	public const int normalNum = 20;
	// 困难状态下障碍物数量
	public const int hardNum = 10;
	// 疯狂状态下障碍物数量
	public const int crazeNum = 5;
	// ufo状态下障碍物数量
	public const int ufoNum = 10;
	// 延续
	public const int easyBombNum = 3;
	// 延续
	public const int normalBombNum = 4;
	// 延续
	public const int hardBombNum = 3;
	// 障碍物基准速度
	public const float baseObstacleSpeed = 0;
	// 障碍物转弯一圈需要时间
	public const float obstacleTurnTime = 1f;
	// 金币转弯一圈时间
	public const float moneyTurnTime = 0.3f;
	// 简单时转弯概率
	public const float easyTurnProbability = 0.3f;
	// 中等时转弯概率
	public const float normalTurnProbability = 0.4f;
	// 困难时转弯概率
	public const float hardTurnProbability = 0.5f;
	// 出现必吃动物概率CD
	public const float catchCD = 20;
	// 疯狂状态触发距离
	public const float startCrazeDis = 500;
	// 疯狂状态影响系数
	public const float crazeFactor = 2.5f;
	// 疯狂状态持续时间
	public const float crazeDuration = 10;
	// 火箭状态持续时间
	public const float bombDuration = 15;
	// 当前无用
	public const float ufoDuration = 15;
	// 无尽模式为 0 ,目标模式为 1 
	public const int modeType = 0;
	// 排行榜地址
	public static string rankUrl = "http://203.0.113.10/CatRunRanking.php";
	// 火箭模式排行榜地址
	public static string bombRankUrl = "http://203.0.113.10/CatRunBombRanking.php";
	// 网络时间地址
	public static string timeUrl = "http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1";

}
