/*
 * Loads the talent table from a decrypted Resources text asset: each row of the "talent" array
 * becomes a TalentData stored in PrirorioDic.invariant["talent"] under its "name". LevelMax and
 * AndOr go through MixControl.SetMix after Convert.ToInt32, the integer lists through the SetMix
 * string overload, and text fields and string lists are copied as they are. TalentData holds the
 * parsed values behind properties with no validation.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;


namespace CoreSystem
{
   /// <summary>
   /// 天赋全局数据
   /// </summary>
   public static class Talent
    {
        /// <summary>
        /// Path relative to a Resources folder, with no extension.
        /// </summary>
        static string fullPath = PathManager.invariantPath + "talent";
        /// <summary>
        /// 初始化信息
        /// </summary>
        public static void Init()
        {
            Debug.Log("<color=blue>***********初始化Talent***********</color>");

            AddInvariant(fullPath);
        }

        /// <summary>
        ///  初始化 从Json文件里面获取
        /// </summary>
        /// <param name="fullPath"></param>
        public static void AddInvariant(string fullPath)
        {
            //获取json文件
            TextAsset data = Resources.Load(fullPath) as TextAsset;
            // An absent or non-text asset goes to the error log and no "talent" table is
            // registered.
            if (data!=null)
            {
                //解密文件
                string confStr = FileControl.DecryptConf(data.text);

                //创建字典
                PrirorioDic.invariant.Add("talent", new Dictionary<string, object>());

                //解析Json文件
                Dictionary<string, object> _jsonData = Json.Deserialize(confStr) as Dictionary<string, object>;
                // The "talent" table is registered before parsing, so a row that throws leaves it
                // with only the earlier rows; the JSON root must contain a "talent" array.
                List<object> _table = _jsonData["talent"] as List<object>;
                foreach (var item in _table)
                {
                    Dictionary<string, object> itemDic= (Dictionary<string,object>)item;
                    TalentData md = new TalentData();
                    // Every key read for a row must exist and be non-null, or the indexer or
                    // ToString throws and the remaining rows are not loaded.
                    md.Name= itemDic["name"].ToString();
                    md.TalentName= itemDic["talentName"].ToString();
                    md.Profile= itemDic["profile"].ToString();
                    md.Icon= itemDic["icon"].ToString();
                    md.Type = itemDic["type"].ToString();
                    md.UnlockProfile = itemDic["unlockProfile"].ToString();
                    // Convert.ToInt32 rounds a fractional JSON number to the nearest integer, ties
                    // to even (4.5 becomes 4), before SetMix is applied.
                    md.LevelMax = MixControl.SetMix(System.Convert.ToInt32( itemDic["levelMax"]));

                    // andOr is wrapped by SetMix like levelMax, so the stored AndOr is the SetMix
                    // result of the file's value, not the value itself.
                    md.AndOr = MixControl.SetMix(System.Convert.ToInt32(itemDic["andOr"]));

                    // All six lists are always created, so an empty JSON array gives an empty
                    // list, never null; elements keep file order.
                    List<object> unlockCondType = itemDic["unlockCondType"] as List<object>;
                    List<string> unlockCondTypes = new List<string>();
                    foreach (var item2 in unlockCondType)
                    {
                        unlockCondTypes.Add(item2.ToString());
                    }
                    md.UnlockCondType = unlockCondTypes;

                    List<object> unlockCondName = itemDic["unlockCondName"] as List<object>;
                    List<string> unlockCondNames = new List<string>();
                    foreach (var item2 in unlockCondName)
                    {
                        unlockCondNames.Add(item2.ToString());
                    }
                    md.UnlockCondName = unlockCondNames;

                    List<object> unlockCondValue = itemDic["unlockCondValue"] as List<object>;
                    List<int> unlockCondValues = new List<int>();
                    foreach (var item2 in unlockCondValue)
                    {
                        unlockCondValues.Add(MixControl.SetMix(item2.ToString()));
                    }
                    md.UnlockCondValue = unlockCondValues;

                    // consume elements go through the SetMix string overload and are stored as
                    // ints.
                    List<object> consume = itemDic["consume"] as List<object>;
                    List<int> consumes = new List<int>();
                    foreach (var item2 in consume)
                    {
                        consumes.Add(MixControl.SetMix(item2.ToString()));
                    }
                    md.Consume = consumes;

                    List<object> resultType = itemDic["resultType"] as List<object>;
                    List<string> resultTypes = new List<string>();
                    foreach (var item2 in resultType)
                    {
                        resultTypes.Add(item2.ToString());
                    }
                    md.ResultType = resultTypes;

                    List<object> resultName = itemDic["resultName"] as List<object>;
                    List<string> resultNames = new List<string>();
                    foreach (var item2 in resultName)
                    {
                        resultNames.Add(item2.ToString());
                    }
                    md.ResultName = resultNames;

                    List<object> resultValue = itemDic["resultValue"] as List<object>;
                    List<int> resultValues = new List<int>();
                    foreach (var item2 in resultValue)
                    {
                        resultValues.Add(MixControl.SetMix(item2.ToString()));
                    }
                    md.ResultValue = resultValues;

                    // A repeated "name" makes Dictionary.Add throw and stops the remaining rows
                    // from loading.
                    PrirorioDic.invariant["talent"].Add(itemDic["name"].ToString(), md);

                }
                Debug.Log("成功");
            }
            else
            {
                Debug.LogError("没有读取到文件:   "+ fullPath);
            }
        }
    }

    /// <summary>
    /// 天赋数据表
    /// </summary>
    public class TalentData: InvariantData
    {


        string talentName;//英雄姓名

        string profile;//英雄简介
        string icon;//英雄小头像
        string unlockProfile;//英雄解锁条件简介

        /// <summary>
        /// unlockCondType, unlockCondName and unlockCondValue are filled from three separate JSON
        /// arrays, and the loader does not compare their lengths.
        /// </summary>
        List<string> unlockCondType;

        List<string> unlockCondName;

        List<int> unlockCondValue;
        /// <summary>
        /// levelMax and andOr hold SetMix results, not the raw numbers from the file.
        /// </summary>
        int levelMax;//等级上限

        int andOr;//匹配结果集合，并或运算：0.集合并运算  1.集合或运算
        List<int> consume;//升级消耗 
        string type;   //被动GS   或者  武器控制XC

        /// <summary>
        /// resultType, resultName and resultValue likewise come from three separate arrays, with
        /// resultValue elements passed through the SetMix string overload.
        /// </summary>
        List<string> resultType;
        List<string> resultName;
        List<int> resultValue;


        #region 封装
        /// <summary>
        /// 天赋名字
        /// </summary>
        public string TalentName
        {
            get
            {
                return talentName;
            }

            set
            {
                talentName = value;
            }
        }

        /// <summary>
        /// 简介
        /// </summary>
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
        /// <summary>
        /// 小头像
        /// </summary>
        public string Icon
        {
            get
            {
                return icon;
            }

            set
            {
                icon = value;
            }
        }
        /// <summary>
        /// 解锁条件类型集合
        /// </summary>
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
        /// <summary>
        /// 解锁条件类型名称集合
        /// </summary>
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
        /// <summary>
        /// 解锁条件数值集合
        /// </summary>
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
        /// <summary>
        /// 天赋等级上限
        /// </summary>
        public int LevelMax
        {
            get
            {
                return levelMax;
            }

            set
            {
                levelMax = value;
            }
        }
        /// <summary>
        /// 消耗的货币
        /// </summary>
        public List<int> Consume
        {
            get
            {
                return consume;
            }

            set
            {
                consume = value;
            }
        }
        /// <summary>
        /// 类别  被动GS   或者  武器控制XC
        /// </summary>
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

        /// <summary>
        /// Filled from the row's "resultType" array; returns the shared list itself, not a copy.
        /// </summary>
        public List<string> ResultType
        {
            get
            {
                return resultType;
            }

            set
            {
                resultType = value;
            }
        }

        /// <summary>
        /// Filled from the row's "resultName" array; returns the shared list itself.
        /// </summary>
        public List<string> ResultName
        {
            get
            {
                return resultName;
            }

            set
            {
                resultName = value;
            }
        }

        /// <summary>
        /// Filled from the row's "resultValue" array; each element is a SetMix result.
        /// </summary>
        public List<int> ResultValue
        {
            get
            {
                return resultValue;
            }

            set
            {
                resultValue = value;
            }
        }
        /// <summary>
        /// 解锁简介
        /// </summary>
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
        /// <summary>
        /// 匹配结果集合，并或运算：0.集合并运算  1.集合或运算   默认 并运算
        /// </summary>
        public int AndOr
        {
            // Returns the stored SetMix result unchanged.
            get
            {
                return andOr;
            }

            set
            {
                andOr = value;
            }
        }
        #endregion







    }

}
