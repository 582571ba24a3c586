/*
 * Loads the usable-item records into PrirorioDic.dic under the "usableGoods" key, using the same
 * two sources as the talent loader. Init calls ReadAcount. When PathManager.encryptPath exists,
 * ReadAcount parses that save's usableGoods section; otherwise InitEncryptedFile reads the
 * usableGoods array from a Resources TextAsset that FileControl.DecryptConf decrypts. Both paths
 * do nothing once the section exists. Each record holds a name and an integer Usable value, and
 * UsableGoodsData.ToString writes these back as JSON.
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
    /// 可用道具信息
    /// </summary>
    public static class UsableGoods
    {
        //表格路径
        static string usableGoodsSourcePath = PathManager.usableGoodsSourcePath;
        /// <summary>
        /// 唯一 非外界调用
        /// </summary>
        public static void Init()
        {
            Debug.Log("<color=green>***********初始化UsableGoods***********</color>");

            ReadAcount();


        }
        /// <summary>
        /// 用原始文件初始化加密文件
        /// </summary>
        /// <param name="fullPath">源文件路径</param>
        public static void InitEncryptedFile(string fullPath)
        {

            TextAsset textAsset = (TextAsset)Resources.Load(fullPath);
            if (textAsset != null)
            {
                //获取解密后的文本
                string originaljsonStr = FileControl.DecryptConf(textAsset.text);
                if (!PrirorioDic.dic.ContainsKey("usableGoods"))
                {
                    //给字典最大主键
                    PrirorioDic.dic.Add("usableGoods", new Dictionary<string, object>());


                    //添加最高主键之下的单个子键
                    Dictionary<string, object> dic = Json.Deserialize(originaljsonStr) as Dictionary<string, object>;
                    // The source table is a JSON array under "usableGoods". Each element must be
                    // an object with name and usable fields, or the cast and indexing below throw.
                    List<object> list = dic["usableGoods"] as List<object>;


                    //遍历json的数据 第一组数据
                    foreach (var item in list)
                    {
                        Dictionary<string, object> d3 = (Dictionary<string, object>)item;
                        //如果字典里不包含这个子键才添加
                        if (!PrirorioDic.dic["usableGoods"].ContainsKey(d3["name"].ToString()))
                        {
                           
                            UsableGoodsData sgd = new UsableGoodsData();
                            sgd.Name = d3["name"].ToString();

                            // usable is read as text and passed to FileControl.SetMix, so the
                            // stored value is what SetMix returns and not the raw number.
                            sgd.Usable = FileControl.SetMix(d3["usable"].ToString());




                            PrirorioDic.dic["usableGoods"].Add(d3["name"].ToString(), sgd);
                        }
                        else
                        {
                            // A duplicate name keeps the first row and is only logged with
                            // Debug.Log, whereas the talent loader reports duplicates with
                            // Debug.LogError.
                            Debug.Log(" !!!!  已经存在这个子键 注意名称冲突:      " + d3["name"].ToString());
                        }

                    }
                }
                else
                {
                    Debug.LogError(" !!!! 字典中已经包含这个最高主键:    UsableGoods   ");
                }


            }
            else
            {
                Debug.LogError(" !!! 目标文件不存在:" + fullPath);
            }
        }
        /// <summary>
        /// 读取加密文件
        /// </summary>
        public static void ReadAcount()
        {
            if (File.Exists(PathManager.encryptPath))
            {
                Debug.Log("读取到加密文件    UsableGoods");
                var jsonStr = FileControl.DecryptFile(PathManager.encryptPath);

                if (!PrirorioDic.dic.ContainsKey("usableGoods"))
                {

                    PrirorioDic.dic.Add("usableGoods", new Dictionary<string, object>());

                    Dictionary<string, object> dic = Json.Deserialize(jsonStr) as Dictionary<string, object>;

                    // In the save this section is an object keyed by item name, and each value is
                    // a JSON string in the shape that UsableGoodsData.ToString writes.
                    Dictionary<string, object> d = dic["usableGoods"] as Dictionary<string, object>;

                    //遍历道具
                    foreach (string item in d.Keys)
                    {
                        // A key that is already present is skipped without any log line.
                        if (!PrirorioDic.dic["usableGoods"].ContainsKey(item))
                        {
                            Dictionary<string, object> d4 = Json.Deserialize(d[item].ToString()) as Dictionary<string, object>;
                            UsableGoodsData sgd = new UsableGoodsData();
                            sgd.Name = d4["name"] as string;

                            // Convert.ToInt32 accepts the long that MiniJSON produces for whole
                            // numbers; this path does not pass the value through SetMix.
                            sgd.Usable = System.Convert.ToInt32(d4["usable"]);



                            PrirorioDic.dic["usableGoods"].Add(item, sgd);
                        }


                    }
                }
                else
                {
                    Debug.Log("UsableGoods  这个主键已经存在");
                }
            }
            else
            {
                Debug.Log("没有读取到加密文件    UsableGoods ");

                Debug.Log("正在读取源文件地址 : " + PathManager.usableGoodsSourcePath);
                InitEncryptedFile(usableGoodsSourcePath);
            }
        }

    }


    /// <summary>
    /// Even with this attribute, the form stored by these loaders is the JSON string built by
    /// ToString.
    /// </summary>
    [System.Serializable]
    /// <summary>
    /// 可用的道具属性
    /// </summary>
    public class UsableGoodsData : PrirorioData
    {
        private int usable;
        public UsableGoodsData()
        {

        }

        public int Usable
        {
            get
            {
                return usable;
            }

            set
            {
                usable = value;
            }
        }

        public override string ToString()
        {
            // The keys written here must match "name" and "usable", which ReadAcount reads back.
            Dictionary<string, object> aCount = new Dictionary<string, object>();

            aCount.Add("name", Name);
            aCount.Add("usable", Usable);

            return Json.Serialize(aCount);
        }
    }
}
