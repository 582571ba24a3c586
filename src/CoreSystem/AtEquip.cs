/*
 * Keeps, per soldier class, the names of five equipped items in the "atEquip" table of
 * PrirorioDic.dic and turns them into stat values. Init loads that table from the save file at
 * PathManager.encryptPath when the file exists, or else from the bundled Resources config, and
 * then fills the slot list that GetAllEquipInfo walks. The setters change the stored AtEquipData
 * objects in place. The getters look each item name up in the "equip" invariant table and in its
 * "equipLevel" entry, using the intensify level as an index into per-level Hp and Damage arrays.
 * Values pass through MixControl.GetMix before being summed or used as indices, and through SetMix
 * when totals are stored.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace CoreSystem
{
    /// <summary>
    /// Equipped gear per soldier class, keyed by class name such as "sniper" in the "atEquip" table
    /// of PrirorioDic.dic, with stat queries over the equipped items.
    /// </summary>
    public static class AtEquip
    {
        /// <summary>
        /// Resources path of the bundled config, read once from PathManager when the class is first
        /// used. ReadAcount passes it to InitEncryptedFile when there is no save file.
        /// </summary>
        private static string atEquipSourcePath = PathManager.atEquipSourcePath;
        /// <summary>
        /// Slot tags in the order GetAllEquipInfo sums them, and each must match a case in
        /// GetEquipName. Init appends to this list on every call, so a second Init lists each slot
        /// twice and doubles every total.
        /// </summary>
        private static List<string> allTag = new List<string>();
        public static void Init()
        {
            Debug.Log("<color=green>***********初始化atEquip***********</color>");
            // Loading does not read allTag, so the table can be built before the slot list is
            // filled.
            ReadAcount();
            allTag.Add("weapon");
            allTag.Add("helmet");
            allTag.Add("cuirass");
            allTag.Add("legguard");
            allTag.Add("shoe");
        }

        /// <summary>
        /// Save-file loader. In the decrypted JSON, "atEquip" is an object whose values are
        /// themselves JSON text, so each entry is deserialized a second time. Entries are keyed by
        /// the outer key, while Name comes from the inner "name" field. If the table already
        /// exists, nothing is merged and only a log line is written.
        /// </summary>
        public static void ReadAcount()
        {
            if (File.Exists(PathManager.encryptPath))
            {
                Debug.Log("读取到加密文件    atEquip");
                string decrypted = FileControl.DecryptFile(PathManager.encryptPath);
                if (!PrirorioDic.dic.ContainsKey("atEquip"))
                {
                    // The empty table is added before parsing starts, so an exception while
                    // parsing leaves a partly filled table behind. Later calls then take the
                    // "already exists" branch.
                    PrirorioDic.dic.Add("atEquip", new Dictionary<string, object>());
                    Dictionary<string, object> dicInit = Json.Deserialize(decrypted) as Dictionary<string, object>;
                    Dictionary<string, object> dicAtEquipInit = dicInit["atEquip"] as Dictionary<string, object>;
                    foreach (string atEquipType in dicAtEquipInit.Keys)
                    {
                        if (!PrirorioDic.dic["atEquip"].ContainsKey(atEquipType))
                        {
                            // Each value is JSON text rather than a nested object, hence the
                            // ToString and the second Deserialize. The as-casts below store null
                            // when a value is not a string, while a missing key throws
                            // KeyNotFoundException.
                            Dictionary<string, object> dicAtEquip = Json.Deserialize(dicAtEquipInit[atEquipType].ToString()) as Dictionary<string, object>;
                            AtEquipData atEquipTypeData = new AtEquipData();
                            atEquipTypeData.Name = dicAtEquip["name"] as string;
                            atEquipTypeData.WeaponName = dicAtEquip["weaponName"] as string;
                            atEquipTypeData.HelmetName = dicAtEquip["helmetName"] as string;
                            atEquipTypeData.CuirassName = dicAtEquip["cuirassName"] as string;
                            atEquipTypeData.LegguardName = dicAtEquip["legguardName"] as string;
                            atEquipTypeData.ShoeName = dicAtEquip["shoeName"] as string;//子元素对象{}所对应的AtEquipData对象
                            // The outer key, not the inner "name", becomes the lookup key that
                            // GetATEquipData uses.
                            PrirorioDic.dic["atEquip"].Add(atEquipType, atEquipTypeData);
                        }
                        else
                        {
                            Debug.Log("!!! 这个子键已经存在" + atEquipType);
                        }
                    }
                }
                else
                {
                    Debug.Log("atEquip  这个主键已经存在");
                }
            }
            else
            {
                Debug.Log("没有读取到加密文件    atEquip");
                Debug.Log("正在读取源文件地址 : " + PathManager.atEquipSourcePath);
                // There is no save file yet, so the table is built from the bundled config
                // instead.
                InitEncryptedFile(atEquipSourcePath);
            }
        }

        // 从Resources文件夹下面读取目标加密文件
        public static void InitEncryptedFile(string fullPath)
        {
            // Bundled-config loader. Here "atEquip" is a JSON array of objects, and each object is
            // keyed in the table by its "name" field. Because ToString is called on each field, a
            // missing or null value throws instead of storing null. A missing asset only logs an
            // error and leaves the table absent.
            TextAsset textAsset = (TextAsset)Resources.Load(fullPath);

            if (textAsset != null)
            {
                string decrypted = FileControl.DecryptConf(textAsset.text);
                if (!PrirorioDic.dic.ContainsKey("atEquip"))
                {
                    PrirorioDic.dic.Add("atEquip", new Dictionary<string, object>());
                    Dictionary<string, object> dicInit = Json.Deserialize(decrypted) as Dictionary<string, object>;
                    List<object> dicAtEquipInit = dicInit["atEquip"] as List<object>;
                    foreach (object atEquip in dicAtEquipInit)
                    {
                        Dictionary<string, object> dicItem = (Dictionary<string, object>)atEquip;
                        // When the array contains a duplicate name, the first entry is kept and
                        // later ones are logged as errors.
                        if (!PrirorioDic.dic["atEquip"].ContainsKey(dicItem["name"].ToString()))
                        {
                            AtEquipData atEquipInit = new AtEquipData();
                            atEquipInit.Name = dicItem["name"].ToString();
                            atEquipInit.WeaponName = dicItem["weaponName"].ToString();
                            atEquipInit.HelmetName = dicItem["helmetName"].ToString();
                            atEquipInit.CuirassName = dicItem["cuirassName"].ToString();
                            atEquipInit.LegguardName = dicItem["legguardName"].ToString();
                            atEquipInit.ShoeName = dicItem["shoeName"].ToString();
                            PrirorioDic.dic["atEquip"].Add(dicItem["name"].ToString(), atEquipInit);
                        }
                        else
                        {
                            Debug.LogError(" !!!!  已经存在这个子键 注意名称冲突:   atEquip   ");
                        }
                    }
                }
                else
                {
                    Debug.LogError(" !!!! 字典中已经包含这个最高主键:    atEquip   ");
                }
            }
            else
            {
                Debug.LogError("目标文件不存在:" + fullPath);
            }
        }

        /// <summary>
        /// Returns null when the class has no entry or the stored value is not an AtEquipData. The
        /// methods below use the result directly, so an unknown class ends in a
        /// NullReferenceException.
        /// </summary>
        static AtEquipData GetATEquipData(string type)
        {
            AtEquipData atEquipData = PrirorioDic.GetData("atEquip", type) as AtEquipData;
            return atEquipData;
        }

        /// <summary>
        /// Returns the item from the "equip" invariant table, or null when the name is absent or
        /// the stored value is of another type.
        /// </summary>
        static EquipData GetTatData(string equipName)
        {
            EquipData equipData = new EquipData();
            equipData = PrirorioDic.GetInvariantData("equip", equipName) as EquipData;
            return equipData;
        }

        /// <summary>
        /// Writes the item name into the slot chosen by tag on the object stored in PrirorioDic, so
        /// every later lookup sees the change. An unknown tag is ignored.
        /// </summary>
        public static void SetEquipName(string type, string tag, string equipName)
        {
            AtEquipData atEquip = GetATEquipData(type);
            switch (tag)
            {
                case "weapon":
                    atEquip.WeaponName = equipName;
                    break;
                case "helmet":
                    atEquip.HelmetName = equipName;
                    break;
                case "cuirass":
                    atEquip.CuirassName = equipName;
                    break;
                case "legguard":
                    atEquip.LegguardName = equipName;
                    break;
                case "shoe":
                    atEquip.ShoeName = equipName;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets Unlock on the item's "equipLevel" entry in place. The count is stored as given,
        /// with no SetMix applied here.
        /// </summary>
        public static void SetEquipLevelUnlock(string equipName, int count)
        {
            EquipLevelData equipA = PrirorioDic.GetData("equipLevel", equipName) as EquipLevelData;
            equipA.Unlock = count;
        }

        /// <summary>
        /// Maps a slot tag to the stored item name. An empty slot is held as the text "null", which
        /// callers test for. An unknown tag returns a real null, which those tests do not catch.
        /// </summary>
        static string GetEquipName(string type, string tag)
        {
            AtEquipData atEquip = GetATEquipData(type);
            switch (tag)
            {
                case "weapon":
                    return atEquip.WeaponName;
                case "helmet":
                    return atEquip.HelmetName;
                case "cuirass":
                    return atEquip.CuirassName;
                case "legguard":
                    return atEquip.LegguardName;
                case "shoe":
                    return atEquip.ShoeName;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns sniper weapon stats in one of two modes. When isSniping is true it uses the "_b"
        /// variant of the equipped name (for example "weapon10004_b" for "weapon10004"); otherwise
        /// it uses the base item. Both modes read the base item's "equipLevel" entry, so the base
        /// item's intensify level picks the Damage element of either variant. Aspd and Dis are
        /// copied as stored, and Hp is 0.
        /// </summary>
        static public EquipInfo GetSniperWeaponData(bool isSniping)
        {
            EquipInfo info = new EquipInfo();
            AtEquipData atEquip = GetATEquipData("sniper");
            string equipNameA = atEquip.WeaponName;
            string equipNameB = atEquip.WeaponName + "_b";
            EquipLevelData equipLevelDataA = PrirorioDic.GetData("equipLevel", equipNameA) as EquipLevelData;
            EquipData equipDataA = GetTatData(equipNameA);
            EquipData equipDataB = GetTatData(equipNameB);
            if (isSniping)
            {
                info.Hp = 0;
                // Intensify is decoded with GetMix to get a plain array index. Damage is copied as
                // stored, which is why the log lines decode it again.
                info.Damage = equipDataB.Damage[MixControl.GetMix(equipLevelDataA.Intensify)];
                info.Aspd = equipDataB.Aspd;
                info.Dis = equipDataB.Dis;
                Debug.Log(MixControl.GetMix(info.Damage) + "武器B的伤害");
                Debug.Log(MixControl.GetMix(info.Aspd) + "武器B的射速");
                Debug.Log(MixControl.GetMix(info.Dis) + "武器B的距离");
                return info;
            }
            else
            {
                info.Hp = 0;
                info.Damage = equipDataA.Damage[MixControl.GetMix(equipLevelDataA.Intensify)];
                info.Aspd = equipDataA.Aspd;
                info.Dis = equipDataA.Dis;
                Debug.Log(MixControl.GetMix(info.Damage) + "武器A的伤害");
                Debug.Log(MixControl.GetMix(info.Aspd) + "武器A的射速");
                Debug.Log(MixControl.GetMix(info.Dis) + "武器A的距离");
                return info;
            }
        }

        /// <summary>
        /// Totals the stats of the five slots for a class. Each slot's stats are decoded with
        /// GetMix and summed as plain numbers, and the sums are re-encoded with SetMix at the end.
        /// An empty slot adds FileControl.SetMix(0) read back through MixControl.GetMix. Example:
        /// weapon Damage 30, helmet Damage 5 and all other slots empty give SetMix(35).
        /// </summary>
        static public EquipInfo GetAllEquipInfo(string type)
        {
            EquipInfo info = new EquipInfo();
            // The Hp and Damage sums are ints, while the Aspd and Dis sums are floats.
            int hpNumber = 0;
            int damageNumber = 0;
            float aspdNumber = 0;
            float disNumber = 0;
            for (int i = 0; i < allTag.Count; i++)
            {
                EquipInfo lowInfo = new EquipInfo();
                string str = GetEquipName(type, allTag[i]);
                if (str == "null")
                {
                    lowInfo.Hp = FileControl.SetMix(0);
                    lowInfo.Damage = FileControl.SetMix(0);
                    lowInfo.Aspd = FileControl.SetMix(0);
                    lowInfo.Dis = FileControl.SetMix(0);
                }
                else
                {
                    EquipData equipData = GetTatData(str);
                    EquipLevelData equipLevelData = PrirorioDic.GetData("equipLevel", str) as EquipLevelData;
                    // The per-level arrays are indexed by the decoded intensify level, so a level
                    // at or beyond the array length throws.
                    int lowHp = equipData.Hp[MixControl.GetMix(equipLevelData.Intensify)];
                    int lowDamage = equipData.Damage[MixControl.GetMix(equipLevelData.Intensify)];

                    lowInfo.Hp = lowHp;
                    lowInfo.Damage = lowDamage;
                    lowInfo.Aspd = equipData.Aspd;
                    lowInfo.Dis = equipData.Dis;
                }
                hpNumber += MixControl.GetMix(lowInfo.Hp);
                damageNumber += MixControl.GetMix(lowInfo.Damage);
                aspdNumber += MixControl.GetMix(lowInfo.Aspd);
                disNumber += MixControl.GetMix(lowInfo.Dis);
            }
            info.Hp = MixControl.SetMix(hpNumber);
            info.Damage = MixControl.SetMix(damageNumber);
            info.Aspd = MixControl.SetMix(aspdNumber);
            info.Dis = MixControl.SetMix(disNumber);
            return info;
        }
        /// <summary>
        /// Returns the stats of one slot without decoding them: the same lookup as one pass of
        /// GetAllEquipInfo's loop. An empty slot yields FileControl.SetMix(0) for all four stats.
        /// </summary>
        static public EquipInfo GetEquipInfo(string type, string tag)
        {
            EquipInfo info = new EquipInfo();
            string str = GetEquipName(type, tag);
            if (str == "null")
            {
                info.Hp = FileControl.SetMix(0);
                info.Damage = FileControl.SetMix(0);
                info.Aspd = FileControl.SetMix(0);
                info.Dis = FileControl.SetMix(0);
                return info;
            }
            EquipData equipData = GetTatData(str);//equip
            EquipLevelData equipLevelData = PrirorioDic.GetData("equipLevel", str) as EquipLevelData;
            int hp = equipData.Hp[MixControl.GetMix(equipLevelData.Intensify)];
            int damage = equipData.Damage[MixControl.GetMix(equipLevelData.Intensify)];
            info.Hp = hp;
            info.Damage = damage;
            info.Aspd = equipData.Aspd;
            info.Dis = equipData.Dis;
            return info;
        }

        /// <summary>
        /// Returns the equipped weapon's EquipData. When the slot is empty, it substitutes a fixed
        /// default weapon per class.
        /// </summary>
        static public EquipData WeaponPath(string type)
        {
            // First retrieve the equipped weapon name
            string equipName = GetEquipName(type, "weapon");

            // Fall back to the class default weapon when none is equipped
            if (equipName == "null")
            {
                if (type == "commando")
                {
                    equipName = "weapon10001";
                }
                else if (type == "engineer")
                {
                    equipName = "weapon10002";
                }
                else if (type == "volunteer")
                {
                    equipName = "weapon10003";
                }
                else if (type == "sniper")
                {
                    equipName = "weapon10004";
                }
                else
                {
                    // An unrecognised class is logged and gets the same default as "commando".
                    Debug.Log("错误职业");
                    equipName = "weapon10001";
                }
            }

            // Fetch full weapon descriptor from invariant dictionary
            EquipData data = PrirorioDic.GetInvariantData("equip", equipName) as EquipData;
            // Returns null when the chosen name is not in the "equip" table.
            return data;
        }

    }

    /// <summary>
    /// Slot record for one class. Name, inherited from PrirorioData, is the class key. Neither
    /// loader sets Type.
    /// </summary>
    public class AtEquipData : PrirorioData
    {
        string type;
        string weaponName;
        string helmetName;
        string cuirassName;
        string legguardName;
        string shoeName;


        public string Type { get => type; set => type = value; }
        public string WeaponName { get => weaponName; set => weaponName = value; }
        public string HelmetName { get => helmetName; set => helmetName = value; }
        public string CuirassName { get => cuirassName; set => cuirassName = value; }
        public string LegguardName { get => legguardName; set => legguardName = value; }
        public string ShoeName { get => shoeName; set => shoeName = value; }

        /// <summary>
        /// Writes the same flat key set that ReadAcount parses for each entry. Type is not
        /// included.
        /// </summary>
        public override string ToString()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("name", Name);
            dic.Add("weaponName", WeaponName);
            dic.Add("helmetName", HelmetName);
            dic.Add("cuirassName", CuirassName);
            dic.Add("legguardName", LegguardName);
            dic.Add("shoeName", ShoeName);
            return Json.Serialize(dic);
        }
    }
}
