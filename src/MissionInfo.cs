/*
 * Holds one mission's database row. The static dicHost holds the keyword-to-code table that
 * MissionMgr uses to parse Condition and Reward strings into pairs, where X is a code and Y an
 * amount.
 */
using UnityEngine;
using TalroDor;

public class MissionInfo
{
	public int ID;
	public int Position;
	public string Desc;
	public string DescEn;
	public string Condition;
	public string Reward;

	public static StrAnalysis dicHost;
	
	/// <summary>
	/// Runs once, before MissionInfo is first used. MissionMgr reads catch codes 11–21 and strike
	/// codes 26–36 as offsets into per-animal counters, so each block must stay contiguous and
	/// follow the order of the Animal constants.
	/// </summary>
	static MissionInfo()
	{
		dicHost = new StrAnalysis();
		
		dicHost.StrMap.Add ("鱼",0);
		dicHost.StrMap.Add ("无敌",1);
		dicHost.StrMap.Add ("飞行",3);
		dicHost.StrMap.Add ("冲刺",4);
		dicHost.StrMap.Add ("磁铁",2);
		dicHost.StrMap.Add ("分数",10);
		dicHost.StrMap.Add ("抓捕狗",11);	// 0+11
		dicHost.StrMap.Add ("抓捕羊驼",12);
		dicHost.StrMap.Add ("抓捕猴子",13);
		dicHost.StrMap.Add ("抓捕猴赛雷",14);
		dicHost.StrMap.Add ("抓捕猪",15);
		dicHost.StrMap.Add ("抓捕熊猫",16);
		dicHost.StrMap.Add ("抓捕牛",17);
		dicHost.StrMap.Add ("抓捕老虎",18);
		dicHost.StrMap.Add ("抓捕兔子",20);
		dicHost.StrMap.Add ("抓捕地鼠",21);
		dicHost.StrMap.Add ("抓捕河马",19);	// 8+11
		dicHost.StrMap.Add ("使用无敌",22);
		dicHost.StrMap.Add ("使用磁铁",23);
		dicHost.StrMap.Add ("使用飞行",24);
		dicHost.StrMap.Add ("使用冲刺",25);
		dicHost.StrMap.Add ("撞击狗", 26);
		dicHost.StrMap.Add ("撞击羊驼",27);
		dicHost.StrMap.Add ("撞击猴子",28);
		dicHost.StrMap.Add ("撞击猴赛雷",29);
		dicHost.StrMap.Add ("撞击猪",30);
		dicHost.StrMap.Add ("撞击熊猫",31);
		dicHost.StrMap.Add ("撞击牛",32);
		dicHost.StrMap.Add ("撞击老虎",33);
		dicHost.StrMap.Add ("撞击兔子",35);
		dicHost.StrMap.Add ("撞击地鼠",36);
		dicHost.StrMap.Add ("撞击河马",34);	// 8+26
	}
}
