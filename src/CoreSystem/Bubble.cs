/*
 * Builds BubbleData records from the bubble resource. Init loads the fixed path. AddInvariant runs
 * the text through FileControl.DecryptConf, parses it with MiniJSON and adds each row of the
 * bubble array. Unlike the hero and equip loaders, it parses numeric columns with float.Parse and
 * int.Parse and stores them without SetMix.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem
{
  /// <summary>
  /// Loads the "bubble" table into PrirorioDic.invariant["bubble"], keyed by row name.
  /// </summary>
  public static class Bubble
  {

    /// <summary>
    /// 文件路径
    /// </summary>
    private static string fullPath        = PathManager.invariantPath + "bubble";

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
      Debug.Log("<color=blue>***********初始化bubble***********</color>");
      AddInvariant(fullPath);
    }

    /// <summary>
    /// 添加数据
    /// </summary>
    public static void AddInvariant(string fullPath)
    {
      //根据路径获取A文本
      TextAsset  textAsset  = (TextAsset) Resources.Load(fullPath);
      // The bubble key is added before parsing. Calling Init twice, or retrying after a parse
      // error, throws ArgumentException on the duplicate key.
      if (textAsset != null)
      {
        //获取json
        string json = FileControl.DecryptConf(textAsset.text);

        //创建一个字典,这个字典存放的是一系列字典(不是装备类型的字典而是其他任意类型的字典)
        PrirorioDic.invariant.Add("bubble", new Dictionary<string, System.Object>());

        //解析字典
        Dictionary<string, System.Object> jsonData = MiniJSON.Json.Deserialize(json) as Dictionary<string, System.Object>;

        //解析表格
        List<System.Object> data = jsonData["bubble"] as List<System.Object>;

        foreach (System.Object tap in data)
        {
          Dictionary<string, System.Object> dic = (Dictionary<string, System.Object>)tap;

          // A whole number such as 2.0 prints as "2" and parses. A value such as 2.5 in
          // probability or priority makes int.Parse throw FormatException.
          BubbleData data1 = new BubbleData()
          {
            Name        = dic["name"].ToString(),
            Time        = float.Parse(dic["time"].ToString()),
            Probability = int.Parse(dic["probability"].ToString()),
            Priority    = int.Parse(dic["priority"].ToString()),
          };

          // bubbleLang must be a JSON array. Each entry is stored via ToString, so numeric entries
          // are kept as their text.
          List<System.Object> data2 = dic["bubbleLang"] as List<System.Object>;
          List<string> values = new List<string>();
          foreach (var a in data2)
          {
            values.Add(a.ToString());
          }
          data1.BubbleLang = values;

          PrirorioDic.invariant["bubble"].Add(dic["name"].ToString(), data1);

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
