/*
 * Holds fixed English and Chinese display strings for upgrade stats, items and a finished-mission
 * message, plus a list of block words. Each cn_ field mirrors the unprefixed field of the same
 * name. blockWords stays null until LoadBlockWords fills it from a text resource.
 */
using UnityEngine;
using System.Collections.Generic;

public class StrRes {

	public static readonly string ScoreRatePlus="Score Coefficient";
	public static readonly string CoinRatePlus="Fish Coefficient";
	public static readonly string InvincibleTimePlus="Invincible Time";
	public static readonly string MagnaticTimePlus="Magnet Time";
	public static readonly string FlyTimePlus="Fly Time";
	public static readonly string SprintTimePlus="Sprint Time";


	public static readonly string cn_ScoreRatePlus="分数系数";
	public static readonly string cn_CoinRatePlus="金币系数";
	public static readonly string cn_InvincibleTimePlus="无敌时间";
	public static readonly string cn_MagnaticTimePlus="磁铁时间";
	public static readonly string cn_FlyTimePlus="飞行时间";
	public static readonly string cn_SprintTimePlus="冲刺时间";

	/// <summary>
	/// The four item arrays are parallel: the same index names the same item in each.
	/// </summary>
	public static readonly string[] ItemDesc = new string[]{
		"Invincible","Magnet","Fly","Start to Sprint"
	};
	public static readonly string[] ItemDetailedDesc = new string[]{
		"Invincible in a Period of Time","Absorb The Surrounding Stars","Fly in a Period of Time","Sprint at First"
	};
	public static readonly string[] cn_ItemDesc = new string[]{
		"无敌","吸铁石","飞行","开始冲刺"
	};
	public static readonly string[] cn_ItemDetailedDesc = new string[]{
		"一段时间内无敌","把周围星星都吸过来","飞行一段时间","一开始就冲刺"
	};

	public static readonly string MsgNoMission = "\n               Finished";
	public static readonly string cn_MsgNoMission = "\n               已完成";

	/// <summary>
	/// Stays null until LoadBlockWords is called.
	/// </summary>
	public static List<string> blockWords = null;

	public static void LoadBlockWords(){
		TextAsset txtAsset = Resources.Load<TextAsset>("BlockWord");

		string txt = txtAsset.text;
		// Strips all whitespace, so a block word cannot contain a space.
		txt = System.Text.RegularExpressions.Regex.Replace(txt, @"\s", string.Empty);
		// Drops one trailing comma so Split yields no empty last entry, e.g. "a, b,\n" becomes
		// "a,b" and then ["a","b"].
		if (txt.EndsWith(","))
			txt = txt.Remove(txt.Length - 1);

		string[] words = txt.Split(',');

		blockWords = new List<string> (words);
	}
}
