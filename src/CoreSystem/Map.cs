/*
 * Builds MapData records from the map resource. Init passes the fixed path to AddInvariant.
 * AddInvariant runs the text through FileControl.DecryptConf, parses it with MiniJSON, and maps
 * each row of the map array onto a MapData with twelve integer fields plus its name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem
{
  /// <summary>
  /// Loads the "map" table into PrirorioDic.invariant["map"], keyed by row name.
  /// </summary>
  public static class Map
  {

    /// <summary>
    /// 文件路径
    /// </summary>
    private static string fullPath        = PathManager.invariantPath + "map";

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
      Debug.Log("<color=blue>***********初始化Map***********</color>");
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

      // A missing resource only logs an error, and no map key is created.
      if (textAsset != null)
      {
        //获取json
        string json                   = FileControl.DecryptConf(textAsset.text);

        //创建一个地图字典
        PrirorioDic.invariant.Add("map", new Dictionary <string, System.Object>());

        //解析字典
        Dictionary <string, System.Object> jsonData = MiniJSON.Json.Deserialize(json) as Dictionary <string, System.Object>;

        //解析表格
        List<System.Object> data = jsonData["map"] as List<System.Object>;

        // The map key already exists before this loop. A failure on any row leaves a partial
        // table, and a second call throws ArgumentException on that key.
        foreach (System.Object tap in data)
        {
          Dictionary <string, System.Object> dic = (Dictionary <string, System.Object>)tap;

          // Every dimension goes through int.Parse on the value's text, without SetMix. A whole
          // number such as 40.0 prints as "40" and parses, while 40.5 throws FormatException.
          MapData data1         = new MapData()
          {
            Name                = dic["name"].ToString(),
            MapLength           = int.Parse(dic["mapLength"].ToString()),
            MapHigh             = int.Parse(dic["mapHigh"].ToString()),

            UiLength            = int.Parse(dic["uiLength"].ToString()),
            UiHigh              = int.Parse(dic["uiHigh"].ToString()),

            LengthMin           = int.Parse(dic["lengthMin"].ToString()),
            LengthMax           = int.Parse(dic["lengthMax"].ToString()),
            HighMin             = int.Parse(dic["highMin"].ToString()),
            HighMax             = int.Parse(dic["highMax"].ToString()),

            BigMapLength        = int.Parse(dic["bigMapLength"].ToString()),
            BigMapHigh          = int.Parse(dic["bigMapHigh"].ToString()),
            BigMapX             = int.Parse(dic["bigMapX"].ToString()),
            BigMapY             = int.Parse(dic["bigMapY"].ToString()),

          };

          // Rows are keyed by name, so a repeated name makes Add throw ArgumentException.
          PrirorioDic.invariant["map"].Add(dic["name"].ToString(), data1);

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
