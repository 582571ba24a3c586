/*
 * Builds the in-memory section table and restores each section's progress from the player's save.
 * Init must run InitEncryptedFile before ReadNewAcount, because ReadNewAcount looks up by name the
 * SectionData entries that the config load put into PrirorioDic.dic["section"]. Most SectionData
 * fields come from the bundled config on each start and are not saved. SectionData.ToString writes
 * only name, unlock and taskFulfill, and those are exactly the values ReadNewAcount reads back.
 * The save keeps each section as JSON text inside its "section" map, so each entry is parsed
 * twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System.Security.Cryptography;
using System.IO;

namespace CoreSystem
{
    /// <summary>
    /// Builds PrirorioDic.dic["section"] from the bundled encrypted config. It then overlays Unlock and
    /// TaskFulfill from the player's encrypted save file.
    /// </summary>
    public static class Section
    {
        /// <summary>
        /// Read once when the class is first used, so it takes PathManager.sectionSourcePath as it
        /// is at that moment. It is a Resources path, not a file system path.
        /// </summary>
        private static string  sectionSourcePath=PathManager.sectionSourcePath;
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            Debug.Log("<color=green>***********初始化Section***********</color>");
            // The order matters: ReadNewAcount only updates entries this call creates and does not
            // add missing ones.
            InitEncryptedFile(sectionSourcePath);
            ReadNewAcount();
        }

        /// <summary>
        /// Indexes the dictionary directly, so an absent key throws KeyNotFoundException instead of
        /// returning null.
        /// </summary>
        static object GetOldValue(Dictionary<string, object> dic, string KeyName)
        {
            return dic[KeyName];
        }
        /// <summary>
        /// Prefers the value already in oldDic and falls back to entry listCount of newList, which
        /// must be a Dictionary&lt;string, object&gt;. For example, with oldDic lacking "unlock"
        /// and listCount 2, the result is newList[2]["unlock"]. It throws if the fallback entry
        /// lacks the key, if listCount is out of range, or if that entry is not a dictionary.
        /// </summary>
        public static object GetObjectValue(Dictionary<string, object> oldDic, string KeyName, List<object> newList, int listCount)
        {
            object TempObj;
            if (oldDic.ContainsKey(KeyName))
            {
                TempObj = oldDic[KeyName];
            }
            else
            {

                Dictionary<string, object> newDic = (Dictionary<string, object>)newList[listCount];
                TempObj = newDic[KeyName];
            }

            return TempObj;
        }

        /// <summary>
        /// Overwrites Unlock and TaskFulfill of the loaded sections with the values in the save at
        /// PathManager.encryptPath. With no save file, the config defaults stay. Sections that are
        /// in the config but not in the save also keep their defaults.
        /// </summary>
        public static void ReadNewAcount()
        {
            if (File.Exists(PathManager.encryptPath))
            {
                string decryptStr = FileControl.DecryptFile(PathManager.encryptPath);
                var oldDic = MiniJSON.Json.Deserialize(decryptStr) as Dictionary<string, object>;

                // The save must have a "section" object; if it is absent, the as cast yields null
                // and the loop throws NullReferenceException.
                var mainDic =oldDic["section"] as Dictionary<string, object>;
                foreach (var item in mainDic.Keys)
                {
                    // Each value is itself JSON text, the output of SectionData.ToString, so it is
                    // parsed a second time.
                    var dic = MiniJSON.Json.Deserialize(mainDic[item].ToString()) as Dictionary<string, object>;

                    // Convert.ToInt32 accepts the long or double that MiniJSON produces for
                    // numbers; a value such as 2.6 rounds to 3.
                    int unlock = Convert.ToInt32(dic["unlock"]);
                    int taskFulfill = Convert.ToInt32(dic["taskFulfill"]);
                    // Looks the section up by the name stored inside the entry, not by the outer
                    // map key. The as cast gives null if the stored object is not a SectionData,
                    // and the next line then throws.
                    SectionData temp = PrirorioDic.GetData("section", dic["name"].ToString()) as SectionData;
                    temp.Unlock = unlock;
                    temp.TaskFulfill = taskFulfill;
                }
            }
            else
            {
                Debug.Log("Section  没有加密文件");
            }
        }

        /// <summary>
        /// Creates PrirorioDic.dic["section"] and fills it with one SectionData per object in the
        /// config's "section" array. If the asset is not found, nothing happens and no message is
        /// logged. A second call finds the key present, logs an error and leaves the existing
        /// entries alone.
        /// </summary>
        public static void InitEncryptedFile(string fullPath)
        {

            // Resources.Load returns null when nothing is found at the path. The cast throws
            // InvalidCastException if the asset found is not a TextAsset.
            TextAsset ta = (TextAsset)Resources.Load(fullPath);

            if (ta != null)//target读取到文件
            {
                string PlainText = FileControl.DecryptConf(ta.text);
                if (!PrirorioDic.dic.ContainsKey("section"))
                {
                    // The empty map is added before the text is parsed. If parsing or any entry
                    // fails, the key remains with only the entries built so far, and a later call
                    // is refused by the check above.
                    PrirorioDic.dic.Add("section", new Dictionary<string, object>());
                    Dictionary<string, object> mainDic = MiniJSON.Json.Deserialize(PlainText) as Dictionary<string, object>;
                    // The config must be an object whose "section" value is an array of objects;
                    // any other shape makes this line or the cast below fail.
                    var list = mainDic["section"] as List<object>;
                    foreach (var item in list)
                    {
                        Dictionary<string, object> dic = (Dictionary<string, object>)item;
                        // With a duplicate name, the first entry wins; later ones are skipped and
                        // logged.
                        if (!PrirorioDic.dic["section"].ContainsKey(dic["name"].ToString()))
                        {
                            // Every key read here must exist, or the indexer throws
                            // KeyNotFoundException. int.Parse throws FormatException on text that
                            // is not a whole number, such as "3.5". Animation does not come from
                            // the config and always starts at 0.
                            SectionData tempSectionData = new SectionData
                            {
                                Name = dic["name"].ToString(),
                                SectionName = dic["sectionName"].ToString(),
                                SectionId = dic["sectionId"].ToString(),
                                Type = dic["type"].ToString(),
                                ParentName = dic["parentName"].ToString(),
                                Profile = dic["profile"].ToString(),
                                TaskProfile = dic["taskProfile"].ToString(),
                                UnlockProfile = dic["unlockProfile"].ToString(),
                                ScenesName = dic["scenesName"].ToString(),
                                NextSection = dic["nextSection"].ToString(),
                                AddGoods=dic["addGoods"].ToString(),
                                CartoonName=dic["cartoonName"].ToString(),
                                CartoonNameEnd=dic["cartoonNameEnd"].ToString(),
                                CgName=dic["cgName"].ToString(),
                                GuideId=dic["guideId"].ToString(),
                                CgNameEnd=dic["cgNameEnd"].ToString(),
                                GuideIdEnd=dic["guideIdEnd"].ToString(),
                                MapId = int.Parse(dic["mapId"].ToString()),
                                TalkStart = dic["talkStart"].ToString(),
                                TalkEnd = dic["talkEnd"].ToString(),
                                Unlock = int.Parse(dic["unlock"].ToString()),
                                TaskFulfill = int.Parse(dic["taskFulfill"].ToString()),
                                Animation = 0,
                                FirstAd=int.Parse(dic["firstAd"].ToString()),
                                SecondAd=int.Parse(dic["secondAd"].ToString()),
                            };
                            // Each list key must hold a JSON array; otherwise the as cast gives
                            // null and the foreach throws. Elements are turned into strings one by
                            // one, so a number 5 becomes "5".
                            var unlockCondType = dic["unlockCondType"] as List<object>;
                            List<string> unlockCondTypeList = new List<string>();
                            foreach (var typeItem in unlockCondType)
                            {
                                unlockCondTypeList.Add(typeItem.ToString());
                            }
                            tempSectionData.UnlockCondType = unlockCondTypeList;

                            var unlockCondName = dic["unlockCondName"] as List<object>;
                            List<string> unlockCondNameList = new List<string>();
                            foreach (var nameItem in unlockCondName)
                            {
                                unlockCondNameList.Add(nameItem.ToString());
                            }
                            tempSectionData.UnlockCondName = unlockCondNameList;

                            var unlockCondValue = dic["unlockCondValue"] as List<object>;
                            List<int> unlockCondValueList = new List<int>();
                            foreach (var valueItem in unlockCondValue)
                            {
                                // Condition values are stored in mixed form through
                                // MixControl.SetMix, unlike TaskId below, so they are not the
                                // plain configured numbers.
                                unlockCondValueList.Add(MixControl.SetMix(valueItem.ToString()));
                            }
                            tempSectionData.UnlockCondValue = unlockCondValueList;

                            var taskId = dic["taskId"] as List<object>;
                            List<int> taskIdList = new List<int>();
                            foreach (var intemItem in taskId)
                            {
                                // Task ids stay plain ints; a non-integer element throws
                                // FormatException.
                                taskIdList.Add(int.Parse(intemItem.ToString()));
                            }
                            tempSectionData.TaskId = taskIdList;

                            var rewardTypes = dic["rewardTypes"] as List<object>;
                            List<string> rewardTypesList = new List<string>();
                            foreach (var rewardItem in rewardTypes)
                            {
                                rewardTypesList.Add(rewardItem.ToString());
                            }
                            tempSectionData.RewardTypes = rewardTypesList;

                            var rewardValue = dic["rewardValues"] as List<object>;
                            List<string> rewardValueList = new List<string>();
                            foreach (var valueItem in rewardValue)
                            {
                                rewardValueList.Add(valueItem.ToString());
                            }
                            tempSectionData.RewardValues = rewardValueList;
                            var fixedHero = dic["fixedHero"] as List<object>;
                            List<string> fixedHeroList = new List<string>();
                            foreach (var heroItem in fixedHero)
                            {
                                fixedHeroList.Add(heroItem.ToString());
                            }
                            tempSectionData.FixedHero = fixedHeroList;

                            // Keyed by the section's name, the same key ReadNewAcount later passes
                            // to PrirorioDic.GetData.
                            PrirorioDic.dic["section"].Add(dic["name"].ToString(), tempSectionData);

                        }
                        else
                        {
                            Debug.LogError(" !!!!  已经存在这个子键 注意名称冲突:   Section   ");
                        }
                    }
                }
                else
                {
                    Debug.LogError(" !!!! 字典中已经包含这个最高主键:    Section   ");
                }
            }
        }
    }


    /// <summary>
    /// Holds one section's configuration plus its progress. Unlock and TaskFulfill are the values
    /// kept between runs; the rest is rebuilt from the config on each start.
    /// </summary>
    [Serializable]
    public class SectionData : PrirorioData
    {
        string parentName;
        string type;
        string sectionId;
        string sectionName;
        string profile;
        string taskProfile;
        /// <summary>
        /// Set from the config's "unlock" value, then overwritten by the save if one exists.
        /// </summary>
        int unlock;
        List<string> unlockCondType;
        List<string> unlockCondName;
        /// <summary>
        /// Holds values in mixed form as written by Section.InitEncryptedFile, not the plain
        /// configured numbers.
        /// </summary>
        List<int> unlockCondValue;
        string unlockProfile;
        List<int> taskId;
        List<string> rewardTypes;
        List<string> rewardValues;
        int taskFulfill;
        /// <summary>
        /// Not read from the config or the save; it starts at 0 on each load.
        /// </summary>
        int animation;
        int mapId;
        string talkStart;
        string talkEnd;
        string scenesName;
        string nextSection;
        public int FirstAd { get; set; }
        public int SecondAd { get; set; }
        string cartoonName;
        string cartoonNameEnd;
        string cgName;
        string cgNameEnd;
        string guideId;
        string guideIdEnd;
        public string AddGoods { get; set; }


        
        List<string> fixedHero;
        public string ParentName
        {
            get
            {
                return parentName;
            }

            set
            {
                parentName = value;
            }
        }

        public string Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }
        public string SectionName
        {
            get
            {
                return sectionName;
            }

            set
            {
                sectionName = value;
            }
        }

        public string Profile
        {
            get
            {
                return profile;
            }

            set
            {
                profile = value;
            }
        }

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

        public string UnlockProfile
        {
            get
            {
                return unlockProfile;
            }

            set
            {
                unlockProfile = value;
            }
        }


        public List<int> TaskId
        {
            get
            {
                return taskId;
            }

            set
            {
                taskId = value;
            }
        }
        public List<string> RewardTypes
        {
            get
            {
                return rewardTypes;
            }

            set
            {
                rewardTypes = value;
            }
        }
        public List<string> RewardValues
        {
            get
            {
                return rewardValues;
            }

            set
            {
                rewardValues = value;
            }
        }
        public int TaskFulfill
        {
            get
            {
                return taskFulfill;
            }

            set
            {
                taskFulfill = value;
            }
        }
        public int Animation
        {
            get
            {
                return animation;
            }

            set
            {
                animation = value;
            }
        }

        public int MapId
        {
            get
            {
                return mapId;
            }

            set
            {
                mapId = value;
            }
        }

        public string TalkEnd
        {
            get
            {
                return talkEnd;
            }

            set
            {
                talkEnd = value;
            }
        }

        public string TalkStart
        {
            get
            {
                return talkStart;
            }

            set
            {
                talkStart = value;
            }
        }
        public List<string> UnlockCondType
        {
            get
            {
                return unlockCondType;
            }

            set
            {
                unlockCondType = value;
            }
        }

        public List<string> UnlockCondName
        {
            get
            {
                return unlockCondName;
            }

            set
            {
                unlockCondName = value;
            }
        }
        public List<int> UnlockCondValue
        {
            get
            {
                return unlockCondValue;
            }

            set
            {
                unlockCondValue = value;
            }
        }

        public string ScenesName
        {
            get
            {
                return scenesName;
            }

            set
            {
                scenesName = value;
            }
        }

        public string NextSection
        {
            get
            {
                return nextSection;
            }

            set
            {
                nextSection = value;
            }
        }

        public string SectionId
        {
            get
            {
                return sectionId;
            }

            set
            {
                sectionId = value;
            }
        }

        public string CgName
        {
            get
            {
                return cgName;
            }

            set
            {
                cgName = value;
            }
        }

        public string GuideId
        {
            get
            {
                return guideId;
            }

            set
            {
                guideId = value;
            }
        }

        public List<string> FixedHero
        {
            get
            {
                return fixedHero;
            }

            set
            {
                fixedHero = value;
            }
        }

        public string TaskProfile
        {
            get
            {
                return taskProfile;
            }

            set
            {
                taskProfile = value;
            }
        }

        public string CgNameEnd
        {
            get
            {
                return cgNameEnd;
            }

            set
            {
                cgNameEnd = value;
            }
        }

        public string GuideIdEnd
        {
            get
            {
                return guideIdEnd;
            }

            set
            {
                guideIdEnd = value;
            }
        }

        public string CartoonName
        {
            get
            {
                return cartoonName;
            }

            set
            {
                cartoonName = value;
            }
        }

        public string CartoonNameEnd
        {
            get
            {
                return cartoonNameEnd;
            }

            set
            {
                cartoonNameEnd = value;
            }
        }

        #region  存储  获取 数据
        /// <summary>
        /// Serializes only name, unlock and taskFulfill. Section.ReadNewAcount reads these three
        /// back, so a new saved field needs a matching change in both places.
        /// </summary>
        public override string ToString()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>
            {
                { "name", Name },
                { "unlock", Unlock },
                { "taskFulfill", TaskFulfill }
            };
            return Json.Serialize(dic);

        }

        #endregion
    }
}
