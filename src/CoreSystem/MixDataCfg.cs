/*
 * Builds MixDataCfgData records from the mixDataCfg resource. Init passes the fixed path to
 * AddInvariant. AddInvariant runs the text through FileControl.DecryptConf, parses it with
 * MiniJSON, and adds one record per row of the mixDataCfg array, keyed by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem
{
  /// <summary>
  /// Loads the "mixDataCfg" table into PrirorioDic.invariant["mixDataCfg"]; each row carries a single
  /// protected radius.
  /// </summary>
  public static class MixDataCfg
  {

    /// <summary>
    /// 文件路径
    /// </summary>
    private static string fullPath        = PathManager.invariantPath + "mixDataCfg";

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
      Debug.Log("<color=blue>***********初始化mixDataCfg***********</color>");
      AddInvariant(fullPath);
    }

    /// <summary>
    /// 添加数据
    /// </summary>
    public static void AddInvariant(string fullPath)
    {
      //根据路径获取A文本
      TextAsset  textAsset  = (TextAsset) Resources.Load(fullPath);
      if (textAsset != null)
      {
        //获取json
        string json = FileControl.DecryptConf(textAsset.text);

        //创建一个碎片化数据字典
        PrirorioDic.invariant.Add("mixDataCfg", new Dictionary<string, System.Object>());

        //解析字典
        Dictionary<string, System.Object> jsonData = MiniJSON.Json.Deserialize(json) as Dictionary<string, System.Object>;

        //解析表格
        List<System.Object> data = jsonData["mixDataCfg"] as List<System.Object>;

        // Each row contributes only name and wirelessR, and other columns are ignored. A missing
        // wirelessR throws KeyNotFoundException after the table key already exists.
        foreach (System.Object tap in data)
        {
          Dictionary<string, System.Object> dic = (Dictionary<string, System.Object>)tap;

          // wirelessR is read as text and converted with Convert.ToSingle (a JSON 3 becomes 3f),
          // then passed through FileControl.SetMix before it is stored.
          MixDataCfgData data1 = new MixDataCfgData()
          {
            Name        = dic["name"].ToString(),
            WirelessR   = FileControl.SetMix(System.Convert.ToSingle(dic["wirelessR"].ToString())),
          };

          PrirorioDic.invariant["mixDataCfg"].Add(dic["name"].ToString(), data1);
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
