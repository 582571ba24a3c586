/*
 * Holds the game's data in three static two-level tables. dic holds editable records such as the
 * player, statisticsDic holds counters stored as mixed ints, and invariant holds read-only tables
 * filled by loaders such as Talk and Upgrade. Record lookups check both keys and log an error and
 * return null when either is missing, while the statistics methods create missing keys on demand
 * with a mixed zero. SaveEncryptFile writes dic and statisticsDic to separate encrypted files, and
 * invariant is never written. A TimeScale helper pauses or resumes Unity time.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Ionic.Zip;
using MiniJSON;

namespace CoreSystem
{
	/// <summary>
	/// Base for records in dic; GetData and GetAllData cast entries to this type.
	/// </summary>
	[System.Serializable]
	public class PrirorioData
	{
		public PrirorioData() { }
		private string name;
		private int id;
		public string Name { get => name; set => name = value; }
		public int Id { get => id; set => id = value; }
	}
	public static class PrirorioDic
	{
		/// <summary>
		/// Read by GetHeroData and by MixControl's monster formulas, which throw
		/// NullReferenceException while it is null. It is a separate field from Player.player.
		/// </summary>
		public static PlayerData player;
		public static Dictionary<string, Dictionary<string, object>> dic = new Dictionary<string, Dictionary<string, object>>();
		public static Dictionary<string, Dictionary<string, int>> statisticsDic = new Dictionary<string, Dictionary<string, int>>();
		/// <summary>
		/// 添加不变的数据
		/// </summary>
		public static Dictionary<string, Dictionary<string, object>> invariant = new Dictionary<string, Dictionary<string, object>>();

		/// <summary>
		/// Indexes dic[keyName] directly, so callers must check the outer key first; a missing
		/// inner key is logged and reported as false.
		/// </summary>
		private static bool LookValueKey(Dictionary<string, Dictionary<string, object>> dic, string keyName, string valueName)
		{
			if (dic[keyName].ContainsKey(valueName))
			{
				return true;
			}
			else
			{
				Debug.LogError("没有这个子键  " + valueName);
				return false;
			}
		}
		#region 获取数据
		/// <summary>
		/// Returns null when either key is missing or when the stored object is not a PrirorioData.
		/// </summary>
		public static PrirorioData GetData(string keyName, string valueName)
		{
			if (dic.ContainsKey(keyName))
			{
				if (LookValueKey(dic, keyName, valueName))
				{
					PrirorioData prirorioData = dic[keyName][valueName] as PrirorioData;
					return prirorioData;
				}
				else
				{
					return null;
				}
			}
			else
			{
				Debug.LogError("没有这个主键 " + keyName);
				return null;
			}
		}
		/// <summary>
		/// No check on keyName, so an unknown key throws KeyNotFoundException; entries that are not
		/// PrirorioData become null in the array.
		/// </summary>
		public static PrirorioData[] GetAllData(string keyName)
		{
			PrirorioData[] prirorioData = new PrirorioData[dic[keyName].Count];
			var i = 0;
			foreach (var item in dic[keyName])
			{
				prirorioData[i] = dic[keyName][item.Key] as PrirorioData;
				i++;
			}
			return prirorioData;
		}
		/// <summary>
		/// Same two-step key check as GetData, but over the invariant tables.
		/// </summary>
		public static InvariantData GetInvariantData(string keyName, string valueName)
		{
			if (invariant.ContainsKey(keyName))
			{
				if (LookValueKey(invariant, keyName, valueName))
				{
					return invariant[keyName][valueName] as InvariantData;
				}
				else
				{
					return null;
				}
			}
			else
			{
				Debug.LogError("没有这个主键" + keyName);
				return null;
			}
		}
		/// <summary>
		/// Like GetAllData: an unknown keyName throws, and entries that are not InvariantData come
		/// back as null.
		/// </summary>
		public static InvariantData[] GetAllInvariantDataData(string keyName)
		{
			InvariantData[] invariantData = new InvariantData[invariant[keyName].Count];
			var i = 0;
			foreach (var item in invariant[keyName])
			{
				invariantData[i] = invariant[keyName][item.Key] as InvariantData;
				i++;
			}
			return invariantData;
		}

		/// <summary>
		/// 获取转职后的数据
		/// </summary>
		/// <param name="id">传送门上的英雄id</param>
		/// <returns></returns>
		public static HeroUpgradeData GetHeroData(int id)
		{
			// id counts from 1, so portal hero 1 reads GointoHeroes[0]. The hero's Type names an
			// invariant table, and its unmixed Level as text is the row key, so Level 3 looks up
			// "3".
			HeroData heroData = GetData("hero", player.GointoHeroes[id - 1]) as HeroData;
			HeroUpgradeData heroUpgradeData = GetInvariantData(heroData.Type, FileControl.GetUnMix(heroData.Level).ToString()) as HeroUpgradeData;
			return heroUpgradeData;
		}
		#endregion 获取数据

		#region 保持数据
		public static void SaveEncryptData(string keyName, string valueName, int value)
		{
			// dic holds records; a bare mixed value goes where the next boot reads one back, the
			// statistics (StatisticsControl). Only valueName is checked, not under keyName.
			if (LookStatisticsDic(valueName))
			{
				statisticsDic[keyName][valueName] = FileControl.SetMix(value);
				Debug.Log("已保存这个值:   " + value);
			}
			else
			{
				Debug.Log("在大字典中没有找到这个子键:   " + valueName);
			}
		}
		public static void SaveEncryptData(string keyName, string valueName, string value)
		{
			if (LookStatisticsDic(valueName))
			{
				statisticsDic[keyName][valueName] = FileControl.SetMix(value);
				Debug.Log("已保存这个值:   " + value);
			}
			else
			{
				Debug.Log("在大字典中没有找到这个子键:   " + valueName);
			}
		}
		public static void SaveEncryptData(string keyName, string valueName, float value)
		{
			if (LookStatisticsDic(valueName))
			{
				// The mixed float is cast to int before it is stored, because statisticsDic holds
				// only ints.
				statisticsDic[keyName][valueName] = (int)FileControl.SetMix(value);
				Debug.Log("已保存这个值:   " + value);
			}
			else
			{
				Debug.Log("在大字典中没有找到这个子键:   " + valueName);
			}
		}
		/// <summary>
		/// Behaves the same as the int overload of SaveEncryptData.
		/// </summary>
		public static void SaveInt(string keyName, string valueName, int value)
		{
			if (LookStatisticsDic(valueName))
			{
				statisticsDic[keyName][valueName] = FileControl.SetMix(value);
				Debug.Log("已保存这个值:   " + value);
			}
			else
			{
				Debug.Log("在大字典中没有找到这个子键:   " + valueName);
			}
		}
		public static void SaveEncryptFile()
		{
			Debug.Log("<color=green>" + "***********保存加密文件***********" + "</color>");
			Debug.Log("加密文件地址:   " + PathManager.encryptPath);
			// MiniJSON serializes the whole record table, including the player, and FileControl
			// encrypts it to encryptPath. The statistics table goes to its own file right after.
			string str = Json.Serialize(dic);
			FileControl.EncryptFile(PathManager.encryptPath, str);
			Debug.Log("<color=yellow>" + "***********保存成就统计***********" + "</color>");
			Debug.Log("加密文件地址:   " + PathManager.statisticsPath);
			string strStatistics = Json.Serialize(statisticsDic);
			FileControl.EncryptFile(PathManager.statisticsPath, strStatistics);
		}
		#endregion 保持数据

		/// <summary>
		/// True if name is an outer key, or an inner key under any outer key.
		/// </summary>
		public static bool LookDic(string name)
		{
			foreach (var k in dic.Keys)
			{
				if (k != name)
				{
					foreach (var v in dic[k].Keys)
					{
						if (v == name)
						{
							return true;
						}
					}
				}
				else
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns the outer key that equals name or contains it as an inner key, taking the first
		/// match in enumeration order. An inner key found under two tables therefore resolves to
		/// whichever table comes first.
		/// </summary>
		public static string KeyName(string name)
		{
			foreach (var k in dic.Keys)
			{
				if (k == name)
				{
					return k;
				}
				else
				{
					foreach (var v in dic[k].Keys)
					{
						if (v == name)
						{
							return k;
						}
					}
				}
			}
			Debug.Log(" 没有在字典中找到这个名字的 主键 " + name);
			return null;
		}
		/// <summary>
		/// Same search as LookDic, but over statisticsDic; the SaveEncryptData overloads rely on
		/// it.
		/// </summary>
		public static bool LookStatisticsDic(string name)
		{
			foreach (var k in statisticsDic.Keys)
			{
				if (k != name)
				{
					foreach (var v in statisticsDic[k].Keys)
					{
						if (v == name)
						{
							return true;
						}
					}
				}
				else
				{
					return true;
				}
			}
			return false;
		}


		#region 添加统计里面的数据

		public static bool ContainsKey(string keyName)
		{
			if (statisticsDic.ContainsKey(keyName))
			{
				return true;
			}
			return false;
		}
		public static bool ContainsKey(string keyName, string valueName)
		{
			if (!ContainsKey(keyName))
			{
				return false;
			}
			if (statisticsDic[keyName].ContainsKey(valueName))
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Unmixes the current value, adds value, and stores the sum mixed again: a stored mix of 5
		/// plus 3 stores SetMix(8).
		/// </summary>
		static void SaveValue(string keyName, string valueName, int value)
		{
			int num = GetStatisticsValue(keyName, valueName);
			statisticsDic[keyName][valueName] = MixControl.SetMix(num + value);
		}
		/// <summary>
		/// Creates the table and row if they are missing, then overwrites the row with the mixed
		/// value.
		/// </summary>
		public static void SaveStatisticsValue(string keyName, string valueName, int value)
		{
			if (!ContainsKey(keyName))
			{
				statisticsDic.Add(keyName, new Dictionary<string, int>());
			}
			if (!ContainsKey(keyName, valueName))
			{
				statisticsDic[keyName].Add(valueName, MixControl.SetMix(value));
			}
			else
			{
				statisticsDic[keyName][valueName] = MixControl.SetMix(value);
			}
		}
		/// <summary>
		/// Starts a missing row at a mixed 0 before adding, so a first call with 4 leaves 4.
		/// </summary>
		public static void AddStatisticsValue(string keyName, string valueName, int value)
		{
			if (!ContainsKey(keyName))
			{
				statisticsDic.Add(keyName, new Dictionary<string, int>());
			}
			if (!ContainsKey(keyName, valueName))
			{
				statisticsDic[keyName].Add(valueName, MixControl.SetMix(0));
			}
			SaveValue(keyName, valueName, value);
		}
		/// <summary>
		/// Reading has side effects: a missing table or row is created with a mixed 0 and 0 is
		/// returned. Otherwise the stored value is returned unmixed.
		/// </summary>
		public static int GetStatisticsValue(string keyName, string valueName)
		{
			if (!ContainsKey(keyName))
			{
				statisticsDic.Add(keyName, new Dictionary<string, int>());
			}
			if (!ContainsKey(keyName, valueName))
			{
				statisticsDic[keyName].Add(valueName, MixControl.SetMix(0));
				return 0;
			}
			return MixControl.GetMix(statisticsDic[keyName][valueName]);
		}
		/// <summary>
		/// Returns the stored mixed values, not plain numbers, so callers must unmix each one. An
		/// empty table yields a single mixed 0, so the list is never empty.
		/// </summary>
		public static List<int> GetAllStatisticsValue(string keyName)
		{
			if (!ContainsKey(keyName))
			{
				statisticsDic.Add(keyName, new Dictionary<string, int>());
			}
			List<int> valueList = new List<int>();
			if (statisticsDic[keyName].Count == 0)
			{
				valueList.Add(MixControl.SetMix(0));
				return valueList;
			}
			foreach (var item in statisticsDic[keyName])
			{
				valueList.Add(statisticsDic[keyName][item.Key]);
			}
			return valueList;
		}
		#endregion 添加统计里面的数据


		#region 游戏是否暂停

		/// <summary>
		/// Setting 0 freezes scaled time and physics updates, and setting 1 restores normal speed;
		/// unscaled time keeps running either way.
		/// </summary>
		public static void TimeScale(bool isPause)
		{
			if (isPause)
			{
				Time.timeScale = 0;
				Debug.Log("暂停游戏");
			}
			else
			{
				Time.timeScale = 1;
				Debug.Log("开始游戏");
			}
		}
		#endregion 游戏是否暂停
	}
}
