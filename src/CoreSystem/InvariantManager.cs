using UnityEngine;

namespace CoreSystem
{
  /// <summary>
  /// 不可变数据管理类
  /// </summary>
  public static class InvariantManager
  {
   /// <summary>
   /// 初始化
   /// </summary>
    public static void Init()
    {
      //英雄属性表
      Upgrade.Init();
      // Each loader adds its own key to PrirorioDic.invariant without checking, so this Init must run
      // only once.
      AllHero.Init();

      //装备数值表
      Equip.Init();

      //对话表
      Talk.Init();

      //怪物表
      Monster.Init();

      //道具数值表
      Goods.Init();

      //商店表
      Shop.Init();

      //天赋表
      Talent.Init();

      //成就表
      Achievement.Init();

      //技能表
      Skill.Init();

      //地图信息表
      Map.Init();
      //mixDataCfg碎片化表格
      MixDataCfg.Init();

      //气泡表
      Bubble.Init();
    }

  }
}
