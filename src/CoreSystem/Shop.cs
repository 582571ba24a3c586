/*
 * Loads the shop item table: a Resources text asset is decrypted with FileControl.DecryptConf,
 * parsed with MiniJSON, and each row of the "shop" array becomes a ShopData registered in
 * PrirorioDic.invariant["shop"] under its "name". Price and Original pass through
 * MixControl.SetMix and the integer award lists through its string overload, while Hot and
 * Discount are stored as plain ints. ShopData only holds these values behind properties with no
 * checks.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;


namespace CoreSystem
{
    /// <summary>
    /// 商店数据
    /// </summary>
    public static class Shop
    {
        /// <summary>
        /// Path relative to a Resources folder, with no extension, as Resources.Load expects.
        /// </summary>
        static string fullPath = PathManager.invariantPath + "shop";
        /// <summary>
        /// 初始化信息
        /// </summary>
        public static void Init()
        {
            Debug.Log("<color=blue>***********初始化Shop***********</color>");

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
            // An absent or non-text asset goes to the error log and no "shop" table is registered.
            if (data != null)
            {
                //解密文件
                string confStr = FileControl.DecryptConf(data.text);

                //创建字典
                PrirorioDic.invariant.Add("shop", new Dictionary<string, object>());

                //解析Json文件
                Dictionary<string, object> _jsonData = Json.Deserialize(confStr) as Dictionary<string, object>;
                // The "shop" table is registered before parsing, so a row that throws leaves it
                // holding only the earlier rows; the JSON root must contain a "shop" array or the
                // foreach throws.
                List<object> _table = _jsonData["shop"] as List<object>;
                foreach (var item in _table)
                {
                    Dictionary<string, object> itemDic = (Dictionary<string, object>)item;
                    // Price and Original convert the JSON number object directly with
                    // Convert.ToSingle; Hot and Discount use Convert.ToInt32, which rounds a
                    // fractional number to the nearest even integer on ties (2.5 becomes 2)
                    // instead of failing. Every key must be present and non-null in each row.
                    ShopData md = new ShopData
                    {
                        Name = itemDic["name"].ToString(),
                        ShopName = itemDic["shopName"].ToString(),
                        Profile = itemDic["profile"].ToString(),
                        Icon = itemDic["icon"].ToString(),
                        Price = MixControl.SetMix(System.Convert.ToSingle(itemDic["price"])),
                        Hot = System.Convert.ToInt32(itemDic["hot"]),
                        Discount = System.Convert.ToInt32(itemDic["discount"]),
                        Original = MixControl.SetMix(System.Convert.ToSingle(itemDic["original"])),
                    };
                    // type, awardName, awardValue and additional must each be JSON arrays in every
                    // row; they are copied in file order and come out empty, not null, when the
                    // array is empty.
                    List<object> type = itemDic["type"] as List<object>;
                    List<string> types = new List<string>();
                    foreach (var item2 in type)
                    {
                        types.Add(item2.ToString());
                    }
                    md.Type = types;

                    List<object> awardName = itemDic["awardName"] as List<object>;
                    List<string> awardNames = new List<string>();
                    foreach (var item2 in awardName)
                    {
                        awardNames.Add(item2.ToString());
                    }
                    md.AwardName = awardNames;

                    // awardValue and additional elements go through the SetMix string overload, so
                    // both lists hold ints.
                    List<object> awardValue = itemDic["awardValue"] as List<object>;
                    List<int> awardValues = new List<int>();
                    foreach (var item2 in awardValue)
                    {
                        awardValues.Add(MixControl.SetMix(item2.ToString()));
                    }
                    md.AwardValue = awardValues;

                    List<object> additional = itemDic["additional"] as List<object>;
                    List<int> additionals = new List<int>();
                    foreach (var item2 in additional)
                    {
                        additionals.Add(MixControl.SetMix(item2.ToString()));
                    }
                    md.Additional = additionals;


                    // Keyed by the row's "name"; a repeated name makes Dictionary.Add throw and
                    // stops the remaining rows from loading.
                    PrirorioDic.invariant["shop"].Add(itemDic["name"].ToString(), md);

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
    /// 商店数据表
    /// </summary>
    public class ShopData : InvariantData
    {
        string shopName;//英雄姓名

        string profile;//英雄简介
        string icon;//英雄小头像

        /// <summary>
        /// price holds a MixControl.SetMix result, as does the auto-property Original.
        /// </summary>
        float price;//价格
        List<string> type;//购物方式
        List<string> awardName;//想要获取的属性类型
        List<int> awardValue;//想要获取的属性的值
        List<int> additional;//额外奖励
        /// <summary>
        /// hot and discount are plain ints straight from Convert.ToInt32, with no SetMix.
        /// </summary>
        int hot;//是否热卖
        int discount;//是否打折
        #region 封装
        /// <summary>
        /// 商品原价
        /// </summary>
        public float Original { get; set; }
        /// <summary>
        /// 商品名字
        /// </summary>
        public string ShopName
        {
            get
            {
                return shopName;
            }

            set
            {
                shopName = value;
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
        /// 商品价格
        /// </summary>
        public float Price
        {
            get
            {
                return price;
            }

            set
            {
                price = value;
            }
        }
        /// <summary>
        /// //支付方式
        /// </summary>
        public List<string> Type
        {
            // Returns the loaded list itself, so a caller's changes are seen by every other reader
            // of this entry.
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
        /// //想要获得的属性类型
        /// </summary>
        public List<string> AwardName
        {
            get
            {
                return awardName;
            }

            set
            {
                awardName = value;
            }
        }
        /// <summary>
        ///  //想要获得的属性类型//想要获得的属性值
        /// </summary>
        public List<int> AwardValue
        {
            get
            {
                return awardValue;
            }

            set
            {
                awardValue = value;
            }
        }
        /// <summary>
        /// //额外赠品
        /// </summary>
        public List<int> Additional
        {
            get
            {
                return additional;
            }

            set
            {
                additional = value;
            }
        }
        /// <summary>
        /// 是否热卖
        /// </summary>
        public int Hot
        {
            get
            {
                return hot;
            }

            set
            {
                hot = value;
            }
        }
        /// <summary>
        /// 是否打折
        /// </summary>
        public int Discount
        {
            get
            {
                return discount;
            }

            set
            {
                discount = value;
            }
        }
        #endregion
    }
}
