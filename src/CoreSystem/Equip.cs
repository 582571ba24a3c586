/*
 * Builds EquipData records from the equip resource and stores them by name. Init passes the fixed
 * path to AddInvariant, which runs the asset text through FileControl.DecryptConf, parses it with
 * MiniJSON and walks the equip array. Text columns are copied as strings, scalar numbers go
 * through FileControl.SetMix, and hp, damage and consume are JSON arrays converted element by
 * element into List<int>.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem
{
  /// <summary>
  /// Loads the "equip" weapon table into PrirorioDic.invariant["equip"], keyed by row name.
  /// </summary>
  public static class Equip
  {

    /// <summary>
    /// 文件路径
    /// </summary>
    private static string fullPath        = PathManager.invariantPath + "equip";

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
      Debug.Log("<color=blue>***********初始化Equip***********</color>");
      AddInvariant(fullPath);
    }

    /// <summary>
    /// 添加数据
    /// </summary>
    public static void AddInvariant(string fullPath)
    {
      
      //根据路径获取A文本
      TextAsset  textAsset  = (TextAsset) Resources.Load(fullPath);

      // When the resource is missing, only an error is logged and no equip key is created.
      if (textAsset != null)
      {
        //获取json
        string json = FileControl.DecryptConf(textAsset.text);

        //创建一个字典,这个字典存放的是一系列字典(不是装备类型的字典而是其他任意类型的字典)
        PrirorioDic.invariant.Add("equip", new Dictionary<string, System.Object>());

        //解析字典
        Dictionary<string, System.Object> jsonData = MiniJSON.Json.Deserialize(json) as Dictionary<string, System.Object>;




        //解析表格
        List<System.Object> data = jsonData["equip"] as List<System.Object>;
        // The equip key already exists before this loop. A failing row, such as a missing column
        // (KeyNotFoundException) or a duplicate name (ArgumentException), leaves a partial table
        // and makes a second call throw on that key.
        foreach (System.Object tap in data)
        {
          Dictionary<string, System.Object> dic = (Dictionary<string, System.Object>)tap;

          //创建装备类型的字典
          EquipData data1 = new EquipData();
          data1.Name = dic["name"].ToString();
          data1.EquipName = dic["equipName"].ToString();
          data1.Profile = dic["profile"].ToString();
          data1.Type = dic["type"].ToString();
          data1.Tag = dic["tag"].ToString();
          data1.Icon = dic["icon"].ToString();
          data1.WeaponPath = dic["weaponPath"].ToString();

          // Float columns are read as text and converted with Convert.ToSingle before SetMix.
          // numberBullets and buy use the string overload, whose result is stored in int
          // properties.
          data1.BulletFlySpeed      = FileControl.SetMix(System.Convert.ToSingle(dic["bulletFlySpeed"].ToString()));
          data1.BulletFlyTime       = FileControl.SetMix(System.Convert.ToSingle(dic["bulletFlyTime"].ToString()));
          data1.Dis                 = FileControl.SetMix(System.Convert.ToSingle(dic["dis"].ToString()));
          data1.Aspd                = FileControl.SetMix(System.Convert.ToSingle(dic["aspd"].ToString()));
          data1.ReboundTime         = FileControl.SetMix(System.Convert.ToSingle(dic["reboundTime"].ToString()));
          data1.NumberBullets       = FileControl.SetMix(dic["numberBullets"].ToString());
          data1.Buy                 = FileControl.SetMix(dic["buy"].ToString());

          // Each list keeps its JSON order: hp [100, 150] becomes Hp = [SetMix("100"),
          // SetMix("150")]. Hp, Damage and Consume come from separate arrays, and nothing here
          // checks that they have the same length.
          List<System.Object> data2 = dic["hp"] as List<System.Object>;
          List<int> values = new List<int>();
          foreach (var a in data2)
          {
            values.Add(FileControl.SetMix(a.ToString()));
          }
          data1.Hp = values;

          List<System.Object> data3 = dic["damage"] as List<System.Object>;
          List<int> values1 = new List<int>();
          foreach (var a in data3)
          {
            values1.Add(FileControl.SetMix(a.ToString()));
          }
          data1.Damage = values1;

          List<System.Object> data4 = dic["consume"] as List<System.Object>;
          List<int> values2 = new List<int>();
          foreach (var a in data4)
          {
            values2.Add(FileControl.SetMix(a.ToString()));
          }
          data1.Consume = values2;

          PrirorioDic.invariant["equip"].Add(dic["name"].ToString(), data1);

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
