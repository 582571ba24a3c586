/*
 * Reads the achievement config from Resources and turns its text into JSON through
 * FileControl.DecryptConf, which does a Base64 decode and then Zxo.OBLETRO_DE. It parses that JSON
 * with MiniJSON, and each element of the top-level "achievement" array becomes an AchievementData
 * stored under its "name" in PrirorioDic.invariant["achievement"]. String fields are copied as
 * text. targetValue, awardValue and each unlock condition value pass through MixControl.SetMix
 * before they are stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace CoreSystem
{
    /// <summary>
    /// Loads the fixed achievement table into PrirorioDic.invariant, with no saved overlay.
    /// </summary>
    public static class Achievement
    {
        // 成就已解锁的存储设计在 invariant 文件夹中 ，这样可以实现方便的调用。数据结构有别于之前的，但是足够简单易用
        private static string fullPath = PathManager.invariantPath + "achievement";

        /// <summary>
        /// Loads from the static fullPath. A second call in one session reaches
        /// PrirorioDic.invariant.Add with the existing "achievement" key, and Dictionary.Add throws
        /// on a repeated key, so call it once.
        /// </summary>
        public static void Init()
        {
            Debug.Log("<color=blue>***********初始化Achievement***********</color>");
            AddInvariant(fullPath);
        }

        public static void AddInvariant(string fullPath)
        {
            //  1. 加载文件，创建键key
            TextAsset _Text = (TextAsset)Resources.Load(fullPath);   //  读取        
            // Resources.Load returns null when no asset sits at that path; then nothing is added
            // and only the error below is logged.
            if (_Text != null)
            {
                //  2. 对文件解密，得到 string
                string json = FileControl.DecryptConf(_Text.text);
                //  3. 构建最高层字典  PrirorioDic == Prirorio Dictionary
                PrirorioDic.invariant.Add("achievement", new Dictionary<string, object>());
                //  4. 解析
                //  info 键中 存储的 Value 解析出来
                Dictionary<string, object> rootDic = Json.Deserialize(json) as Dictionary<string, object>;
                // The JSON root must be an object whose "achievement" member is an array of
                // objects holding every key read below. A missing key makes the indexer throw
                // KeyNotFoundException.
                List<object> list = rootDic["achievement"] as List<object>;
                // 遍历 achievement 集合 解析 achievement 中 每个节点的内容
                foreach (object _achiDic in list)
                {
                    // 把遍历到的每一项 先转换为 Dictionary 类型
                    Dictionary<string, object> achiDic = (Dictionary<string, object>)_achiDic;
                    // The two ints are stored as MixControl.SetMix results, not as the table
                    // numbers. Convert.ToInt32 is needed because MiniJSON hands numbers back as
                    // long or double.
                    AchievementData data = new AchievementData
                    {
                        Name = achiDic["name"].ToString(),
                        AchievementName = achiDic["achievementName"].ToString(),
                        Profile = achiDic["profile"].ToString(),
                        Icon = achiDic["icon"].ToString(),
                        UnlockProfile = achiDic["unlockProfile"].ToString(),
                        AwardIcon = achiDic["awardIcon"].ToString(),
                        TargetType = achiDic["targetType"].ToString(),
                        TargetName = achiDic["targetName"].ToString(),
                        TargetValue = MixControl.SetMix(Convert.ToInt32(achiDic["targetValue"])),
                        AwardType = achiDic["awardType"].ToString(),
                        AwardName = achiDic["awardName"].ToString(),
                        AwardValue = MixControl.SetMix(Convert.ToInt32(achiDic["awardValue"])),
                    };

                    // 解析数据类型
                    List<object> _condType = achiDic["unlockCondType"] as List<object>;
                    // Each JSON array becomes a typed list in source order, so entries at the same
                    // index in the three condition lists come from the same position in their
                    // arrays.
                    List<string> condType = new List<string>();
                    foreach (object c in _condType)
                    {
                        condType.Add(c.ToString());
                    }
                    data.UnlockCondType = condType;

                    List<object> _condName = achiDic["unlockCondName"] as List<object>;
                    List<string> condName = new List<string>();
                    foreach (object c in _condName)
                    {
                        condName.Add(c.ToString());
                    }
                    data.UnlockCondName = condName;

                    List<object> _condValue = achiDic["unlockCondValue"] as List<object>;
                    List<int> condValue = new List<int>();
                    foreach (object c in _condValue)
                    {
                        // Condition values use the string overload of MixControl.SetMix, while
                        // targetValue is converted with Convert.ToInt32 first.
                        condValue.Add(MixControl.SetMix(c.ToString()));
                    }
                    data.UnlockCondValue = condValue;

                    List<object> _allTarget = achiDic["allTarget"] as List<object>;
                    List<string> allTarget = new List<string>();
                    foreach (object at in _allTarget)
                    {
                        allTarget.Add(at.ToString());
                    }
                    data.AllTarget = allTarget;

                    // Keyed by the same "name" given to data.Name; a repeated name makes Add throw
                    // and ends the loop.
                    PrirorioDic.invariant["achievement"].Add(achiDic["name"].ToString(), data);
                }
                Debug.Log("成功");
            }
            else
            {
                Debug.LogError("没有读取到文件:   " + fullPath);
            }
        }

    }
}
