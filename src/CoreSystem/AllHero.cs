/*
 * Reads four hero stat tables from Resources and stores them in PrirorioDic.invariant under the
 * keys volunteer, sniper, engineer and commando, one record per row. Init calls AddInvariant once
 * for each hero type. AddInvariant creates the inner dictionary for that type, parses the JSON
 * array stored under the same key, and adds each row keyed by its name column. The four switch
 * branches fill the same fields and differ only in which HeroUpgradeData subclass they create.
 * Every numeric column passes through FileControl.SetMix before it is stored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem
{
  /// <summary>
  /// 英雄们的属性表
  /// </summary>
  public static class AllHero
  {
    //四个职业不可变字段的文件路径
    private   static string volunteerPath = PathManager.invariantPath + "volunteer";   //志愿
    private   static string sniperPath    = PathManager.invariantPath + "sniper";      //狙击
    private   static string engineerPath  = PathManager.invariantPath + "engineer";    //工程
    private   static string commandoPath  = PathManager.invariantPath + "commando";    //突击

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
      // Each call below adds a top-level key, so calling Init twice throws on the duplicate key in
      // PrirorioDic.invariant.
      Debug.Log("<color=blue>***********4个英雄升级表***********</color>");
      // Each path's file name matches the heroTyp passed with it. AddInvariant uses heroTyp both
      // as the key in PrirorioDic.invariant and as the JSON key it reads. If the file at the path
      // has no array under that key, jsonData[heroTyp] throws KeyNotFoundException.
      AddInvariant(volunteerPath, "volunteer");
      AddInvariant(sniperPath, "sniper");
      AddInvariant(engineerPath, "engineer");
      AddInvariant(commandoPath, "commando");
    }

    /// <summary>
    /// 添加数据
    /// </summary>
    public static void AddInvariant(string fullPath, string heroTyp)
    {
      //根据路径获取A文本
      TextAsset  textAsset  = (TextAsset) Resources.Load(fullPath);
      // A missing resource only logs an error, and no entry is created for this hero type. Any
      // later indexer lookup of that key in PrirorioDic.invariant throws KeyNotFoundException.
      if (textAsset != null)
      {
        //获取json
        string json  = FileControl.DecryptConf(textAsset.text);
        //将数据添加到字典

        //创建一个英雄字典
        PrirorioDic.invariant.Add(heroTyp, new Dictionary<string, System.Object>());  
        //解析英雄字典
        Dictionary<string, System.Object> jsonData  = MiniJSON.Json.Deserialize(json) as Dictionary<string, System.Object>;

        //解析表格
        List<System.Object> data = jsonData[heroTyp] as List<System.Object>;

        // The inner dictionary was added before parsing. If a row fails here (a non-object element
        // breaks the cast, a missing column throws KeyNotFoundException), the table under heroTyp
        // stays partly filled, and calling AddInvariant again for that type throws on the
        // duplicate key.
        foreach (System.Object tap in data)
        {
          Dictionary<string, System.Object> dic = (Dictionary<string, System.Object>)tap;

          //拿到职业
          switch (heroTyp)
          {
            // heroTyp only decides which record class is built. A heroTyp that matches no case
            // still walks every row, but nothing is added, so its table stays empty.
            case "volunteer":         //志愿
              VolunteerData data1     = new VolunteerData();
              data1.Name              = dic["name"].ToString();
              // hp and damage go from text straight into SetMix, whose result is stored in int
              // properties. The other seven columns are first converted with Convert.ToSingle, so
              // a JSON value of 1.5 prints as "1.5", becomes 1.5f, and only then goes through
              // SetMix.
              data1.Hp                = FileControl.SetMix(dic["hp"].ToString());
              data1.Damage            = FileControl.SetMix(dic["damage"].ToString());
              data1.Aspd              = FileControl.SetMix(System.Convert.ToSingle(dic["aspd"].ToString()));
              data1.Msp               = FileControl.SetMix(System.Convert.ToSingle(dic["msp"].ToString()));
              data1.Wsp               = FileControl.SetMix(System.Convert.ToSingle(dic["wsp"].ToString()));
              data1.Dis               = FileControl.SetMix(System.Convert.ToSingle(dic["dis"].ToString()));
              data1.AtkNoise          = FileControl.SetMix(System.Convert.ToSingle(dic["atkNoise"].ToString()));
              data1.AtkRecover        = FileControl.SetMix(System.Convert.ToSingle(dic["atkRecover"].ToString()));
              data1.MoveNoise         = FileControl.SetMix(System.Convert.ToSingle(dic["moveNoise"].ToString()));

              // Rows are keyed by their name column. Two rows with the same name make
              // Dictionary.Add throw ArgumentException, which stops the load partway through the
              // table.
              PrirorioDic.invariant[heroTyp].Add(dic["name"].ToString(), data1);
              break;
            case "sniper":            //狙击
              SniperData data2        = new SniperData();
              data2.Name              = dic["name"].ToString();
              data2.Hp                = FileControl.SetMix(dic["hp"].ToString());
              data2.Damage            = FileControl.SetMix(dic["damage"].ToString());
              data2.Aspd              = FileControl.SetMix(System.Convert.ToSingle(dic["aspd"].ToString()));
              data2.Msp               = FileControl.SetMix(System.Convert.ToSingle(dic["msp"].ToString()));
              data2.Wsp               = FileControl.SetMix(System.Convert.ToSingle(dic["wsp"].ToString()));
              data2.Dis               = FileControl.SetMix(System.Convert.ToSingle(dic["dis"].ToString()));
              data2.AtkNoise          = FileControl.SetMix(System.Convert.ToSingle(dic["atkNoise"].ToString()));
              data2.AtkRecover        = FileControl.SetMix(System.Convert.ToSingle(dic["atkRecover"].ToString()));
              data2.MoveNoise         = FileControl.SetMix(System.Convert.ToSingle(dic["moveNoise"].ToString()));

              PrirorioDic.invariant[heroTyp].Add(dic["name"].ToString(), data2);
              break;
            case "engineer":          //工程
              EngineerData data3      = new EngineerData();
              data3.Name              = dic["name"].ToString();
              data3.Hp                = FileControl.SetMix(dic["hp"].ToString());
              data3.Damage            = FileControl.SetMix(dic["damage"].ToString());
              data3.Aspd              = FileControl.SetMix(System.Convert.ToSingle(dic["aspd"].ToString()));
              data3.Msp               = FileControl.SetMix(System.Convert.ToSingle(dic["msp"].ToString()));
              data3.Wsp               = FileControl.SetMix(System.Convert.ToSingle(dic["wsp"].ToString()));
              data3.Dis               = FileControl.SetMix(System.Convert.ToSingle(dic["dis"].ToString()));
              data3.AtkNoise          = FileControl.SetMix(System.Convert.ToSingle(dic["atkNoise"].ToString()));
              data3.AtkRecover        = FileControl.SetMix(System.Convert.ToSingle(dic["atkRecover"].ToString()));
              data3.MoveNoise         = FileControl.SetMix(System.Convert.ToSingle(dic["moveNoise"].ToString()));

              PrirorioDic.invariant[heroTyp].Add(dic["name"].ToString(), data3);
              break;
            case "commando":          //突击
              CommandoData data4      = new CommandoData();
              data4.Name              = dic["name"].ToString();
              data4.Hp                = FileControl.SetMix(dic["hp"].ToString());
              data4.Damage            = FileControl.SetMix(dic["damage"].ToString());
              data4.Aspd              = FileControl.SetMix(System.Convert.ToSingle(dic["aspd"].ToString()));
              data4.Msp               = FileControl.SetMix(System.Convert.ToSingle(dic["msp"].ToString()));
              data4.Wsp               = FileControl.SetMix(System.Convert.ToSingle(dic["wsp"].ToString()));
              data4.Dis               = FileControl.SetMix(System.Convert.ToSingle(dic["dis"].ToString()));
              data4.AtkNoise          = FileControl.SetMix(System.Convert.ToSingle(dic["atkNoise"].ToString()));
              data4.AtkRecover        = FileControl.SetMix(System.Convert.ToSingle(dic["atkRecover"].ToString()));
              data4.MoveNoise         = FileControl.SetMix(System.Convert.ToSingle(dic["moveNoise"].ToString()));

              PrirorioDic.invariant[heroTyp].Add(dic["name"].ToString(), data4);
              break;
          }
        }

        // Reached only when every row was added without an exception.
        Debug.Log("成功");
      }
      else
      {
        Debug.LogError("没有读取到文件路径:  " + fullPath);
      }
    }
  }



}
