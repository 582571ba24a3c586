/*
 * Builds the single player record at startup and keeps it in Player.player. Init first calls
 * FileControl.OnceInit when no encrypted save exists at PathManager.encryptPath. InitEncryptedFile
 * then loads default values from an encrypted Resources asset into
 * PrirorioDic.dic["player"]["player"], and ReadNewAcount overwrites that record from the save file
 * if there is one. The order matters: ReadNewAcount only edits a record that InitEncryptedFile
 * must already have created, and Player.player is taken from the table only after both have run.
 * SavePlayerData puts the static reference back into the table for PrirorioDic.SaveEncryptFile.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;
using System;

namespace CoreSystem
{
	public static class Player
	{
		public static PlayerData player;
		static string playerSourcePath = PathManager.playerSourcePath;
		/// <summary>
		/// SetRandomFactor multiplies by this and GetRandomFactor divides by it: 7 becomes 42, and
		/// GetRandomFactor(42) gives 7 again, as long as the product fits in an int.
		/// </summary>
		private static readonly int secondaryInfilling= 6;
		/// <summary>
		/// 初始化Player
		/// </summary>
		public static void Init()
		{
			Debug.Log("<color=green>" + "***********初始化Player ***********" + "</color>");
			//如果不存在加密文件就用加密过的资源文件
			SetFileControlOnceInit();
			InitEncryptedFile(playerSourcePath);
			ReadNewAcount();
			// Throws KeyNotFoundException if InitEncryptedFile added nothing, for example when the
			// Resources asset did not load.
			player = PrirorioDic.dic["player"]["player"] as PlayerData;
		}
		
		/// <summary>
		/// 没有加密文件  第一次设置加密因子 //方便对账
		/// </summary>
		private static void SetFileControlOnceInit()
		{
			// Runs before InitEncryptedFile, so on a first run OnceInit has already been called
			// when FileControl.RandomFactor is read there.
			if (!File.Exists(PathManager.encryptPath))
			{
				Debug.Log("没有读取到加密文件  第一次设置随机加密因子");
				FileControl.OnceInit();
			}
		}
		/// <summary>
		/// 读取存档的资源文件
		/// </summary>
		private static void ReadNewAcount()
		{
			if (File.Exists(PathManager.encryptPath))
			{
				Debug.Log("读取到加密文件    player");
				Debug.Log("<color=green>" + "****************************" + "</color>" + PathManager.encryptPath);
				string readStr = FileControl.DecryptFile(PathManager.encryptPath);
				// The save holds the JSON of the whole PrirorioDic.dic. Under "player", the text
				// of each value is parsed as JSON a second time below.
				var dict2 = Json.Deserialize(readStr) as Dictionary<string, object>;
				var dict1 = dict2["player"] as Dictionary<string, object>;
				foreach (var k in dict1.Keys)
				{
					var dict = Json.Deserialize(dict1[k].ToString()) as Dictionary<string, object>;
					// The saved "name" field is used as the inner key of the "player" table to
					// find the record to overwrite.
					var Data = PrirorioDic.GetData("player", dict["name"].ToString()) as PlayerData;
					Data.Name = dict["name"] as string;
					// Saved values are copied as stored, with no SetMix, whereas InitEncryptedFile
					// mixes the resource defaults. RandomFactor, Code, AdMaxCount, AdIntervalTime
					// and AddCoin are not read here, so they keep their resource values, and
					// LastTime is reset to 0 on every load.
					Data.PlayerCoinInit(System.Convert.ToInt32(dict["coin"]));
					Data.DeviceID = dict["deviceID"] as string;
					Debug.Log("<color=red>" + "存储唯一标识***********DeviceID :  " + "</color>" + Data.DeviceID);
					Data.AdCount = System.Convert.ToInt32(dict["adCount"]);
					Data.Day = System.Convert.ToInt32(dict["day"]);
					Data.LastTime = 0;
					Data.Talent = System.Convert.ToInt32(dict["talent"]);
					Data.TalentMax = System.Convert.ToInt32(dict["talentMax"]);
					Data.ChapterName = dict["chapterName"] as string;
					Data.SectionLevel = System.Convert.ToInt32(dict["sectionLevel"]);
					Data.Language = dict["language"] as string;
					Data.Difficulty = System.Convert.ToInt32(dict["difficulty"]);
					Data.MapId = System.Convert.ToInt32(dict["mapId"]);
					Data.MusicSize = System.Convert.ToSingle(dict["musicSize"]);
					Data.MusicSwitch = System.Convert.ToInt32(dict["musicSwitch"]);
					Data.SoundSize = System.Convert.ToSingle(dict["soundSize"]);
					Data.SoundSwitch = System.Convert.ToInt32(dict["soundSwitch"]);
					Data.GameQuality = System.Convert.ToInt32(dict["gameQuality"]);
					// Each JSON array is rebuilt as a List<string>; a missing key in the saved
					// object throws KeyNotFoundException.
					List<object> gointoHeroes = dict["gointoHeroes"] as List<object>;
					List<string> HeroesList = new List<string>();
					foreach (var item in gointoHeroes)
					{
						HeroesList.Add(item.ToString());
					}
					Data.GointoHeroes = HeroesList;
					List<object> agentias = dict["agentias"] as List<object>;
					List<string> AgentiasList = new List<string>();
					foreach (var item in agentias)
					{
						AgentiasList.Add(item.ToString());
					}
					Data.Agentias = AgentiasList;
					List<object> props = dict["props"] as List<object>;
					List<string> propsList = new List<string>();
					foreach (var item in props)
					{
						propsList.Add(item.ToString());
					}
					Data.Props = propsList;
				}
			}
		}


		/// <summary>
		/// 初始化完的数据保持到大字典中
		/// </summary>
		/// <param name="fullPath"></param>
		public static void InitEncryptedFile(string fullPath)
		{
			var textAsset = Resources.Load(fullPath) as TextAsset;
			if (textAsset != null)
			{
				string jsonStr = FileControl.DecryptConf(textAsset.text);
				// A second call finds "player" already present and only logs an error, so the
				// defaults are built once per run.
				if (!PrirorioDic.dic.ContainsKey("player"))
				{
					PrirorioDic.dic.Add("player", new Dictionary<string, object>());
					var dict = Json.Deserialize(jsonStr) as Dictionary<string, object>;
					var ObjList = dict["player"] as List<object>;
					///随机初始化赋值
					foreach (Dictionary<string, object> item in ObjList)
					{
						// Only the first entry of the asset's "player" list becomes the record;
						// each later entry just logs a name conflict.
						if (!PrirorioDic.dic["player"].ContainsKey("player"))
						{
							PlayerData playerData = new PlayerData();

							//密码随机因子  
							playerData.RandomFactor = SetRandomFactor(int.Parse(FileControl.RandomFactor.ToString()));
							Debug.Log("随机因子:  " + playerData.RandomFactor);
							Debug.Log("解密随机因子:  " + GetRandomFactor(playerData.RandomFactor));
							//玩家的唯一标识
							playerData.DeviceID = LuaToCHelper.GetDeviceID();
							 
							playerData.Code = -1;
							Debug.Log("<color=red>" + "当前唯一标识***********DeviceID :  " + "</color>" + playerData.DeviceID);
							playerData.Name = item["name"].ToString();
							playerData.PlayerCoinInit(int.Parse(item["coin"].ToString()));
							// Talent, TalentMax and the ad and coin counters below are kept in
							// mixed form from the start, so readers must unmix them with GetMix
							// before use.
							playerData.Talent = FileControl.SetMix(item["talent"].ToString());
							playerData.TalentMax = FileControl.SetMix(item["talentMax"].ToString());
							// A new save starts with no chapter: the string "null", section 0,
							// difficulty 1 (counted from 1, as MixControl reads it) and map 0.
							playerData.ChapterName = "null";
							playerData.SectionLevel = 0;
							playerData.Language = item["language"].ToString();
							playerData.Difficulty = 1;
							playerData.MapId = 0;
							playerData.MusicSize = System.Convert.ToSingle(item["musicSize"]);
							playerData.MusicSwitch = System.Convert.ToInt32(item["musicSwitch"]);
							playerData.SoundSize = System.Convert.ToSingle(item["soundSize"]);
							playerData.SoundSwitch = System.Convert.ToInt32(item["soundSwitch"]);
							playerData.GameQuality = System.Convert.ToInt32(item["gameQuality"]);
							playerData.AdCount = MixControl.SetMix(System.Convert.ToInt32(item["adCount"]));
							playerData.Day = MixControl.SetMix(System.Convert.ToInt32(item["day"]));
							playerData.AdMaxCount = MixControl.SetMix(System.Convert.ToInt32(item["adMaxCount"]));
							playerData.AdIntervalTime = MixControl.SetMix(System.Convert.ToInt32(item["adIntervalTime"]));
							playerData.AddCoin = MixControl.SetMix(System.Convert.ToInt32(item["addCoin"]));
							Debug.Log(string.Format("<color=yellow> player.AddCoin SetMix :{0}</color>", playerData.AddCoin));
							Debug.Log(string.Format("<color=yellow> player.AddCoin GetMix :{0}</color>", MixControl.GetMix(playerData.AddCoin)));

							List<object> gointoHeroes = item["gointoHeroes"] as List<object>;
							List<string> HeroesList = new List<string>();
							foreach (var uui in gointoHeroes)
							{
								HeroesList.Add(uui.ToString());
							}
							playerData.GointoHeroes = HeroesList;
							List<object> agentias = item["agentias"] as List<object>;
							List<string> AgentiasList = new List<string>();
							foreach (var uui in agentias)
							{
								AgentiasList.Add(uui.ToString());
							}
							playerData.Agentias = AgentiasList;

							List<object> props = item["props"] as List<object>;
							List<string> propsList = new List<string>();
							foreach (var uui in props)
							{
								propsList.Add(uui.ToString());
							}
							playerData.Props = propsList;
							PrirorioDic.dic["player"].Add("player", playerData);
						}
						else
						{
							Debug.Log(" !!!!  已经存在这个子键 注意名称冲突:   player   ");
						}
					}
				}
				else
				{
					Debug.LogError(" !!!! 字典中已经包含这个最高主键:    player   ");
				}
			}
			else
			{
				Debug.LogError("目标文件不存在:" + fullPath);
			}
		}

		public static int SetRandomFactor(int value)
		{
			return value * secondaryInfilling;
		}
		public static int GetRandomFactor(int value)
		{
			return value / secondaryInfilling;
		}
		/// <summary>
		/// 保存玩家数据
		/// </summary>
		public static void SavePlayerData()
		{
			// Only updates the in-memory table; PrirorioDic.SaveEncryptFile still has to write it to
			// disk.
			PrirorioDic.dic["player"]["player"] = player;
		}
	}
}
