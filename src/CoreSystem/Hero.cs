/*
 * Builds HeroData rows from a decrypted Resources config, then overwrites progress fields from the
 * save file. Init calls InitEncryptedFile first, which creates PrirorioDic.dic["hero"] and fills
 * it keyed by "name", mixing most numeric fields with FileControl.SetMix. ReadNewAcount then
 * decrypts PathManager.encryptPath and reads its "hero" section, where each value is a JSON
 * string. It looks each row up by name and copies isGointo, level, currExp, upgradeExp, skillPoint
 * and, when present, unlock. These saved numbers are assigned as read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using MiniJSON;
using System.IO;
using OBLETRO;

namespace CoreSystem
{

	/// <summary>
	/// Loads the hero table into PrirorioDic.dic["hero"] and then overlays saved progress.
	/// </summary>
	public static class Hero
	{
		private static string heroSourcePath = PathManager.heroSourcePath;

		public static void Init()
		{
			Debug.Log("<color=green>***********初始化hero***********</color>");
			InitEncryptedFile(heroSourcePath);
			// Order matters: the overlay only updates rows that the config load has already
			// created.
			ReadNewAcount();
		}

		/// <summary>
		/// 	第二次开始时调用    修改内存中存储的数值
		/// </summary>
		private static void ReadNewAcount()
		{
			//  1. 判断文件是否存在
			if (File.Exists(PathManager.encryptPath))
			{
				Debug.Log("读取到加密文件    hero");
				string json = FileControl.DecryptFile(PathManager.encryptPath);
				Dictionary<string, object> rootDic = Json.Deserialize(json) as Dictionary<string, object>;
				// hero 键的 Value
				Dictionary<string, object> dic = rootDic["hero"] as Dictionary<string, object>;
				// 遍历 hero 字典 解析 hero 中 每个节点的内容
				foreach (string id in dic.Keys)
				{
					Dictionary<string, object> heroDic = Json.Deserialize(dic[id].ToString()) as Dictionary<string, object>;
					// The row is found by the saved "name", not by the save dictionary key id.
					HeroData data = PrirorioDic.GetData("hero", heroDic["name"].ToString()) as HeroData;
					data.IsGointo = Convert.ToInt32(heroDic["isGointo"]);

					//  第一次初始化 level 为 0   为了防止策略数值导致 关卡进入失败
					if (MixControl.GetMix(Convert.ToInt32(heroDic["level"])) == 0)
					{
						data.Level = MixControl.SetMix(1);
					}
					else
					{
						data.Level = Convert.ToInt32(heroDic["level"]);
					}
					data.CurrExp = Convert.ToInt32(heroDic["currExp"]);
					data.UpgradeExp = Convert.ToInt32(heroDic["upgradeExp"]);
					data.SkillPoint = Convert.ToInt32(heroDic["skillPoint"]);
					// Save entries without an unlock key leave the config's mixed unlock value in
					// place.
					if (heroDic.ContainsKey("unlock"))
					{
						data.Unlock = Convert.ToInt32(heroDic["unlock"]);
					}
				}
			}
		}

		/// <summary>
		/// 读取PHP加密过的单一文件    Conf=>单一文件
		/// </summary>
		/// <param name="fullPath">文件绝对路径</param>
		public static void InitEncryptedFile(string fullPath)
		{
			//  1. 读取文件，解密
			TextAsset _Text = (TextAsset)Resources.Load(fullPath);   //  读取
			if (_Text != null)
			{
				// 对文件解密
				string json = FileControl.DecryptConf(_Text.text);
				//  2. 解析文件
				//  info 键中 存储的 Value 解析出来 (分层)
				if (!PrirorioDic.dic.ContainsKey("hero"))
				{
					PrirorioDic.dic.Add("hero", new Dictionary<string, object>());
					Dictionary<string, object> rootDic = Json.Deserialize(json) as Dictionary<string, object>;
					List<object> list = rootDic["hero"] as List<object>;
					// 遍历 hero 集合 解析 hero 中 每个节点的内容
					foreach (object _heroDic in list)
					{
						Dictionary<string, object> heroDic = (Dictionary<string, object>)_heroDic;
						if (!PrirorioDic.dic["hero"].ContainsKey(heroDic["name"].ToString()))
						{
							HeroData data = new HeroData();
							data.Name = heroDic["name"].ToString();
							data.HeroName = heroDic["heroName"].ToString();
							data.Type = heroDic["type"].ToString();
							data.Profile = heroDic["profile"].ToString();
							data.Model3d = heroDic["model3d"].ToString();
							data.Icon = heroDic["icon"].ToString();
							data.Picture = heroDic["picture"].ToString();
							data.WeaponPoint = heroDic["weaponPoint"].ToString();
							data.GuidepostPath = heroDic["guidepostPath"].ToString();
							// FileControl.SetMix stores value * 57 + 2147; for example, a level of
							// 1 becomes 2204. The int result is widened into the float property.
							data.ShowEnemyViewR = FileControl.SetMix(heroDic["showEnemyViewR"].ToString());
							data.Level = FileControl.SetMix(heroDic["level"].ToString());
							// missRate uses the float overload, so 0.1 becomes 0.1 * 57 + 2147 =
							// 2152.7.
							data.MissRate = FileControl.SetMix(float.Parse(heroDic["missRate"].ToString()));
							data.CurrExp = FileControl.SetMix(heroDic["currExp"].ToString());
							// isGointo is the only numeric field stored as read, without SetMix;
							// the save overlay likewise copies it directly.
							data.IsGointo = int.Parse(heroDic["isGointo"].ToString());
							data.UpgradeExp = FileControl.SetMix(heroDic["upgradeExp"].ToString());
							data.SkillPoint = FileControl.SetMix(heroDic["skillPoint"].ToString());
							data.Unlock = FileControl.SetMix(heroDic["unlock"].ToString());

							// skillIds and equipSkills are copied element by element into new
							// string lists, keeping their order.
							List<object> skillList = heroDic["skillIds"] as List<object>;
							List<string> skillIds = new List<string>();
							foreach (object Id in skillList)   //  遍历该角色下所有技能
							{
								skillIds.Add(Id.ToString());
							}
							data.SkillIds = skillIds;




							List<object> equipSkillList = heroDic["equipSkills"] as List<object>;
							List<string> equipSkills = new List<string>();
							foreach (object Id in equipSkillList)   //  遍历该角色下所有技能
							{
								equipSkills.Add(Id.ToString());
							}
							data.EquipSkills = equipSkills;



							List<object> _condType = heroDic["unlockCondType"] as List<object>;
							List<string> condType = new List<string>();
							foreach (object c in _condType)
							{
								condType.Add(c.ToString());
							}
							data.UnlockCondType = condType;

							List<object> _condName = heroDic["unlockCondName"] as List<object>;
							List<string> condName = new List<string>();
							foreach (object c in _condName)
							{
								condName.Add(c.ToString());
							}
							data.UnlockCondName = condName;

							List<object> _condValue = heroDic["unlockCondValue"] as List<object>;
							List<int> condValue = new List<int>();
							foreach (object c in _condValue)
							{
								// Unlock condition values use MixControl.SetMix rather than the
								// FileControl.SetMix used for the stats above.
								condValue.Add(MixControl.SetMix(c.ToString()));
							}
							data.UnlockCondValue = condValue;

							PrirorioDic.dic["hero"].Add(heroDic["name"].ToString(), data);
						}
						else
						{
							// When a name repeats, the first row wins; the rest are skipped with a
							// plain log, not an error.
							Debug.Log(" !!!!  已经存在这个子键 注意名称冲突:      " + heroDic["name"].ToString());
						}
					}
				}
				else
				{
					// If the key already exists, the whole config is skipped and the earlier rows
					// stay untouched.
					Debug.LogError(" !!!! 字典中已经包含这个最高主键:    hero   ");
				}
			}
			else
			{
				Debug.LogError(" !!! 目标文件不存在:" + fullPath);
			}
		}

	}

}
