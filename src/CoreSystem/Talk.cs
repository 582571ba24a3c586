/*
 * Turns the encrypted dialogue asset into TalkData objects. Init passes the fixed path to
 * AddInvariant, which decrypts the text with FileControl.DecryptConf, parses it with MiniJSON and
 * copies each entry's arrays into string lists. Other code fetches an entry with
 * PrirorioDic.GetInvariantData("talk", name).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

namespace CoreSystem
{
	/// <summary>
	/// Loads the "talk" dialogue table from an encrypted Resources text asset into
	/// PrirorioDic.invariant["talk"], keyed by each entry's name.
	/// </summary>
	public static class Talk
	{
		private static string fullPath = PathManager.invariantPath + "talk";
		/// <summary>
		/// 初始化Talk
		/// </summary>
		public static void Init()
		{
			Debug.Log("<color=blue>" + "***********初始化Talk***********" + "</color>");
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
				// Add throws ArgumentException if "talk" is already present, so only the first
				// load per run succeeds. The table key is fixed and does not follow the fullPath
				// argument.
				PrirorioDic.invariant.Add("talk", new Dictionary<string, object>());
				var dict = Json.Deserialize(jsonStr) as Dictionary<string, object>;
				var ObjList = dict["talk"] as List<object>;
				// Each element must be a JSON object, or the cast in the foreach throws
				// InvalidCastException.
				foreach (Dictionary<string, object> item in ObjList)
				{
					TalkData talkData = new TalkData();
					talkData.Name = item["name"].ToString();
					// talkSkip and frame go through int.Parse on their text, so a value that is
					// not an integer throws FormatException.
					talkData.TalkSkip =  int.Parse(item["talkSkip"].ToString());
					talkData.Frame = int.Parse(item["frame"].ToString());
					// roleName, talkLang, posi, roleIcon and talkTime are copied element by
					// element into List<string>, so numbers in these arrays are kept as text.
					List<object> roleName = item["roleName"] as List<object>;
					List<string> roleNameList = new List<string>();
					foreach (var items in roleName)
					{
						roleNameList.Add(items.ToString());
					}
					talkData.RoleName = roleNameList;
					List<object> roleLang = item["talkLang"] as List<object>;
					List<string> roleLangList = new List<string>();
					foreach (var items in roleLang)
					{
						roleLangList.Add(items.ToString());
					}
					talkData.TalkLang = roleLangList;
					List<object> roleposi = item["posi"] as List<object>;
					List<string> roleposiList = new List<string>();
					foreach (var items in roleposi)
					{
						roleposiList.Add(items.ToString());
					}
					talkData.Posi = roleposiList;
					List<object> roleIcon = item["roleIcon"] as List<object>;
					List<string> roleIconList = new List<string>();
					foreach (var items in roleIcon)
					{
						roleIconList.Add(items.ToString());
					}
					talkData.RoleIcon = roleIconList;
					List<object> talkTime = item["talkTime"] as List<object>;
					List<string> talkTimeList = new List<string>();
					foreach (var items in talkTime)
					{
						talkTimeList.Add(items.ToString());
					}
					talkData.TalkTime = talkTimeList;
					// A repeated name makes Add throw, which stops the rest of the load.
					PrirorioDic.invariant["talk"].Add(item["name"].ToString(), talkData);
				}
				Debug.Log("成功");
			}
			else
			{
				Debug.LogError("没有读取到文件:   " + fullPath);
			}
		}
	}
	/// <summary>
	/// Unlike UpgradeData, these fields are stored as read, with no mixing.
	/// </summary>
	public class TalkData : InvariantData
	{
		private List<string> roleName;
		private List<string> talkLang;
		private List<string> posi;
		private List<string> roleIcon;
		private List<string> talkTime;
		private int talkSkip;
		private int frame;
		public TalkData() { }
		public List<string> RoleName { get => roleName; set => roleName = value; }
		public List<string> TalkLang { get => talkLang; set => talkLang = value; }
		public List<string> Posi { get => posi; set => posi = value; }
		public List<string> RoleIcon { get => roleIcon; set => roleIcon = value; }
		public List<string> TalkTime { get => talkTime; set => talkTime = value; }
		public int TalkSkip { get => talkSkip; set => talkSkip = value; }
		public int Frame { get => frame; set => frame = value; }
	}
}
