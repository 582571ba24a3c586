/*
 * Builds equipLevel rows and then overlays saved values. Init runs two steps in a fixed order.
 * InitEncryptedFile decodes a Resources config with FileControl.DecryptConf and stores intensify
 * and unlock through FileControl.SetMix (value * 57 + 2147). ReadNewAcount then decrypts the save
 * at PathManager.encryptPath with FileControl.DecryptFile, if that file exists, and copies its
 * values onto rows it finds by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using MiniJSON;
using System.IO;

namespace CoreSystem
{

	/// <summary>
	/// Loads the equipLevel table into PrirorioDic.dic["equipLevel"], keyed by name, then overlays the
	/// saved player values.
	/// </summary>
	public static class EquipLevel
	{
		private static string EquipLevelSourcePath = PathManager.equipLevelSourcePath;
	
		public static void Init()
		{
			Debug.Log("<color=green>***********初始化EquipLevel***********</color>");
			InitEncryptedFile(EquipLevelSourcePath);
			// Must come after InitEncryptedFile: the overlay fetches existing rows with
			// PrirorioDic.GetData and only sets fields on them.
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
				Debug.Log("读取到加密文件    EquipLevel");
				string json = FileControl.DecryptFile(PathManager.encryptPath);
				Dictionary<string, object> rootDic = Json.Deserialize(json) as Dictionary<string, object>;
				// equipLevel 键的 Value
				Dictionary<string, object> dic = rootDic["equipLevel"] as Dictionary<string, object>;
				// 遍历 equipLevel 字典 解析 每个节点的内容
				foreach (string id in dic.Keys)
				{
					// Each save entry is itself a JSON string whose keys name, intensify and
					// unlock match EquipLevelData.ToString, so it is parsed a second time.
					Dictionary<string, object> levelDic = Json.Deserialize(dic[id].ToString()) as Dictionary<string, object>;
					EquipLevelData data = PrirorioDic.GetData("equipLevel", levelDic["name"].ToString()) as EquipLevelData;
					// Saved numbers are copied without SetMix, unlike the config load, so they are
					// taken as already in stored form.
					data.Intensify = Convert.ToInt32(levelDic["intensify"]);
					data.Unlock = Convert.ToInt32(levelDic["unlock"]);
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
				if (!PrirorioDic.dic.ContainsKey("equipLevel"))
				{
					PrirorioDic.dic.Add("equipLevel", new Dictionary<string, object>());
					Dictionary<string, object> rootDic = Json.Deserialize(json) as Dictionary<string, object>;
					List<object> list = rootDic["equipLevel"] as List<object>;
					// 遍历 equipLevel 集合 解析 每个节点的内容
					foreach (object _levelDic in list)
					{
						Dictionary<string, object> levelDic_2 = (Dictionary<string, object>)_levelDic;
						// When config names repeat, the first row is kept; later ones are logged
						// and skipped.
						if (!PrirorioDic.dic["equipLevel"].ContainsKey(levelDic_2["name"].ToString()))
						{
							EquipLevelData data = new EquipLevelData();
							data.Name = levelDic_2["name"].ToString();
							// Example: an intensify of "3" is stored as 3 * 57 + 2147 = 2318.
							data.Intensify = FileControl.SetMix(levelDic_2["intensify"].ToString());
							data.Unlock = FileControl.SetMix(levelDic_2["unlock"].ToString());
							PrirorioDic.dic["equipLevel"].Add(levelDic_2["name"].ToString(), data);
						}
						else
						{
							Debug.LogError(" !!!!  已经存在这个子键 注意名称冲突:   EquipLevel   ");
						}
					}
				}
				else
				{
					Debug.LogError(" !!!! 字典中已经包含这个最高主键:    EquipLevel   ");
				}
			}
			else
			{
				Debug.LogError("目标文件不存在:" + fullPath);
			}
		}

	}

}
