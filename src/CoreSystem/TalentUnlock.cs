/*
 * Loads the talent unlock records into the shared PrirorioDic.dic under the "talentUnlock" key,
 * and answers equipment stat queries for a set type. Init calls ReadAcount. ReadAcount parses the
 * encrypted save at PathManager.encryptPath when that file exists, and otherwise falls back to
 * InitEncryptedFile, which decrypts a Resources TextAsset with FileControl.DecryptConf. Both
 * loaders do nothing when the top key is already present, and neither replaces a record whose name
 * is already stored. The stat getters read slot names from AtEquipData entries, base stats from
 * the "equip" table and enhancement levels from the "equipLevel" table, and index the per-level Hp
 * and Damage arrays by Intensify.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.UI;
using Facebook.Unity;
using DG.Tweening;
using MiniJSON;
namespace CoreSystem
{ 
    /// <summary>
    /// 装备解锁信息
    /// </summary>
    public static class TalentUnlock
    {
        //表格路径
        static string talentUnlockSourcePath = PathManager.talentUnlockSourcePath;

        //天赋标签合集
        static List<string> allTag = new List<string>();

        /// <summary>
        /// 唯一 非外界调用
        /// </summary>
        public static void Init()
        {
            Debug.Log("<color=green>***********初始化TalentUnlock***********</color>");

            // Calling Init a second time adds nothing, because both loaders stop as soon as
            // "talentUnlock" already exists in PrirorioDic.dic.
            ReadAcount();


        }
        /// <summary>
        /// 读取加密文件
        /// </summary>
        public static void ReadAcount()
        {
            // UsableGoods reads the same PathManager.encryptPath file, so the JSON root of the
            // save is expected to hold one object per section name.
            if (File.Exists(PathManager.encryptPath))
            {

                var jsonStr = FileControl.DecryptFile(PathManager.encryptPath);

                if (!PrirorioDic.dic.ContainsKey("talentUnlock"))
                {

                    PrirorioDic.dic.Add("talentUnlock", new Dictionary<string, object>());

                    // MiniJSON returns objects as Dictionary<string, object>, arrays as
                    // List<object> and whole numbers as long, so the counters below go through
                    // Convert.ToInt32.
                    Dictionary<string, object> dic = Json.Deserialize(jsonStr) as Dictionary<string, object>;

                    // Each value in this section is turned back into a string and deserialized a
                    // second time, matching the flat JSON object that TalentUnlockData.ToString
                    // produces.
                    Dictionary<string, object> d = dic["talentUnlock"] as Dictionary<string, object>;

                    //遍历天赋套装类型 例如unScale:不可缩放可镶嵌， equip：缩放型，
                    foreach (string item in d.Keys)
                    {
                        if (!PrirorioDic.dic["talentUnlock"].ContainsKey(item))
                        {
                            Dictionary<string, object> d2 = Json.Deserialize(d[item].ToString()) as Dictionary<string, object>;
                            TalentUnlockData tud = new TalentUnlockData();
                            tud.Name = d2["name"] as string;

                            // Unlike InitEncryptedFile, this path does not pass these values
                            // through FileControl.SetMix; they are stored exactly as read from the
                            // save.
                            tud.Unlock = System.Convert.ToInt32(d2["unlock"]);
                            tud.LevelCurrent = System.Convert.ToInt32(d2["levelCurrent"]);


                            // The entry is keyed by the save's own key, not by the name field
                            // inside the record.
                            PrirorioDic.dic["talentUnlock"].Add(item, tud);
                        }
                        else
                        {
                            Debug.Log("!!! 这个子键已经存在" + item);
                        }

                    }
                }
                else
                {
                    Debug.Log("TalentUnlock  这个主键已经存在");
                }
            }
            else
            {
                Debug.Log("没有读取到加密文件    TalentUnlock");

                Debug.Log("正在读取源文件地址 : " + PathManager.talentUnlockSourcePath);
                // talentUnlockSourcePath is a static copy taken from PathManager when the class is
                // first initialized, and it is the same value the line above logs.
                InitEncryptedFile(talentUnlockSourcePath);
            }
        }
        /// <summary>
        /// 用原始文件初始化加密文件
        /// </summary>
        /// <param name="fullPath">天赋装备解锁</param>
        public static void InitEncryptedFile(string fullPath)
        {

            // Resources.Load takes a path relative to a Resources folder with no extension, and
            // returns null when no asset is found, which the check below handles.
            TextAsset textAsset = (TextAsset)Resources.Load(fullPath);
            if (textAsset != null)
            {
                //获取解密后的文本
                string originaljsonStr = FileControl.DecryptConf(textAsset.text);
                if (!PrirorioDic.dic.ContainsKey("talentUnlock"))
                {
                    //给字典最大主键
                    PrirorioDic.dic.Add("talentUnlock", new Dictionary<string, object>());


                    //添加最高主键之下的单个子键
                    Dictionary<string, object> dic = Json.Deserialize(originaljsonStr) as Dictionary<string, object>;
                    // The source table keeps its records as an array under "talent", whereas the
                    // save keeps them as an object keyed by name under "talentUnlock".
                    List<object> list = dic["talent"] as List<object>;

                    //遍历json的数据 第一组数据
                    foreach (var item in list)
                    {
                        // This is a direct cast, so an array element that is not a JSON object
                        // throws here rather than being skipped.
                        Dictionary<string, object> d = (Dictionary<string, object>)item;

                        //如果字典里不包含这个子键才添加
                        if (!PrirorioDic.dic["talentUnlock"].ContainsKey(d["name"].ToString()))
                        {

                            TalentUnlockData tud = new TalentUnlockData();

                            tud.Name = d["name"].ToString();

                            // The raw text of unlock and levelCurrent is passed to
                            // FileControl.SetMix, and what SetMix returns is stored instead of the
                            // plain number.
                            tud.Unlock = FileControl.SetMix(d["unlock"].ToString());
                            tud.LevelCurrent = FileControl.SetMix(d["levelCurrent"].ToString());



                            // Records are keyed by their name field, so when two rows share a name
                            // only the first is kept and an error is logged for the rest.
                            PrirorioDic.dic["talentUnlock"].Add(d["name"].ToString(), tud);
                        }
                        else
                        {
                            Debug.LogError(" !!!!  已经存在这个子键 注意名称冲突:   TalentUnlock   ");
                        }

                    }
                }
                else
                {
                    Debug.LogError(" !!!! 字典中已经包含这个最高主键:    TalentUnlock   ");
                }


            }
            else
            {
                Debug.LogError("目标文件不存在:" + fullPath);
            }
        }
        /// <summary>
        /// 获取套装数据
        /// </summary>
        /// <param name="type">unScale,equip,else</param>
        static AtEquipData GetATEquipData(string type)
        {
            // The as cast yields null when the entry is missing or is not an AtEquipData, so type
            // must name an existing entry before SetEquipName or GetEquipName use the result.
            AtEquipData item= PrirorioDic.GetData("TalentUnlock", type) as AtEquipData;
            return item;
        }
        /// <summary>
        /// 获取装备数据
        /// </summary>
        /// <param name="equipName">装备名称</param>
        static EquipData GetTatData( string equipName)
        {
            EquipData ed = new EquipData();
            // A missing entry, or one of another type, gives null here.
            ed = PrirorioDic.GetInvariantData("equip", equipName) as EquipData;
            return ed;
        }
        /// <summary>
        /// 设置某种分类下面的某个装备名称。若没有某个装备设置为null
        /// </summary>
        /// <param name="type">unScale,equip,else</param>
        /// <param name="tag">weapon,helmet,cuirass...</param>
        /// <param name="equipName">装备名称</param>
        public static void SetEquipName(string type, string tag, string equipName)
        {
            AtEquipData item = GetATEquipData(type);

            // An empty slot is marked by passing the text "null", because the stat getters compare
            // against that string and not against a null reference. A tag outside the five cases
            // leaves the record unchanged.
            switch (tag)
            {
                case "weapon":
                    item.WeaponName = equipName;
                    break;
                case "helmet":
                    item.HelmetName = equipName;
                    break;
                case "cuirass":
                    item.CuirassName = equipName;
                    break;
                case "legguard":
                    item.LegguardName = equipName;
                    break;
                case "shoe":
                    item.ShoeName = equipName;
                    break;
            }
        }
        /// <summary>
        /// 设置某个装备强化等级
        /// </summary>
        /// <param name="equipName">装备名称</param>
        /// <param name="count">强化等级</param>
        public static void SetEquipLevelUnlock(string equipName,int count)
        {
            // Writes Intensify, which the stat lookups index by; count is stored unchanged.
            EquipLevelData teud = PrirorioDic.GetData("equipLevel", equipName) as EquipLevelData;
            teud.Intensify = count;

        }

        /// <summary>
        /// 获取唯一装备的名称
        /// </summary>
        /// <param name="type">分类unScale,equip,else</param>
        /// <param name="tag">标签</param>
        static string GetEquipName(string type, string tag)
        {
            AtEquipData item = GetATEquipData(type);

            // Any other tag returns a null reference, which is not the same as the "null" text
            // that marks an empty slot.
            switch (tag)
            {
                //武器
                case "weapon":
                    return item.WeaponName;
                //头盔
                case "helmet":
                    return item.HelmetName;
                //护甲
                case "cuirass":
                    return item.CuirassName;
                //护腿
                case "legguard":

                    return item.LegguardName;
                //鞋子

                case "shoe":
                    return item.ShoeName;
                default:
                    return null;
            }
        }

        /// <summary>
        /// 获取天赋和等级所有装备的信息
        /// </summary>
        /// <param name="type">unScale, equip</param>
        public static EquipInfo GetAllEquipInfo(string type)
        {
            // Each slot is unmixed with MixControl.GetMix, Hp and Damage are summed as ints and
            // Aspd and Dis as floats, and the totals are mixed again with MixControl.SetMix.
            EquipInfo info = new EquipInfo();
            int hp = 0;
            int damage = 0;
            float aspd = 0;
            float dis = 0;

            //按照标签遍历此类型的装备信息
            for (int i = 0; i < allTag.Count; i++)
            {
                EquipInfo info2 = new EquipInfo();
                string eName = GetEquipName(type, allTag[i]);



                //为null没有穿戴表示
                if (eName == "null")
                {
                    // Empty slots are given FileControl.SetMix(0) for every stat, so they go
                    // through the same MixControl.GetMix step as worn items.
                    info2.Hp = FileControl.SetMix(0);
                    info2.Damage = FileControl.SetMix(0);
                    info2.Aspd = FileControl.SetMix(0);
                    info2.Dis = FileControl.SetMix(0);
                }
                else
                {
                    //获取装备基础属性
                    var tClassEd = GetTatData(eName);
                    //装备等级
                    var levelEd = PrirorioDic.GetData("equipLevel", eName) as EquipLevelData;
                    //生命值
                    int hp2 = tClassEd.Hp[levelEd.Intensify];
                    //伤害
                    int damage2 = tClassEd.Damage[levelEd.Intensify];

                    info2.Hp = hp2;
                    info2.Damage = damage2;
                    // Aspd and Dis do not depend on the enhancement level; only Hp and Damage
                    // change with Intensify.
                    info2.Aspd = tClassEd.Aspd;
                    info2.Dis = tClassEd.Dis;

                }

                // Example: if two slots unmix to Hp 100 and 50 and the others are empty, hp ends
                // at 150 before it is mixed into info.Hp.
                hp += MixControl.GetMix(info2.Hp);
                damage += MixControl.GetMix(info2.Damage);
                aspd += MixControl.GetMix(info2.Aspd);
                dis += MixControl.GetMix(info2.Dis);

            }

            info.Hp = MixControl.SetMix(hp);
            info.Damage = MixControl.SetMix(damage);
            info.Aspd = MixControl.SetMix(aspd);
            info.Dis = MixControl.SetMix(dis);


            return info;


        }


        /// <summary>
        /// 获取一个天赋 装备的信息  如武器 等级
        /// </summary>
        /// <param name="type">unScale, equip</param>
        /// <param name="tag">标签</param>
        public static EquipInfo GetEquipInfo(string type,string tag)
        {
            EquipInfo info = new EquipInfo();
            // Does the same work as one pass of the GetAllEquipInfo loop, but returns the slot's
            // values directly without the MixControl unmix and remix step.
            string eName= GetEquipName(type, tag);
     

            

            //为null没有穿戴表示
            if (eName == "null")
            {
                info.Hp = FileControl.SetMix(0);
                info.Damage = FileControl.SetMix(0);
                info.Aspd = FileControl.SetMix(0);
                info.Dis = FileControl.SetMix(0);
                return info;
            }
            else
            {
                //获取装备基础属性
                var tClassEd= GetTatData(eName);
                //装备等级
                var levelEd = PrirorioDic.GetData("equipLevel", eName) as EquipLevelData;
                //生命值
                int hp = tClassEd.Hp[levelEd.Intensify];
                //伤害
                int damage = tClassEd.Damage[levelEd.Intensify];

                info.Hp = hp;
                info.Damage = damage;
                info.Aspd = tClassEd.Aspd;
                info.Dis = tClassEd.Dis;


                return info;
            }





        }
    }
    /// <summary>
    /// 天赋数据
    /// </summary>
    public class TalentUnlockData:PrirorioData
    {
        /// <summary>
        /// Both counters start at 0, so a record that has never been filled reads as locked at
        /// level 0.
        /// </summary>
        private int unlock = 0;
        private int levelCurrent = 0;
        public TalentUnlockData()
        {

        }

        public int Unlock //套装天赋是否解锁0：false 1:true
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

        public int LevelCurrent //套装天赋当前等级
        {
            get
            {
                return levelCurrent;
            }

            set
            {
                levelCurrent = value;
            }
        }

        public override string ToString()
        {
            // The key names here must match the ones ReadAcount looks up ("name", "unlock",
            // "levelCurrent") when it parses each entry of the save back.
            Dictionary<string, object> aCount = new Dictionary<string, object>();

            aCount.Add("name", Name);
            aCount.Add("unlock", Unlock);
            aCount.Add("levelCurrent", LevelCurrent);

            return Json.Serialize(aCount);
        }
    }
}
