/*
 * Signals a hit at the unit's start time by calling PerformContext.Hit, which runs the context's
 * hit action at most once. Only the base timing is serialized.
 */
using System;
using System.Xml;
using UnityEngine;

/// <summary>
/// 伤害处理单位
/// 给BattlePerformSystem抛出击中后处理的事件，由BattlePerformSystem进行处理
/// </summary>
[PerformUnitAttribute("应用数据", 5)]
[System.Serializable]
public class HitActionUnit : BaseUnit
{
  public override void SaveToXML(XmlElement element)
  {
    base.SaveToXML(element);
  }
  public override void ReadFromXML(XmlElement element)
  {
    base.ReadFromXML(element);
  }

  public override void HandleUnit(PerformContext context)
  {
    context.Hit();
  }
}
