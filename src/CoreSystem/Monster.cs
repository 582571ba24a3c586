/*
 * Loads the monster table from a text asset under Resources, decrypts it with
 * FileControl.DecryptConf, parses it with MiniJSON and turns each row of the top-level "monster"
 * array into a MonsterData object. Each object goes into the shared PrirorioDic.invariant table
 * under the "monster" key, keyed by the row's "name" value. Init is the entry point and only
 * forwards a fixed path to AddInvariant. Most numeric fields pass through MixControl.SetMix, and
 * two through FileControl.SetMix, so what is stored is whatever SetMix returns rather than the raw
 * number. MonsterData is a plain holder whose properties read and write backing fields with no
 * checks.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;


namespace CoreSystem
{
    /// <summary>
    /// 怪物全局数据
    /// </summary>
    public static class Monster
    {
        /// <summary>
        /// Path relative to a Resources folder and without a file extension, as Resources.Load
        /// expects; it is built once, when the class is first used, from PathManager.invariantPath.
        /// </summary>
        static string fullPath = PathManager.invariantPath + "monster";
        /// <summary>
        /// 初始化信息
        /// </summary>
        public static void Init()
        {
            // The color tags are Unity rich text, so the console shows this line in blue.
            Debug.Log("<color=blue>***********初始化Monster***********</color>");

            // Passes the class's own path; AddInvariant accepts any path but always registers what
            // it reads under the "monster" key, so a second call adds that same key to
            // PrirorioDic.invariant again.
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
            // Resources.Load gives null when no asset exists at the path, and the as-cast gives
            // null when the asset is not a TextAsset; either case goes to the error log and no
            // "monster" table is registered.
            if (data != null)
            {
                //解密文件
                string confStr = FileControl.DecryptConf(data.text);

                //创建字典
                PrirorioDic.invariant.Add("monster", new Dictionary<string, object>());

                //解析Json文件
                Dictionary<string, object> _jsonData = Json.Deserialize(confStr) as Dictionary<string, object>;
                // The empty "monster" table is registered before any row is parsed, so if a row
                // below throws (absent key, null value, unparsable number) the table stays
                // registered with only the rows added before that one. The JSON root must hold a
                // "monster" array, otherwise _table is null and the foreach throws.
                List<object> _table = _jsonData["monster"] as List<object>;
                foreach (var item in _table)
                {
                    // MiniJSON gives Dictionary<string, object> for JSON objects; this hard cast
                    // throws InvalidCastException if an array element is anything else.
                    Dictionary<string, object> itemDic = (Dictionary<string, object>)item;
                    // Every key read here must exist in the row, or the indexer throws
                    // KeyNotFoundException, and a JSON null throws on ToString. Job and Type are
                    // both filled from the same "type" key, and LookRangeMax comes from
                    // "lookDisMax". Floats are parsed from the value's text with Convert.ToSingle;
                    // CallMonsterMaxTimes, NumberBullets and AssassinateDegree pass the raw text
                    // to the SetMix string overload; MapMarker uses int.Parse with no SetMix; Hp
                    // and Damage convert the JSON number object directly with Convert.ToInt32,
                    // which rounds 12.5 to 12.
                    MonsterData md = new MonsterData()
                    {
                        Name = itemDic["name"].ToString(),
                        Job = itemDic["type"].ToString(),
                        MonsterName = itemDic["monsterName"].ToString(),
                        Profile = itemDic["profile"].ToString(),
                        Type = itemDic["type"].ToString(),//monsterType
                        Icon = itemDic["icon"].ToString(),
                        Model3d = itemDic["model3d"].ToString(),
                        Picture = itemDic["picture"].ToString(),
                        WeaponPath = itemDic["weaponPath"].ToString(),
                        WeaponPoint = itemDic["weaponPoint"].ToString(),
                        corpsePaht = itemDic["corpsePaht"].ToString(),
                        effectPath = itemDic["effectPath"].ToString(),
                        Dis = MixControl.SetMix(System.Convert.ToSingle(itemDic["dis"].ToString())),
                        AtkRecover = MixControl.SetMix(System.Convert.ToSingle(itemDic["atkRecover"].ToString())),
                        LookDis = MixControl.SetMix(System.Convert.ToSingle(itemDic["lookDis"].ToString())),
                        LookRangeMax = MixControl.SetMix(System.Convert.ToSingle(itemDic["lookDisMax"].ToString())),
                        LookRotation = MixControl.SetMix(System.Convert.ToSingle(itemDic["lookRotation"].ToString())),
                        LookTeam = MixControl.SetMix(System.Convert.ToSingle(itemDic["lookTeam"].ToString())),
                        LookFrequency = MixControl.SetMix(System.Convert.ToSingle(itemDic["lookFrequency"].ToString())),
                        HearDis = MixControl.SetMix(System.Convert.ToSingle(itemDic["hearDis"].ToString())),
                        HearGapTime = MixControl.SetMix(System.Convert.ToSingle(itemDic["hearGapTime"].ToString())),
                        EscapeHpLowerRate = MixControl.SetMix(System.Convert.ToSingle(itemDic["escapeHpLowerRate"].ToString())),
                        EscapeOccurRate = MixControl.SetMix(System.Convert.ToSingle(itemDic["escapeOccurRate"].ToString())),
                        FindCorpsEscapeOccurRate = MixControl.SetMix(System.Convert.ToSingle(itemDic["findCorpsEscapeOccurRate"].ToString())),
                        EscapeHelpR = MixControl.SetMix(System.Convert.ToSingle(itemDic["escapeHelpR"].ToString())),
                        HurtHelpR = MixControl.SetMix(System.Convert.ToSingle(itemDic["hurtHelpR"].ToString())),
                        BulletFlySpeed = MixControl.SetMix(System.Convert.ToSingle(itemDic["bulletFlySpeed"].ToString())),//子弹飞行速度
                        BulletFlyTime = MixControl.SetMix(System.Convert.ToSingle(itemDic["bulletFlyTime"].ToString())),//生存时间
                        CallMonsterHpLowerRate = MixControl.SetMix(System.Convert.ToSingle(itemDic["callMonsterHpLowerRate"].ToString())),
                        CallMonsterGapTime = MixControl.SetMix(System.Convert.ToSingle(itemDic["callMonsterGapTime"].ToString())),
                        CallMonsterMaxTimes = MixControl.SetMix(itemDic["callMonsterMaxTimes"].ToString()),
                        ReboundTime= FileControl.SetMix(System.Convert.ToSingle(itemDic["reboundTime"].ToString())),
                        NumberBullets= FileControl.SetMix((itemDic["numberBullets"].ToString())),
                        AssassinateRadii= MixControl.SetMix(System.Convert.ToSingle(itemDic["assassinateRadii"].ToString())),//暗杀怪范围
                        AssassinateDegree= MixControl.SetMix((itemDic["assassinateDegree"].ToString())),//暗杀怪角度
                        MapMarker= int.Parse(itemDic["mapMarker"].ToString()),

                        Hp = MixControl.SetMix(System.Convert.ToInt32(itemDic["hp"])),
                        Damage = MixControl.SetMix(System.Convert.ToInt32(itemDic["damage"])),

                        Msp = MixControl.SetMix(System.Convert.ToSingle(itemDic["msp"].ToString())),
                        Wsp = MixControl.SetMix(System.Convert.ToSingle(itemDic["wsp"].ToString())),
                        Aspd= MixControl.SetMix(System.Convert.ToSingle(itemDic["aspd"].ToString())),

                    };
                    // skillIds must be a JSON array; each element is stored by its string form, so
                    // a numeric id 1001 becomes "1001". An empty array gives an empty list, not
                    // null.
                    List<object> skillIds = itemDic["skillIds"] as List<object>;
                    List<string> skills = new List<string>();
                    foreach (var item2 in skillIds)
                    {
                        skills.Add(item2.ToString());
                    }
                    md.SkillIds = skills;

                    // Each hpUp element goes through the SetMix string overload in file order; the
                    // list length is whatever the row supplies and is not compared with damageUp.
                    List<object> hpUp = itemDic["hpUp"] as List<object>;
                    List<int> hpUpList = new List<int>();
                    foreach (var item3 in hpUp)
                    {
                        hpUpList.Add(MixControl.SetMix(item3.ToString()));
                    }
                    md.HpUp = hpUpList;

                    // Built the same way as hpUp, from the row's "damageUp" array.
                    List<object> damageUp = itemDic["damageUp"] as List<object>;
                    List<int> damageUpList = new List<int>();
                    foreach (var item4 in damageUp)
                    {
                        damageUpList.Add(MixControl.SetMix(item4.ToString()));
                    }
                    md.DamageUp =damageUpList;

                    // The key is read again from "name", so it always equals md.Name; a repeated
                    // name makes Dictionary.Add throw and stops the remaining rows from loading.
                    PrirorioDic.invariant["monster"].Add(itemDic["name"].ToString(), md);
                }
                // Logged once, after every row has been added.
                Debug.Log("成功");
            }
            else
            {
                // Reached when the asset is absent or not a TextAsset; nothing is registered and
                // no exception is raised, so startup continues without a monster table.
                Debug.LogError("没有读取到文件:   " + fullPath);
            }
        }
    }


    /// <summary>
    /// 虫族表
    /// </summary>
    public class MonsterData : InvariantData
    {

        /// <summary>
        /// Backing fields for the properties below; Name is not declared here and comes from
        /// InvariantData, set by the loader from the row's "name".
        /// </summary>
        string monsterName;//英雄姓名
        string type;//类型
        string profile;//英雄简介
        string model3d;//模型
        string weaponPath;//模型
        string icon;//英雄小头像
        string picture;//大头像
        /// <summary>
        /// hp and damage hold MixControl.SetMix results, not plain JSON numbers; every float field
        /// here also receives a SetMix result, from MixControl except reboundTime, which uses
        /// FileControl.
        /// </summary>
        int hp;//基础属性 血量
        int damage;//攻击
        float aspd;//攻击速度
        float msp;//移动速度

        float wsp;//武器移动速度
        float dis;//攻击距离
        float reboundTime;//后坐力
        int numberBullets;//装弹量
        List<string> skillIds;//拥有的技能
        /// <summary>
        /// hpUp and damageUp are copied element by element from JSON arrays in file order; after a
        /// successful load they are never null, though they can be empty.
        /// </summary>
        List<int> hpUp;//生命值
        List<int> damageUp;//攻击力
        string weaponPoint;
        //=============
        float escapeHpLowerRate;//逃跑后重新寻找血量高于该值目标的概率
        float escapeOccurRate;//逃跑后开始找下一个目标的概率
        float findCorpsEscapeOccurRate;//发现同一阵营的尸体逃跑的概率
        float escapeHelpR;//逃跑后一定范围内同类怪会跟着逃跑
        float hurtHelpR;//收到伤害一定范围内同类怪寻找玩家
        float assassinateRadii;//暗杀半径
        /// <summary>
        /// assassinateDegree and callMonsterMaxTimes are ints filled from the SetMix string
        /// overload, unlike the float-parsed fields around them.
        /// </summary>
        int assassinateDegree;//暗杀角度
        float atkRecover;//攻击后摇时间
        //=============
        float lookDis;//视野(锥形距离)
        float lookRotation;//视野角度
        float lookTeam;//识别目标的概率
        float lookFrequency;//一定时间内最大视野扫描次数
        float hearDis;//听力
        float hearGapTime;//听力监听周期
        float bulletFlySpeed;//子弹飞行速度
        float bulletFlyTime;//子弹飞行时间
        float callMonsterHpLowerRate;//触发呼叫同伴hp百分比条件
        float callMonsterGapTime;//呼叫间隔时间（0代表海呼一次isOnce字段无效）
        //='0' 1 代表呼叫一次 后将不再呼叫
        int callMonsterMaxTimes;
        /// <summary>
        /// corpsePaht and effectPath are public fields written directly by the loader and have no
        /// property wrappers, unlike the rest of the class.
        /// </summary>
        public string corpsePaht;//尸体路径
        public string effectPath;//死亡特效路径


        /// <summary>
        /// Filled by int.Parse and stored as is: the only number in this class that skips SetMix.
        /// </summary>
        int mapMarker;//怪物在地图上的标记

        #region 封装
        /// <summary>
        /// 职业的模型
        /// </summary>
        public string Job { get; set; }

        /// <summary>
        /// 视野最大距离
        /// </summary>
        public float LookRangeMax { get; set; }

        /// <summary>
        /// 武器点
        /// </summary>
        public string WeaponPoint
        {
            get
            {
                return weaponPoint;
            }

            set
            {
                weaponPoint = value;
            }
        }
        /// <summary>
        /// 怪物名字
        /// </summary>
        public string MonsterName
        {
            get
            {
                return monsterName;
            }

            set
            {
                monsterName = value;
            }
        }
        /// <summary>
        /// 怪物的类别
        /// </summary>
        public string Type
        {
            // Returns the same text as Job, since the loader fills both from the row's "type".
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
        /// 3D模型
        /// </summary>
        public string Model3d
        {
            get
            {
                return model3d;
            }

            set
            {
                model3d = value;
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
        /// 大头像
        /// </summary>
        public string Picture
        {
            get
            {
                return picture;
            }

            set
            {
                picture = value;
            }
        }
        /// <summary>
        /// 生命值
        /// </summary>
        public int Hp
        {
            // Returns the value exactly as the loader stored it, still in SetMix form.
            get
            {
                return hp;
            }

            set
            {
                hp = value;
            }
        }
        /// <summary>
        /// 伤害
        /// </summary>
        public int Damage
        {
            get
            {
                return damage;
            }

            set
            {
                damage = value;
            }
        }
        /// <summary>
        /// 攻速
        /// </summary>
        public float Aspd
        {
            get
            {
                return aspd;
            }

            set
            {
                aspd = value;
            }
        }
        /// <summary>
        /// 怪物自身移动速度
        /// </summary>
        public float Msp
        {
            get
            {
                return msp;
            }

            set
            {
                msp = value;
            }
        }
        /// <summary>
        /// 攻击范围
        /// </summary>
        public float Dis
        {
            get
            {
                return dis;
            }

            set
            {
                dis = value;
            }
        }
        /// <summary>
        /// 技能ID
        /// </summary>
        public List<string> SkillIds
        {
            // Returns the loader's list itself, not a copy, so a caller's changes to it affect the
            // shared table entry that every other reader sees.
            get
            {
                return skillIds;
            }

            set
            {
                skillIds = value;
            }
        }
        /// <summary>
        /// HP增加值
        /// </summary>
        public List<int> HpUp
        {
            // Same shared-list behavior as SkillIds.
            get
            {
                return hpUp;
            }

            set
            {
                hpUp = value;
            }
        }
        /// <summary>
        /// 伤害增加值
        /// </summary>
        public List<int> DamageUp
        {
            get
            {
                return damageUp;
            }

            set
            {
                damageUp = value;
            }
        }
        /// <summary>
        /// 逃跑后重新寻找血量高于该值目标的概率
        /// </summary>
        public float EscapeHpLowerRate
        {
            get
            {
                return escapeHpLowerRate;
            }

            set
            {
                escapeHpLowerRate = value;
            }
        }
        /// <summary>
        /// 逃跑后开始找下一个目标的概率
        /// </summary>
        public float EscapeOccurRate
        {
            get
            {
                return escapeOccurRate;
            }

            set
            {
                escapeOccurRate = value;
            }
        }
        /// <summary>
        /// 发现同一阵营的尸体逃跑的概率
        /// </summary>
        public float FindCorpsEscapeOccurRate
        {
            get
            {
                return findCorpsEscapeOccurRate;
            }

            set
            {
                findCorpsEscapeOccurRate = value;
            }
        }
        /// <summary>
        /// 逃跑后一定范围内同类怪会跟着逃跑
        /// </summary>
        public float EscapeHelpR
        {
            get
            {
                return escapeHelpR;
            }

            set
            {
                escapeHelpR = value;
            }
        }
        /// <summary>
        /// 收到伤害一定范围内同类怪寻找玩家
        /// </summary>
        public float HurtHelpR
        {
            get
            {
                return hurtHelpR;
            }

            set
            {
                hurtHelpR = value;
            }
        }
        /// <summary>
        /// 攻击后摇时间
        /// </summary>
        public float AtkRecover
        {
            get
            {
                return atkRecover;
            }

            set
            {
                atkRecover = value;
            }
        }
        /// <summary>
        /// 视野(锥形距离)
        /// </summary>
        public float LookDis
        {
            get
            {
                return lookDis;
            }

            set
            {
                lookDis = value;
            }
        }
        /// <summary>
        /// 视野角度
        /// </summary>
        public float LookRotation
        {
            get
            {
                return lookRotation;
            }

            set
            {
                lookRotation = value;
            }
        }
        /// <summary>
        /// 识别目标的概率
        /// </summary>
        public float LookTeam
        {
            get
            {
                return lookTeam;
            }

            set
            {
                lookTeam = value;
            }
        }
        /// <summary>
        /// 一定时间内最大视野扫描次数
        /// </summary>
        public float LookFrequency
        {
            get
            {
                return lookFrequency;
            }

            set
            {
                lookFrequency = value;
            }
        }
        /// <summary>
        /// 听力
        /// </summary>
        public float HearDis
        {
            get
            {
                return hearDis;
            }

            set
            {
                hearDis = value;
            }
        }
        /// <summary>
        /// 听力监听周期
        /// </summary>
        public float HearGapTime
        {
            get
            {
                return hearGapTime;
            }

            set
            {
                hearGapTime = value;
            }
        }
        /// <summary>
        /// 子弹飞行速度
        /// </summary>
        public float BulletFlySpeed
        {
            get
            {
                return bulletFlySpeed;
            }

            set
            {
                bulletFlySpeed = value;
            }
        }
        /// <summary>
        /// 子弹飞行时间
        /// </summary>
        public float BulletFlyTime
        {
            get
            {
                return bulletFlyTime;
            }

            set
            {
                bulletFlyTime = value;
            }
        }
        /// <summary>
        /// 子弹路径
        /// </summary>
        public string WeaponPath
        {
            get
            {
                return weaponPath;
            }

            set
            {
                weaponPath = value;
            }
        }
        /// <summary>
        /// 触发呼叫同伴HP百分比条件
        /// </summary>
        public float CallMonsterHpLowerRate
        {
            get
            {
                return callMonsterHpLowerRate;
            }

            set
            {
                callMonsterHpLowerRate = value;
            }
        }
        /// <summary>
        /// 呼叫间隔时间（0代表海呼一次isOnce字段无效）
        /// </summary>
        public float CallMonsterGapTime
        {
            get
            {
                return callMonsterGapTime;
            }

            set
            {
                callMonsterGapTime = value;
            }
        }
        /// <summary>
        /// =0 代表呼叫一次 后将不再呼叫
        /// </summary>
        public int CallMonsterMaxTimes
        {
            get
            {
                return callMonsterMaxTimes;
            }

            set
            {
                callMonsterMaxTimes = value;
            }
        }
        /// <summary>
        /// 装弹量
        /// </summary>
        public int NumberBullets
        {
            // Holds a FileControl.SetMix result, where most numeric properties here hold
            // MixControl.SetMix results.
            get
            {
                return numberBullets;
            }

            set
            {
                numberBullets = value;
            }
        }
        /// <summary>
        /// 子弹后坐力 越大后坐力越小
        /// </summary>
        public float ReboundTime
        {
            // Also a FileControl.SetMix result, like NumberBullets.
            get
            {
                return reboundTime;
            }

            set
            {
                reboundTime = value;
            }
        }
        /// <summary>
        /// 武器移动速度
        /// </summary>
        public float Wsp
        {
            get
            {
                return wsp;
            }

            set
            {
                wsp = value;
            }
        }
        /// <summary>
        /// 怪物在地图上的标记
        /// </summary>
        public int MapMarker
        {
            get
            {
                // Plain integer from int.Parse; no SetMix applied.
                return mapMarker;
            }

            set
            {
                mapMarker = value;
            }
        }
        /// <summary>
        /// 暗杀范围
        /// </summary>
        public float AssassinateRadii
        {
            get
            {
                return assassinateRadii;
            }

            set
            {
                assassinateRadii = value;
            }
        }
        /// <summary>
        /// 暗杀角度
        /// </summary>
        public int AssassinateDegree
        {
            get
            {
                return assassinateDegree;
            }

            set
            {
                assassinateDegree = value;
            }
        }
        #endregion
    }
}
