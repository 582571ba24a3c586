using System;
using UnityEngine;
using OBLETRO;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace CoreSystem
{
	/// <summary>
	/// Handles file encryption, number mixing and the order in which the CoreSystem tables are
	/// initialized.
	/// </summary>
	public static class FileControl
	{
		//  移位 变量 核心加密 解密钥匙
		private static byte[] coreSystemKey = Encoding.UTF8.GetBytes("CORE_SYSTEM_KEY_PLACEHOLDER");
		//  移位数
		private static readonly int addNumber = 2147;
		// 混淆数
		private const int random_factor = 57;
		/// <summary>
		/// Mixing is value * 57 + 2147; unmixing is (value - 2147) / 57.
		/// </summary>
		public static int RandomFactor { get { return random_factor; } }

		/// <summary>
		/// CoreSystem 一次性初始化
		/// </summary>
		public static void OnceInit()
		{
		}

		/// <summary>
		/// 每次开始
		/// </summary>
		public static void Init()
		{
			// Player runs first because its values are mixed and are handled separately from the
			// tables.
			Player.Init();     //  玩家信息  玩家数值经过混淆，所以单独处理

			Debug.Log(" 解密前 " + RandomFactor);
			Debug.Log(" 解密后 " + RandomFactor);

			InvariantManager.Init();
			// Each table's Init adds a top-level PrirorioDic key and logs an error if that key already
			// exists, so Init runs once per session.
			Hero.Init();
			Chapter.Init();
			Section.Init();
			EquipLevel.Init();
			UsableGoods.Init();
			AtEquip.Init();
			ShopStatistics.Init();
			TalentUnlock.Init();
			AchievementUnlock.Init();
			SkillLevel.Init();
			StatisticsControl.Init();
		}

		/// <summary>
		/// 获取特定路径下的文件的本地信息    获取文件中存储内容
		/// </summary>
		public static string GetSaveStr(string fullPath)
		{
			// 2. 读取该文件     进行加密 再读取 就错了！
			using (StreamReader sr = File.OpenText(fullPath))
			{
				string json = sr.ReadToEnd();
				return json;
			}
		}

		/// <summary>
		/// 加密已经存在的本地文件
		/// </summary>
		/// <param name="fullPath"></param>
		/// <param name="values"></param>
		public static void EncryptFile(string fullPath, string values)
		{
			// A null values argument re-encrypts the file's current plain text in place.
			if (values == null)
			{
				values = GetSaveStr(fullPath);
			}
			// File.Create truncates the file, so the old contents must be read before this line.
			FileStream fs = File.Create(fullPath);
			byte[] buffer = Encoding.UTF8.GetBytes(values);       // 字符串转 byte 
			buffer = Zxo.OBLETRO_EN(buffer, coreSystemKey);   // 加密处理
			fs.Write(buffer, 0, buffer.Length);    // 完成写入加密内容
			if (fs != null)
			{
				fs.Close();
			}
		}

		/// <summary>
		/// 解密Conf文件   此函数服务于 initEncryptedFile
		/// </summary>
		/// <param name="txt"> conf中的文本</param>
		/// <returns></returns>
		public static string DecryptConf(string txt)
		{
			// Conf text is Base64 and must be decoded before decryption. Save files are raw bytes
			// and are not Base64.
			byte[] data = Convert.FromBase64String(txt);
			data = Zxo.OBLETRO_DE(data, coreSystemKey);
			return Encoding.UTF8.GetString(data);
		}

		/// <summary>
		/// 解密函数   最终字符串版    
		/// </summary>
		/// <param name="fullPath"></param>
		/// <returns></returns>
		public static string DecryptFile(string fullPath)
		{
			//  1. 读取这个文件的所有数据
			byte[] buffer = System.IO.File.ReadAllBytes(fullPath);
			buffer = Zxo.OBLETRO_DE(buffer, coreSystemKey);     // 移位            decrypt
			return Encoding.UTF8.GetString(buffer);
		}

		/// <summary>
		/// 格式化保存内容    调用这个函数保存数值
		/// </summary>
		public static float SetMix(float value)
		{
			return value * RandomFactor + addNumber;
		}

		public static int SetMix(int value)
		{
			// Int overflow wraps silently for values above about 37.6 million.
			return value * random_factor + addNumber;
		}

		/// <summary>
		/// 重载   处理 String类的值
		/// </summary>
		public static int SetMix(string str)
		{
			int value = int.Parse(str);
			return FileControl.SetMix(value);
		}

		public static int GetUnMix(string value)
		{
			int _value = int.Parse(value);
			return GetUnMix(_value);
		}

		public static float GetUnMix(float value)
		{
			return (value - addNumber) / RandomFactor;
		}

		public static int GetUnMix(int value)
		{
			// Integer division truncates, so a value that was not mixed does not round-trip, for
			// example 0 unmixes to -37.
			return (value - addNumber) / random_factor;
		}

	}

}
