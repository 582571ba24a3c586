/*
 * Extension methods that wrap FileControl's mix and unmix calls for int, string and float, plus
 * monster stat formulas built on them.
 */
using UnityEngine;
using CoreSystem;

/// <summary>
/// 对字段进行简单混淆
/// </summary>
public static class MixControl
{
	public static int GetMix(this int val)
	{
		return FileControl.GetUnMix(val);
	}
	public static int GetMix(this string val)
	{
		return FileControl.GetUnMix(val);
	}
	public static float GetMix(this float val)
	{
		return FileControl.GetUnMix(val);
	}

	public static int SetMix(this int val)
	{
		return FileControl.SetMix(val);
	}
	public static int SetMix(this string val)
	{
		return FileControl.SetMix(val);
	}
	public static float SetMix(this float val)
	{
		return FileControl.SetMix(val);
	}
	/// <summary>
	/// 获取怪物的血量
	/// </summary>
	/// <param name="val"></param>
	/// <param name="moster"></param>
	/// <param name="level">轮数</param>
	/// <returns></returns>
	public static int GetMonsterHPMix(this int val,MonsterData moster, int level)
	{
		// The base value and the per-round increase are both unmixed. Difficulty counts from 1, so
		// difficulty 2 uses HpUp[1]. With base 100, increase 20 and level 3 the result is 160,
		// returned unmixed.
		int initInt = val.GetMix();
		int upInt = moster.HpUp[PrirorioDic.player.Difficulty-1].GetMix();
		return initInt + (upInt * level);
	}
	public static int GetMonsterDamageMix(this int val, MonsterData moster, int level)
	{
		int initInt = val.GetMix();
		// Same formula as the HP version, using DamageUp.
		int upInt = moster.DamageUp[PrirorioDic.player.Difficulty-1].GetMix();
		return initInt + (upInt * level);
	}
}
