/*
 * Loads the skill table from a decrypted Resources text asset into SkillData objects registered in
 * PrirorioDic.invariant["skill"] by their "name", and computes a skill's current cooldown and
 * effect values from its upgrade count. Each of the three calculation methods looks up the skill's
 * SkillLevelData in the "skillLevel" table by the same Name and reads its Intensify through
 * MixControl.GetMix, so that table must be loaded and hold the skill before they are called.
 * Loaded numbers are kept in SetMix form, unwrapped with GetMix for arithmetic and wrapped with
 * SetMix again in each result.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;


namespace CoreSystem
{
    /// <summary>
    /// 技能全局数据
    /// </summary>
    public static class Skill
    {
        /// <summary>
        /// Path relative to a Resources folder, with no extension.
        /// </summary>
        static string fullPath = PathManager.invariantPath + "skill";
        /// <summary>
        /// 初始化信息
        /// </summary>
        public static void Init()
        {
            Debug.Log("<color=blue>***********初始化Skill***********</color>");

            AddInvariant(fullPath);
        }


        /// <summary>
        /// 初始化 从Json文件里面获取
        /// </summary>
        /// <param name="fullPath"></param>
        public static void AddInvariant(string fullPath)
        {
            //获取json文件
            TextAsset data = Resources.Load(fullPath) as TextAsset;
            // An absent or non-text asset goes to the error log and no "skill" table is
            // registered.
            if (data != null)
            {
                //解密文件
                string confStr = FileControl.DecryptConf(data.text);

                //创建字典
                PrirorioDic.invariant.Add("skill", new Dictionary<string, object>());

                //解析Json文件
                Dictionary<string, object> _jsonData = Json.Deserialize(confStr) as Dictionary<string, object>;
                // The "skill" table is registered before parsing, so a row that throws leaves it
                // with only the earlier rows; the JSON root must contain a "skill" array.
                List<object> _table = _jsonData["skill"] as List<object>;


                foreach (var item in _table)
                {
                    Dictionary<string, object> itemDic = (Dictionary<string, object>)item;
                    SkillData md = new SkillData();

                    // Each key read for a row must be present and non-null; skillTarAlliance is
                    // parsed with int.Parse and kept as a plain int.
                    md.Name = itemDic["name"].ToString();
                    md.SkillName = itemDic["skillName"].ToString();
                    md.Profile = itemDic["profile"].ToString();
                    md.Icon = itemDic["icon"].ToString();
                    md.UnlockProfile = itemDic["unlockProfile"].ToString();
                    md.SkillTarAlliance = int.Parse(itemDic["skillTarAlliance"].ToString());
                    md.ModelPath = itemDic["modelPath"].ToString();
                    md.EffectPath = itemDic["effectPath"].ToString();

                    // These five use FileControl.SetMix on a float parsed from the value's text,
                    // and maxIntensify uses its string overload, while the effect value lists
                    // below use MixControl.SetMix.
                    md.Cd = FileControl.SetMix(System.Convert.ToSingle(itemDic["cd"].ToString()));
                    md.GrowCd = FileControl.SetMix(System.Convert.ToSingle(itemDic["growCd"].ToString()));
                    md.EffectR = FileControl.SetMix(System.Convert.ToSingle(itemDic["effectR"].ToString()));
                    md.UseR = FileControl.SetMix(System.Convert.ToSingle(itemDic["useR"].ToString()));
                    md.WarnR = FileControl.SetMix(System.Convert.ToSingle(itemDic["warnR"].ToString()));
                    md.MaxIntensify = FileControl.SetMix((itemDic["maxIntensify"].ToString()));

                    List<object> effects = itemDic["effects"] as List<object>;

                    // Effects, Values, AdditionalValues, AddValues and AddPercentValues are only
                    // created when their JSON array is non-empty, so an empty array leaves the
                    // property null; the calculation methods use that null to choose between the
                    // flat and percentage formulas. The key must still exist and be an array, or
                    // Count throws.
                    if (effects.Count > 0)
                    {
                        md.Effects = new List<string>();
                        foreach (var item2 in effects)
                        {
                            md.Effects.Add(item2.ToString());
                        }
                    }
                    List<object> values = itemDic["values"] as List<object>;

                    if (values.Count > 0)
                    {
                        md.Values = new List<float>();
                        foreach (var item2 in values)
                        {
                            // float.Parse runs on the element text before SetMix, so a non-numeric
                            // entry throws and stops the load.
                            md.Values.Add(MixControl.SetMix(float.Parse(item2.ToString())));

                        }
                    }
                    // Read from the JSON key "additionalValue" into AdditionalValues.
                    List<object> additionalValues = itemDic["additionalValue"] as List<object>;

                    if (additionalValues.Count > 0)
                    {
                        md.AdditionalValues = new List<float>();
                        foreach (var item2 in additionalValues)
                        {
                            md.AdditionalValues.Add(MixControl.SetMix(float.Parse(item2.ToString())));

                        }
                    }
                    List<object> addValues = itemDic["addValues"] as List<object>;

                    if (addValues.Count > 0)
                    {
                        md.AddValues = new List<float>();
                        foreach (var item2 in addValues)
                        {
                            md.AddValues.Add(MixControl.SetMix(float.Parse(item2.ToString())));

                        }
                    }
                    List<object> addPercentValues = itemDic["addPercentValues"] as List<object>;

                    if (addPercentValues.Count > 0)
                    {
                        md.AddPercentValues = new List<float>();
                        foreach (var item2 in addPercentValues)
                        {
                            md.AddPercentValues.Add(MixControl.SetMix(float.Parse(item2.ToString())));

                        }
                    }
                    // Unlike the effect lists, the three unlock condition lists are always
                    // created, so they are empty rather than null when the array is empty.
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


                    // A repeated "name" makes Dictionary.Add throw and stops the remaining rows
                    // from loading.
                    PrirorioDic.invariant["skill"].Add(itemDic["name"].ToString(), md);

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
    /// 技能表
    /// </summary>
    public class SkillData : InvariantData, IRelease
    {
        /// <summary>
        /// 目标阵营//技能作用对象
        /// </summary>
        public int SkillTarAlliance { get; set; }
        string skillName;//技能姓名
        string profile;//技能简介
        string icon;//技能小头像
        float cd;//技能cd
        float growCd;//技能成长cd
        int maxIntensify;//技能可强化次数   施加技能对象

        /// <summary>
        /// 技能解锁条件种类
        /// </summary>
        List<string> unlockCondType;
        /// <summary>
        /// 技能解锁条件类型名字
        /// </summary>
        List<string> unlockCondName;
        /// <summary>
        /// 技能解锁条件数量 需要累计多少到达条件
        /// </summary>
        List<int> unlockCondValue;
        string unlockProfile;//技能解锁简介

        /// <summary>
        /// 技能会触发的特效
        /// </summary>
        List<string> effects;
        /// <summary>
        /// 针对该技能的对应特效 触发的特效的基础值
        /// </summary>
        List<float> values;
        /// <summary>
        /// 技能等级升级 针对该技能的对应特效 触发的特效增加的基础值是固定值
        /// </summary>
        List<float> additionalValue;
        /// <summary>
        /// 技能等级升级 针对该技能的对应特效 触发的特效增加的基础值  Values是整体的增加值
        /// </summary>
        List<float> addValues;
        /// <summary>
        /// 技能等级升级 针对该技能的对应特效 触发的特效增加的基础值 AdditionalValues是整体的百分比增加
        /// </summary>
        List<float> addPercentValues;

        string modelPath;//轨迹模型路径
        string effectPath;//特效路径

        /// <summary>
        /// //作用范围 比如爆破一类的大招是范围
        /// 定点一类范围是技能释放的范围 攻击地点的范围？
        /// </summary>
        float effectR;
        /// <summary>
        /// //目标探测距离 探测使用距离 触发技能距离 使用距离
        /// </summary>
        float useR;

        /// <summary>
        /// //警告范围 光圈警告时候的范围
        /// </summary>
        float warnR;
        #region 封装
        /// <summary>
        /// 模型路径
        /// </summary>
        public string ModelPath
        {
            get
            {
                return modelPath;
            }

            set
            {
                modelPath = value;
            }
        }
        /// <summary>
        /// 特效路径
        /// </summary>
        public string EffectPath
        {
            get
            {
                return effectPath;
            }

            set
            {
                effectPath = value;
            }
        }
        /// <summary>
        /// 作用范围
        /// </summary>
        public float EffectR
        {
            get
            {
                return effectR;
            }

            set
            {
                effectR = value;
            }
        }
        /// <summary>
        /// 效果值集合
        /// </summary>
        public List<string> Effects
        {
            get
            {
                return effects;
            }

            set
            {
                effects = value;
            }
        }
        /// <summary>
        /// 作用效果数值集合
        /// </summary>
        public List<float> Values
        {
            get
            {
                return values;
            }

            set
            {
                values = value;
            }
        }

        /// <summary>
        /// Backed by additionalValue, loaded from the "additionalValue" key; null when that array
        /// was empty.
        /// </summary>
        public List<float> AdditionalValues
        {
            get
            {
                return additionalValue;
            }

            set
            {
                additionalValue = value;
            }
        }

        /// <summary>
        /// Null when the JSON array was empty; a non-null list makes GetCurSkillMixValue and
        /// GetCurSkillMixAddValue try the flat formula first.
        /// </summary>
        public List<float> AddValues
        {
            get
            {
                return addValues;
            }

            set
            {
                addValues = value;
            }
        }

        /// <summary>
        /// Null when the JSON array was empty; the percentage formula is used only when the flat
        /// one is skipped or throws.
        /// </summary>
        public List<float> AddPercentValues
        {
            get
            {
                return addPercentValues;
            }

            set
            {
                addPercentValues = value;
            }
        }

        /// <summary>
        /// 技能范围
        /// </summary>
        public float UseR
        {
            get
            {
                return useR;
            }

            set
            {
                useR = value;
            }
        }
        /// <summary>
        /// 范围警告
        /// </summary>
        public float WarnR
        {
            get
            {
                return warnR;
            }

            set
            {
                warnR = value;
            }
        }
        /// <summary>
        /// 技能中文名
        /// </summary>
        public string SkillName
        {
            get
            {
                return skillName;
            }

            set
            {
                skillName = value;
            }
        }
        /// <summary>
        /// 技能简介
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
        /// 冷却时间
        /// </summary>
        public float Cd
        {
            get
            {
                return cd;
            }

            set
            {
                cd = value;
            }
        }
        /// <summary>
        /// 强化次数
        /// </summary>
        public int MaxIntensify
        {
            get
            {
                return maxIntensify;
            }

            set
            {
                maxIntensify = value;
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
        /// 技能成长时间
        /// </summary>
        public float GrowCd
        {
            get
            {
                return growCd;
            }

            set
            {
                growCd = value;
            }
        }
        #endregion
        #region 自定义方法

        /// <summary>
        ///  获取CD
        /// </summary>
        /// <returns></returns>
        public float GetGrowCD()
        {
            // Throws NullReferenceException if PrirorioDic has no "skillLevel" entry for this Name.
            SkillLevelData skill = PrirorioDic.GetData("skillLevel", Name) as SkillLevelData;
            // With Cd 10, GrowCd -0.5 and an Intensify of 4 the result is 10 + (-0.5 × 4) = 8, so
            // a negative GrowCd shortens the cooldown per upgrade and a positive one lengthens it;
            // an Intensify of 0 returns Cd unchanged.
            int add = MixControl.GetMix(skill.Intensify);
            return MixControl.SetMix(MixControl.GetMix(Cd) + MixControl.GetMix(GrowCd) * add);
        }

        /// <summary>
        /// 强化后的数值
        /// </summary>
        /// <param name="index"></param>
        /// <param name="baseValue">基本值</param>
        /// <returns></returns>
        public float GetCurSkillMixValue(int index, float baseValue)
        {
            // Same lookup as GetGrowCD, made outside any try block, so a skill with no level entry
            // is not caught here.
            SkillLevelData skill = PrirorioDic.GetData("skillLevel", Name) as SkillLevelData;
            int add = MixControl.GetMix(skill.Intensify);

            // Both stay 0 unless a branch below sets them, so the final formula reduces to
            // values[index] when neither list applies.
            float a_value = 0;//加成数值
            float p_value = 0.0f;//加成百分比

            // Flat formula: values[index] + Intensify × addValues[index], with baseValue ignored;
            // values 20, addValues 5 and Intensify 3 give 35.
            if (addValues != null)
            {
                try
                {
                    // If addValues[index] throws, a_value stays 0; if only values[index] throws
                    // (values null or too short), a_value keeps its computed amount and feeds the
                    // fallback formula below. The catch is silent.
                    a_value = add * MixControl.GetMix(addValues[index]);
                    return MixControl.SetMix(MixControl.GetMix(values[index]) + a_value);
                }
                catch (System.Exception)
                {
                }

            }
            // Percentage formula, tried when addValues is null or the flat attempt threw:
            // baseValue × (1 + values[index] + Intensify × addPercentValues[index]); baseValue
            // 100, values 0.1, addPercentValues 0.05 and Intensify 2 give 100 × 1.2 = 120.
            if (addPercentValues != null)
            {
                try
                {
                    p_value = add * MixControl.GetMix(addPercentValues[index]);
                    return MixControl.SetMix(baseValue * (1 + MixControl.GetMix(values[index]) + p_value));
                }
                catch (System.Exception)
                {
                    // Logged only when the percentage attempt throws, such as an index past the
                    // end of values or addPercentValues.
                    Debug.LogWarning(string.Format("<color=yellow>警告:技能基础值和等级提升值 不为同种类型,可能是:数值+百分比,index={0}</color>", index));
                }


            }
            // Reached when both attempts were skipped or threw; values[index] is read with no
            // guard here, so a null values list or an out-of-range index throws to the caller.
            float newValue = (MixControl.GetMix(values[index]) + a_value) * (1 + p_value);
            return MixControl.SetMix(newValue);
        }

        /// <summary>
        /// 强化后增加的差值
        /// </summary>
        /// <returns></returns>
        public float GetCurSkillMixAddValue(int index)
        {
            // Same lookup as the other two methods, also outside any try block.
            SkillLevelData skill = PrirorioDic.GetData("skillLevel", Name) as SkillLevelData;
            int add = MixControl.GetMix(skill.Intensify);

            // Returns only what upgrades add, Intensify × addValues[index], without the base
            // value: 3 × 5 = 15.
            if (addValues != null)
            {
                try
                {
                    return MixControl.SetMix(add * MixControl.GetMix(addValues[index]));
                }
                catch (System.Exception)
                {

                }

            }
            // The percentage case returns the whole percentage, base included: values[index] +
            // Intensify × addPercentValues[index], so 0.1 + 2 × 0.05 = 0.2.
            if (addPercentValues != null)
            {
                try
                {
                    return MixControl.SetMix(MixControl.GetMix(values[index]) + add * MixControl.GetMix(addPercentValues[index]));
                }
                catch
                {

                }
            }
            // Reached when neither list exists or both attempts threw; the error is logged and 0
            // is returned instead of throwing.
            Debug.LogError(string.Format("<color=yellow>获取当前加成数值出错,index={0}</color>", index));
            return 0;
        }

        #endregion
    }



}
