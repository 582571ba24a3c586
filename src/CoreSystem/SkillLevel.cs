/*
 * Loads the per-skill intensify values and restores them from the player's save. Init parses the
 * "skill" array of the bundled config into SkillLevelData entries before ReadNewAcount updates
 * them, because the update only touches entries that already exist. The config value is mixed
 * through FileControl.SetMix, and ToString writes it without decoding. The save therefore holds
 * the mixed value, and ReadNewAcount assigns it back as read.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System.Security.Cryptography;
using System.IO;

namespace CoreSystem
{
    /// <summary>
    /// Builds PrirorioDic.dic["skillLevel"] from the "skill" array of the bundled config. It then
    /// overlays Intensify from the save file.
    /// </summary>
    public static class SkillLevel
    {
        /// <summary>
        /// Captured once when the class is first used.
        /// </summary>
        private static string SkillLevelSourcePath = PathManager.skillLevelSourcePath;

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            Debug.Log("<color=green>***********初始化SkillLevel***********</color>");
            InitEncryptedFile(SkillLevelSourcePath);
            ReadNewAcount();
        }

        /// <summary>
        /// Overwrites Intensify with the saved value; each saved entry is JSON text that is parsed
        /// again. A missing save file leaves the config values in place and, unlike the other
        /// loaders, logs nothing.
        /// </summary>
        static void ReadNewAcount()
        {
            if (File.Exists(PathManager.encryptPath))
            {
                Debug.Log("读取到加密文件    skillLevel");
                string decryptStr = FileControl.DecryptFile(PathManager.encryptPath);
                var oldDic = MiniJSON.Json.Deserialize(decryptStr) as Dictionary<string, object>;
                // A save without a "skillLevel" map makes this null, and the loop then throws
                // NullReferenceException.
                var mainDic = oldDic["skillLevel"] as Dictionary<string, object>;
                foreach (var item in mainDic.Keys)
                {
                    var arryDic = MiniJSON.Json.Deserialize(mainDic[item].ToString()) as Dictionary<string, object>;
                    SkillLevelData temp = PrirorioDic.GetData("skillLevel", arryDic["name"].ToString()) as SkillLevelData;
                    // The value goes through Convert.ToInt32(string), so a fractional value throws
                    // FormatException.
                    temp.Intensify = System.Convert.ToInt32(arryDic["intensify"].ToString());
                }

            }

        }
        /// <summary>
        /// Builds the table once; a second call logs an error, and a missing asset logs its path.
        /// </summary>
        public static void InitEncryptedFile(string fullPath)
        {
            TextAsset ta = (TextAsset)Resources.Load(fullPath);

            if (ta != null)//target读取到文件
            {
                string PlainText = FileControl.DecryptConf(ta.text);
                if (!PrirorioDic.dic.ContainsKey("skillLevel"))
                {
                    PrirorioDic.dic.Add("skillLevel", new Dictionary<string, object>());
                    Dictionary<string, object> mainDic = MiniJSON.Json.Deserialize(PlainText) as Dictionary<string, object>;
                    var list = mainDic["skill"] as List<object>;
                    foreach (var item in list)
                    {
                        Dictionary<string, object> dic = (Dictionary<string, object>)item;
                        // Duplicate skill names keep the first entry and log the rest.
                        if (!PrirorioDic.dic["skillLevel"].ContainsKey(dic["name"].ToString()))
                        {
                            SkillLevelData temp = new SkillLevelData();
                            temp.Name = dic["name"].ToString();
                            temp.Intensify = FileControl.SetMix(dic["intensify"].ToString());
                            PrirorioDic.dic["skillLevel"].Add(dic["name"].ToString(), temp);
                        }
                        else
                        {
                            Debug.LogError(" !!!!  已经存在这个子键 注意名称冲突:   SkillLevel   ");
                        }
                    }
                }
                else
                {
                    Debug.LogError(" !!!! 字典中已经包含这个最高主键:    SkillLevel   ");
                }
            }
            else
            {
                Debug.LogError("目标文件不存在:" + fullPath);
            }
        }
    }

    /// <summary>
    /// Holds one skill's record; Intensify holds a mixed value.
    /// </summary>
    [System.Serializable]
    public class SkillLevelData : PrirorioData
    {
        int intensify;

        public int Intensify
        {
            get
            {
                return intensify;
            }

            set
            {
                intensify = value;
            }
        }

        #region  存储  获取 数据
        /// <summary>
        /// Writes Intensify as stored, still mixed, under the key ReadNewAcount reads.
        /// </summary>
        public override string ToString()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("name", Name);
            dic.Add("intensify", Intensify);
            return Json.Serialize(dic);
        }

        #endregion
    }
}
