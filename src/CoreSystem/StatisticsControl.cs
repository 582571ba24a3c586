/*
 * Fills the statistics store once at start. ReadAcount copies every saved category and counter,
 * and InitEncryptedFile seeds the coin category only when no file exists.
 */
#region 统计系统
using System;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System.IO;

namespace CoreSystem
{
    /// <summary>
    /// Owns PrirorioDic.statisticsDic, a map of category to counter name to mixed int. It is loaded from
    /// its own encrypted file at statisticsPath.
    /// </summary>
    public static class StatisticsControl
    {
        public static void Init()
        {

            Debug.Log("<color=yellow>***********初始化StatisticsControl***********</color>");
            ReadAcount();
        }

        /// <summary>
        /// 读取
        /// </summary>
        public static void  ReadAcount()
        {
            // Copies each category and counter into PrirorioDic.statisticsDic with Add. A second
            // call, or a category already present, throws ArgumentException. Values are assigned
            // as saved, with no mixing.
            if (File.Exists(PathManager.statisticsPath))
            {
                UnityEngine.Debug.Log("读取到加密文件    statisticsPath");
                string decryptStr = FileControl.DecryptFile(PathManager.statisticsPath);
                Dictionary<string,object> dic=MiniJSON.Json.Deserialize(decryptStr) as Dictionary<string,object>;
                foreach (var item in dic.Keys)
                {
                    PrirorioDic.statisticsDic.Add(item,new Dictionary<string, int>());
                    Dictionary<string,object> tempDic=dic[item] as Dictionary<string,object>;foreach (var inItem in tempDic.Keys)
                    {
                        PrirorioDic.statisticsDic[item].Add(inItem,Convert.ToInt32(tempDic[inItem]));
                    } 
                }
            }
            else
            {
                InitEncryptedFile();
            }
        }
        
        /// <summary>
        /// 初始化创建加密文件  
        /// </summary>
        public static void InitEncryptedFile()
        {
            // Seeds only coin/gain and coin/use, each with FileControl.SetMix(0), and writes
            // nothing to disk.
            UnityEngine.Debug.Log(" <color=yellow> ***********统计开始 默认全无 由其他类自由添加**********</color> ");
           PrirorioDic.statisticsDic.Add("coin",new Dictionary<string,int>());

           PrirorioDic.statisticsDic["coin"].Add("gain",FileControl.SetMix(0));
           PrirorioDic.statisticsDic["coin"].Add("use",FileControl.SetMix(0));

        }
    }
}
#endregion
