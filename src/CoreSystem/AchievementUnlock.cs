/*
 * Builds and restores the achievement unlock table in the shared PrirorioDic store. Init first
 * loads the default table from an encrypted Resources text asset into
 * PrirorioDic.dic["achievementUnlock"], keyed by name. It then overlays unlock values from the
 * encrypted save file at PathManager.encryptPath. The order matters because the overlay only
 * updates entries that already exist. Each saved entry is the JSON that
 * AchievementUnlockData.ToString produces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MiniJSON;

//解锁系统数据类
namespace CoreSystem
{
    /// <summary>
    /// One table row: the Name inherited from PrirorioData plus an integer unlock value.
    /// </summary>
    public class AchievementUnlockData:PrirorioData
    {
        int unlock;


        /// <summary>
        /// 解锁重新设置
        /// </summary>
        public int Unlock
        {
            get
            {
                return unlock;
            }

            set
            {
				unlock = value;
            }
        }




        /// <summary>
        /// Writes a JSON object with the keys "name" and "unlock". ReadNewAcount reads saved
        /// entries back by these same keys, so the two must stay in step.
        /// </summary>
        public override string ToString()
        {
            Dictionary<string, object> cellDictionary = new Dictionary<string, object>();

            cellDictionary.Add("name", this.Name);
            cellDictionary.Add("unlock", this.Unlock);

            return Json.Serialize(cellDictionary);
        }
    }


    public static class AchievementUnlock
    {
        /// <summary>
        /// Read once, when the class is first initialized, so later changes to PathManager are not
        /// seen here.
        /// </summary>
        private static string achievementUnlockSourcePath = PathManager.achievementUnlockSourcePath;

        /// <summary>
        /// 解锁系统初始化
        /// </summary>
        public static void Init()
        {
            Debug.Log("<color=green>***********初始化AchievementUnlock***********</color>");
            // The defaults must be registered before the save overlay runs, or every lookup in
            // ReadNewAcount returns null and saved values are dropped.
            InitEncryptedFile(achievementUnlockSourcePath);
            ReadNewAcount();
        }


        private static void ReadNewAcount()
        {
            // Without a save file the defaults from InitEncryptedFile stay as they are.
            if (File.Exists(PathManager.encryptPath))
            {
                Debug.Log("读取到加密文件    AchievementUnlock" );
                string value = FileControl.DecryptFile(PathManager.encryptPath);
                Dictionary<string, object> parsed = Json.Deserialize(value) as Dictionary<string, object>;
                // Each value in this object is itself a JSON string, so it is deserialized a
                // second time inside the loop.
                Dictionary<string, object> parsedData = (parsed["achievementUnlock"] as Dictionary<string, object>);

                foreach (string feature in parsedData.Keys)
                {
                    Dictionary<string, object> parsedFear = (Json.Deserialize(parsedData[feature].ToString()) as Dictionary<string, object>);
                    // A saved name missing from the default table gives null here, and that entry
                    // is skipped.
                    AchievementUnlockData newdata = PrirorioDic.GetData("achievementUnlock", parsedFear["name"].ToString()) as AchievementUnlockData;

                    // Convert.ToInt32 accepts whichever numeric type the JSON parser returned for
                    // the value.
                    if (newdata != null) { newdata.Unlock = Convert.ToInt32(parsedFear["unlock"]); }
				}
            }
        }


        /// <summary>
        /// 导入装配了的数据文件
        /// </summary>
        public static void InitEncryptedFile(string fullPath)
        {
            // The Resources path has no file extension; a missing asset gives null and is logged
            // below.
            TextAsset textOne = (TextAsset)Resources.Load(fullPath);

            if (textOne != null)
            {

                string text = FileControl.DecryptConf(textOne.text);


                //首先确认该字典中没有这个最高主键
                if (!PrirorioDic.dic.ContainsKey("achievementUnlock"))
                {
                    // The empty table is registered before parsing, so a second call takes the
                    // else branch and keeps the first load.
                    PrirorioDic.dic.Add("achievementUnlock", new Dictionary<string, object>());

                    Dictionary<string, object> MessageOne = Json.Deserialize(text) as Dictionary<string, object>;
                    List<object> cellOne = MessageOne["achievement"] as List<object>;

                    foreach (object o in cellOne)
                    {
                        Dictionary<string, object> cellMessage = (Dictionary<string, object>)o;
                        // On duplicate names the first entry wins, and each later one only logs an
                        // error.
                        if (!PrirorioDic.dic["achievementUnlock"].ContainsKey(cellMessage["name"].ToString()))
                        {
                            // The stored unlock value is FileControl.SetMix applied to the text of
                            // the source value.
                            AchievementUnlockData cellData = new AchievementUnlockData()
                            {
                                Name = cellMessage["name"].ToString(),
                                Unlock = FileControl.SetMix(cellMessage["unlock"].ToString())
                            };
                            PrirorioDic.dic["achievementUnlock"].Add(cellMessage["name"].ToString(), cellData);
                        }
                        else
                        {
                            Debug.LogError(" !!!!  已经存在这个子键 注意名称冲突:   AchievementUnlock   ");
                        }
                    }


                }
                else
                {
                    Debug.LogError(" !!!! 字典中已经包含这个最高主键:    AchievementUnlock   ");
                }
            }
            else
            {
                Debug.LogError("目标文件不存在:" + fullPath);
            }

        }

    }
}
