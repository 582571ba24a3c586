/*
 * Loads the shop statistics table and restores it from the player's save, in the same two steps as
 * the section loader. Init parses the config first, then ReadNewAcount updates the entries it
 * created. Config values are stored mixed through FileControl.SetMix. ShopStatisticsData.ToString
 * writes First and ShopCount unchanged, so the save holds those mixed values, and ReadNewAcount
 * assigns them back without mixing again.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System.Security.Cryptography;
using System.IO;

namespace CoreSystem
{
    /// <summary>
    /// Builds PrirorioDic.dic["shopStatistics"] from the "shop" array of the bundled config. It then
    /// overlays First and ShopCount from the save file.
    /// </summary>
    public static class ShopStatistics
    {
        /// <summary>
        /// Captured when the class is first used; later changes to
        /// PathManager.shopStatisticsSourcePath are not seen.
        /// </summary>
        static string shopStatisticsSourcePath = PathManager.shopStatisticsSourcePath;

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            Debug.Log("<color=green>***********初始化ShopStatistics***********</color>");
            InitEncryptedFile(shopStatisticsSourcePath);
            ReadNewAcount();
        }
        /// <summary>
        /// Each value in the save's "shopStatistics" map is JSON text from
        /// ShopStatisticsData.ToString and is parsed again. First is converted from the parsed
        /// number and ShopCount from its text. A fractional ShopCount such as "2.5" therefore
        /// throws FormatException, while a fractional First is rounded.
        /// </summary>
        static void ReadNewAcount()
        {
            if (File.Exists(PathManager.encryptPath))
            {
                Debug.Log("读取到加密文件    shopStatistics");
                string decryptStr = FileControl.DecryptFile(PathManager.encryptPath);
                var oldDic = MiniJSON.Json.Deserialize(decryptStr) as Dictionary<string, object>;
                // A save without this key makes mainDic null, and the loop then throws
                // NullReferenceException.
                var mainDic = oldDic["shopStatistics"] as Dictionary<string, object>;


                foreach (var item in mainDic.Keys)
                {
                    var arryDic = MiniJSON.Json.Deserialize(mainDic[item].ToString()) as Dictionary<string, object>;
                    ShopStatisticsData temp = PrirorioDic.GetData("shopStatistics", arryDic["name"].ToString()) as ShopStatisticsData;
                    temp.First = System.Convert.ToInt32(arryDic["first"]);
                    temp.ShopCount = System.Convert.ToInt32(arryDic["shopCount"].ToString());
                }

            }
            else
            {
                Debug.Log("没有加密文件 shopStatistics");
            }
        }
        /// <summary>
        /// Unlike the section loader, this logs an error with the path when the asset is missing.
        /// </summary>
        public static void InitEncryptedFile(string fullPath)
        {
            TextAsset ta = (TextAsset)Resources.Load(fullPath);

            if (ta != null)//target读取到文件
            {
                string PlainText = FileControl.DecryptConf(ta.text);
                if (!PrirorioDic.dic.ContainsKey("shopStatistics"))
                {
                    PrirorioDic.dic.Add("shopStatistics", new Dictionary<string, object>());
                    Dictionary<string, object> mainDic = MiniJSON.Json.Deserialize(PlainText) as Dictionary<string, object>;
                    // Entries come from the config's "shop" array, though they are stored under
                    // "shopStatistics".
                    var list = mainDic["shop"] as List<object>;
                    foreach (var item in list)
                    {
                        Dictionary<string, object> dic = (Dictionary<string, object>)item;
                        if (!PrirorioDic.dic["shopStatistics"].ContainsKey(dic["name"].ToString()))
                        {
                            ShopStatisticsData temp = new ShopStatisticsData();
                            temp.Name = dic["name"].ToString();
                            // Both counters are kept in mixed form from the moment they are
                            // loaded.
                            temp.First = FileControl.SetMix(dic["first"].ToString());
                            temp.ShopCount = FileControl.SetMix(dic["shopCount"].ToString());
                            PrirorioDic.dic["shopStatistics"].Add(dic["name"].ToString(), temp);
                        }
                        else
                        {
                            Debug.LogError(" !!!!  已经存在这个子键 注意名称冲突:   ShopStatistics   ");
                        }
                    }
                }
                else
                {
                    Debug.LogError(" !!!! 字典中已经包含这个最高主键:    ShopStatistics   ");
                }
            }
            else
            {
                Debug.LogError("目标文件不存在:" + fullPath);
            }
        }
    }

    /// <summary>
    /// Both fields hold values in mixed form, not plain counts.
    /// </summary>
    [System.Serializable]
    public class ShopStatisticsData : PrirorioData
    {
        int first;
        int shopCount;

        public int First
        {
            get
            {
                return first;
            }

            set
            {
                first = value;
            }
        }

        public int ShopCount
        {
            get
            {
                return shopCount;
            }

            set
            {
                shopCount = value;
            }
        }

        #region  存储  获取 数据
        /// <summary>
        /// Writes the fields as they are, still mixed, under the same keys ReadNewAcount reads.
        /// </summary>
        public override string ToString()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("name", Name);
            dic.Add("first", First);
            dic.Add("shopCount", ShopCount);
            return Json.Serialize(dic);
        }

        #endregion
    }
}
