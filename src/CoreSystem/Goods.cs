/*
 * Builds GoodsData records from the goods resource, keyed by name. AddInvariant runs the asset
 * through FileControl.DecryptConf, parses it with MiniJSON and maps each row of the goods array
 * onto a GoodsData. Numeric columns take three routes. cd, effectR, useR and warnR go through
 * FileControl.SetMix. buy and each entry of values go through MixControl.SetMix. skillTarAlliance
 * and stack are stored as parsed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem
{
  /// <summary>
  /// Loads the "goods" item table into PrirorioDic.invariant["goods"], keyed by row name.
  /// </summary>
  public static class Goods
  {

    /// <summary>
    /// 文件路径
    /// </summary>
    private static string fullPath        = PathManager.invariantPath + "goods";

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
      Debug.Log("<color=blue>***********初始化Goods***********</color>");
      AddInvariant(fullPath);
    }

    /// <summary>
    /// 添加数据
    /// </summary>
    /// <param name="fullPath"></param>
    public static void AddInvariant(string fullPath)
    {
      //根据路径获取A文本
      TextAsset  textAsset  = (TextAsset) Resources.Load(fullPath);
      if (textAsset != null)
      {
        //获取json
        string json                         = FileControl.DecryptConf(textAsset.text);

        //创建一个道具字典,这个字典存放的是一系列字典(不是道具类型的字典而是其他任意类型的字典)
        PrirorioDic.invariant.Add("goods", new Dictionary<string, System.Object>());
        //解析字典
        Dictionary <string, System.Object> jsonData = MiniJSON.Json.Deserialize(json) as Dictionary <string, System.Object>;

        //解析表格
        List<System.Object> data = jsonData["goods"] as List<System.Object>;
        // The goods key was added before this loop. A missing column or a duplicate name throws
        // partway through and leaves that key partly filled.
        foreach (System.Object tap in data)
        {
          Dictionary <string, System.Object> dic = (Dictionary <string, System.Object>)tap;

          //创建道具类型的字典
          GoodsData data1         = new GoodsData();
          data1.Name              = dic["name"].ToString();
          data1.GoodsName         = dic["goodsName"].ToString();
          data1.Profile           = dic["profile"].ToString();
          data1.Type              = dic["type"].ToString();
          data1.Icon              = dic["icon"].ToString();
          data1.ModelPath         = dic["modelPath"].ToString();
          data1.EffectPath        = dic["effectPath"].ToString();
          data1.SkillTarAlliance  = int.Parse(dic["skillTarAlliance"].ToString());                //技能目标

          // buy and stack are converted from the parsed JSON number with Convert.ToInt32, which
          // rounds a fraction to the nearest even integer (2.5 becomes 2, 3.5 becomes 4) rather
          // than throwing as int.Parse would. Values beyond int range throw OverflowException.
          data1.Buy   = MixControl.SetMix(System.Convert.ToInt32(dic["buy"]));

          data1.Stack = System.Convert.ToInt32(dic["stack"]);
          data1.Cd    = FileControl.SetMix(System.Convert.ToSingle(dic["cd"].ToString()));
          data1.EffectR= FileControl.SetMix(System.Convert.ToSingle(dic["effectR"].ToString()));

          data1.UseR  = FileControl.SetMix(System.Convert.ToSingle(dic["useR"].ToString()));
          data1.WarnR = FileControl.SetMix(System.Convert.ToSingle(dic["warnR"].ToString()));

          //array List
          List<System.Object> data2 = dic["effects"] as List<System.Object>;
          List<string> values       = new List<string>();
          foreach (var a in data2)
          {
            values.Add(a.ToString());
          }
          data1.Effects = values;


          //array List
          List<System.Object> data3 = dic["values"] as List<System.Object>;
          List<float> values1       = new List<float>();
          foreach (var a in data3)
          {
            values1.Add(MixControl.SetMix(float.Parse(a.ToString())));
          }
          data1.Values = values1;

          //信息添加到words字典，后面取用道具信息直接根据名称取用
          PrirorioDic.invariant["goods"].Add(dic["name"].ToString(), data1);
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
