/*
 * Builds UpgradeData entries from the encrypted "upgrade" asset the same way Talk does, but stores
 * the experience and skill-point figures in mixed form. VolunteerData is a HeroUpgradeData subtype
 * with no members of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

namespace CoreSystem
{
	/// <summary>
	/// Loads the level-up table into PrirorioDic.invariant["upgrade"], keyed by each entry's name.
	/// </summary>
	public static class Upgrade
	{
		private static string fullPath = PathManager.invariantPath + "upgrade";
		/// <summary>
		/// 初始化Upgrade
		/// </summary>
		public static void Init()
		{
			Debug.Log("<color=blue>" + "***********初始化Upgrade***********" + "</color>");
			AddInvariant(fullPath);
		}

		/// <summary>
		/// 添加不变的数据
		/// </summary>
		public static void AddInvariant(string fullPath)
		{
			var textAsset = Resources.Load(fullPath) as TextAsset;
			if (textAsset != null)
			{
				string jsonStr = FileControl.DecryptConf(textAsset.text);
				// Adding "upgrade" twice throws, so only the first Init call per run succeeds.
				PrirorioDic.invariant.Add("upgrade", new Dictionary<string, object>());
				var dict = Json.Deserialize(jsonStr) as Dictionary<string, object>;
				var ObjList = dict["upgrade"] as List<object>;
				foreach (Dictionary<string, object> item in ObjList)
				{
					UpgradeData upgradeData = new UpgradeData();
					// Exp, SkillPoint and AllSkillPoint hold FileControl.SetMix of the text value,
					// so callers must unmix them with GetMix before doing arithmetic.
					upgradeData.Exp = FileControl.SetMix(item["exp"].ToString());
					upgradeData.SkillPoint = FileControl.SetMix(item["skillPoint"].ToString());
					upgradeData.AllSkillPoint = FileControl.SetMix(item["allSkillPoint"].ToString());
					upgradeData.Name = item["name"].ToString();
					// A duplicate name throws ArgumentException, and the remaining entries are not
					// loaded.
					PrirorioDic.invariant["upgrade"].Add(item["name"].ToString(), upgradeData);
				}
				Debug.Log("成功");
			}
			else
			{
				Debug.LogError("没有读取到文件:   " + fullPath);
			}
		}
	}
	public class UpgradeData : InvariantData
	{
		private int exp;
		private int skillPoint;
		private int allSkillPoint;
	public UpgradeData() { }
		public int Exp { get => exp; set => exp = value; }
		public int SkillPoint { get => skillPoint; set => skillPoint = value; }
		public int AllSkillPoint { get => allSkillPoint; set => allSkillPoint = value; }
	}

	public class VolunteerData : HeroUpgradeData
	{
		public VolunteerData() { }
	}
}
