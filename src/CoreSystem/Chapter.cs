/*
 * Builds the "chapter" table in PrirorioDic.dic from the bundled Resources config, then overlays
 * unlock progress from the save file. Init must run InitEncryptedFile before ReadNewAcount,
 * because the latter only updates ChapterData objects that already exist and skips save entries
 * with no matching chapter. ReadAcount is a separate loader that builds the whole table from the
 * save file, falls back to the bundled config, and does nothing once the table exists. Numeric
 * fields and condition values are stored through MixControl.SetMix.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace CoreSystem
{
    /// <summary>
    /// Chapter table "chapter" in PrirorioDic.dic. It is built from the bundled config, and the save
    /// file then only supplies unlock progress.
    /// </summary>
    public static class Chapter
    {
        /// <summary>
        /// Resources path of the bundled chapter config, read once from PathManager.
        /// </summary>
        private static string chapterSourcePath = PathManager.chapterSourcePath;
        public static void Init()
        {
            Debug.Log("<color=green>***********初始化Chapter***********</color>");
            Debug.Log("正在读取源文件地址 : " + PathManager.chapterSourcePath);
            // The config must come first, because the save pass below only updates chapters that
            // are already in the table.
            InitEncryptedFile(chapterSourcePath);
            ReadNewAcount();
        }

        /// <summary>
        /// Each save entry is JSON text inside the "chapter" object, so it is deserialized again.
        /// It is then matched to a loaded chapter by its "name" field rather than by the outer key.
        /// Only Unlock is copied, so every other field keeps its config value. When there is no
        /// save file, nothing changes.
        /// </summary>
        static void ReadNewAcount()
        {
            if (File.Exists(PathManager.encryptPath))
            {
                Debug.Log("读取到加密文件    chapter");
                string decrypted = FileControl.DecryptFile(PathManager.encryptPath);

                Dictionary<string, object> dicInit = Json.Deserialize(decrypted) as Dictionary<string, object>;
                Dictionary<string, object> dicChapterInit = dicInit["chapter"] as Dictionary<string, object>;

                foreach (string atChapterType in dicChapterInit.Keys)
                {
                    Dictionary<string, object> dicChapter = Json.Deserialize(dicChapterInit[atChapterType].ToString()) as Dictionary<string, object>;
                    ChapterData chapterData = PrirorioDic.GetData("chapter", dicChapter["name"].ToString()) as ChapterData;
                    if (chapterData != null)
                    {
                        // The value is assigned without SetMix, whereas InitEncryptedFile wraps
                        // the config value in SetMix.
                        int unlock = Convert.ToInt32(dicChapter["unlock"]);
                        chapterData.Unlock = unlock;
                        // chapter1 is forced to SetMix(1) whatever the save holds, replacing the
                        // value just assigned.
                        if (dicChapter["name"].ToString() == "chapter1")
                        {
                            chapterData.Unlock = MixControl.SetMix(1);
                        }


                    }
                }
            }
        }
        /// <summary>
        /// Alternative loader that builds every chapter from save-file entries, including Normal,
        /// Difficult and Expert, keyed by the outer key. When no save file exists, it builds from
        /// the bundled config instead.
        /// </summary>
        public static void ReadAcount()
        {
            if (File.Exists(PathManager.encryptPath))
            {
                Debug.Log("读取到加密文件    Chapter");
                string decrypted = FileControl.DecryptFile(PathManager.encryptPath);
                if (!PrirorioDic.dic.ContainsKey("chapter"))
                {
                    // The table is added before parsing starts, so a parse error leaves it partly
                    // filled, and later calls stop at the "already exists" branch.
                    PrirorioDic.dic.Add("chapter", new Dictionary<string, object>());
                    Dictionary<string, object> dicInit = Json.Deserialize(decrypted) as Dictionary<string, object>;
                    Dictionary<string, object> dicChapterInit = dicInit["chapter"] as Dictionary<string, object>;
                    foreach (string atChapterType in dicChapterInit.Keys)
                    {
                        if (!PrirorioDic.dic["chapter"].ContainsKey(atChapterType))
                        {
                            Dictionary<string, object> dicChapter = Json.Deserialize(dicChapterInit[atChapterType].ToString()) as Dictionary<string, object>;
                            ChapterData chapterData = new ChapterData();
                            chapterData.Name = dicChapter["name"].ToString();
                            // int.Parse and Convert.ToInt32 throw on missing or non-numeric
                            // values, which aborts the rest of the load.
                            chapterData.Id = int.Parse(dicChapter["id"].ToString());
                            chapterData.ChapterName = dicChapter["chapterName"].ToString();
                            chapterData.Profile = dicChapter["profile"].ToString();
                            chapterData.UnlockProfile = dicChapter["unlockProfile"].ToString();
                            chapterData.Unlock = Convert.ToInt32(dicChapter["unlock"]);
                            chapterData.Normal = Convert.ToInt32(dicChapter["normal"]);
                            chapterData.Difficult = Convert.ToInt32(dicChapter["difficult"]);
                            chapterData.Expert = Convert.ToInt32(dicChapter["expert"]);
                            List<object> list = dicChapter["unlockCondType"] as List<object>;
                            List<string> newlist = new List<string>();
                            foreach (object item in list)
                            {
                                newlist.Add(item.ToString());
                            }
                            chapterData.UnlockCondType = newlist;

                            List<object> list1 = dicChapter["unlockCondName"] as List<object>;
                            List<string> newlist1 = new List<string>();
                            foreach (object item in list1)
                            {
                                newlist1.Add(item.ToString());
                            }
                            chapterData.UnlockCondName = newlist1;

                            List<object> list2 = dicChapter["unlockCondValue"] as List<object>;
                            List<int> newlist2 = new List<int>();
                            foreach (object item in list2)
                            {
                                // Each condition value is passed to SetMix as text.
                                newlist2.Add(MixControl.SetMix(item.ToString()));
                            }
                            chapterData.UnlockCondValue = newlist2;
                            PrirorioDic.dic["chapter"].Add(atChapterType, chapterData);//子元素对象{}所对应的ChapterData对象
                        }
                        else
                        {
                            Debug.Log("!!! 这个子键已经存在" + atChapterType);
                        }
                    }
                }
                else
                {
                    Debug.Log("Chapter  这个主键已经存在");
                }
            }
            else
            {
                Debug.Log("没有读取到加密文件    Chapter");
                Debug.Log("正在读取源文件地址 : " + PathManager.chapterSourcePath);
                InitEncryptedFile(chapterSourcePath);
            }
        }
        // 从Resources文件夹下面读取目标加密文件
        public static void InitEncryptedFile(string fullPath)
        {
            // Entries in the config array are keyed by "name". For a duplicate name, the first
            // entry is kept and an error is logged. A missing asset logs an error and leaves the
            // table absent.
            TextAsset textAsset = (TextAsset)Resources.Load(fullPath);

            if (textAsset != null)
            {
                string decrypted = FileControl.DecryptConf(textAsset.text);
                if (!PrirorioDic.dic.ContainsKey("chapter"))
                {
                    PrirorioDic.dic.Add("chapter", new Dictionary<string, object>());
                    Dictionary<string, object> dicInit = Json.Deserialize(decrypted) as Dictionary<string, object>;
                    List<object> dicChapterInit = dicInit["chapter"] as List<object>;
                    foreach (object chapter in dicChapterInit)
                    {
                        Dictionary<string, object> dicItem = (Dictionary<string, object>)chapter;
                        if (!PrirorioDic.dic["chapter"].ContainsKey(dicItem["name"].ToString()))
                        {
                            ChapterData ChapterInit = new ChapterData();
                            ChapterInit.Name = dicItem["name"].ToString();
                            ChapterInit.Id = int.Parse(dicItem["id"].ToString());
                            ChapterInit.ChapterName = dicItem["chapterName"].ToString();
                            ChapterInit.Profile = dicItem["profile"].ToString();
                            ChapterInit.UnlockProfile = dicItem["unlockProfile"].ToString();
                            // Only Unlock comes from the config. Normal, Difficult and Expert
                            // always start at SetMix(0), and only ReadAcount's save path fills
                            // them.
                            ChapterInit.Unlock = MixControl.SetMix(Convert.ToInt32(dicItem["unlock"]));
                            ChapterInit.Normal = MixControl.SetMix(0);
                            ChapterInit.Difficult = MixControl.SetMix(0);
                            ChapterInit.Expert = MixControl.SetMix(0);
                            // The three unlockCond lists are copied element by element. A value
                            // that is not a JSON array gives null, and the loop then throws.
                            List<object> list = dicItem["unlockCondType"] as List<object>;
                            List<string> newlist = new List<string>();
                            foreach (object item in list)
                            {
                                newlist.Add(item.ToString());
                            }
                            ChapterInit.UnlockCondType = newlist;

                            List<object> list1 = dicItem["unlockCondName"] as List<object>;
                            List<string> newlist1 = new List<string>();
                            foreach (object item in list1)
                            {
                                newlist1.Add(item.ToString());
                            }
                            ChapterInit.UnlockCondName = newlist1;

                            List<object> list2 = dicItem["unlockCondValue"] as List<object>;
                            List<int> newlist2 = new List<int>();
                            foreach (object item in list2)
                            {
                                newlist2.Add(MixControl.SetMix(item.ToString()));
                            }
                            ChapterInit.UnlockCondValue = newlist2;
                            // The key is the chapter's "name", which is also what ReadNewAcount
                            // matches save entries against.
                            PrirorioDic.dic["chapter"].Add(dicItem["name"].ToString(), ChapterInit);
                        }
                        else
                        {
                            Debug.LogError(" !!!!  已经存在这个子键 注意名称冲突:   Chapter   ");
                        }
                    }
                }
                else
                {
                    Debug.LogError(" !!!! 字典中已经包含这个最高主键:    Chapter   ");
                }
            }
            else
            {
                Debug.LogError("目标文件不存在:" + fullPath);
            }
        }


    }
}
