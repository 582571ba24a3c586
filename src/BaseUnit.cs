/*
 * Base for every timed action in a skill timeline. Each unit has a start time and a duration,
 * writes and reads them as XML attributes, and exposes HandleUnit and ClearUnit, which
 * PerformContext.Update calls when playback crosses the start and the end. The Type attribute lets
 * PerformData re-create the right subclass when loading.
 */
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// 抽象动作单位，每个单位包含技能开始时间、技能持续执行时间
/// </summary>
public abstract class BaseUnit : IXMLUnitConvertor
{
  public float startTime;
  public float duration;

  public static string StoreVector3(Vector3 vec)
  {
    return FormattableString.Invariant($"{vec.x},{vec.y},{vec.z}");
  }

  /// <summary>
  /// Expects at least three comma-separated invariant-culture numbers, as StoreVector3 writes them:
  /// "1.5,0,-2" gives (1.5, 0, -2).
  /// </summary>
  public static Vector3 ParseVector3(string data)
  {
    string[] vec = data.Split(',');
    return new Vector3(float.Parse(vec[0], CultureInfo.InvariantCulture), float.Parse(vec[1], CultureInfo.InvariantCulture), float.Parse(vec[2], CultureInfo.InvariantCulture));
  }

  public virtual void SaveToXML(XmlElement element)
  {
    // PerformData.ReadFromXML passes this full type name to Type.GetType, so renaming a subclass
    // changes which name older files must hold.
    element.SetAttribute("Type", GetType().ToString());
    element.SetAttribute("StartTime", startTime.ToString(CultureInfo.InvariantCulture));
    element.SetAttribute("Duration", duration.ToString(CultureInfo.InvariantCulture));
  }

  public virtual void ReadFromXML(XmlElement element)
  {
    this.startTime = float.Parse(element.GetAttribute("StartTime").ToString(), CultureInfo.InvariantCulture);
    this.duration = float.Parse(element.GetAttribute("Duration").ToString(), CultureInfo.InvariantCulture);
  }

  /// <summary>
  /// 动作开始执行时触发
  /// </summary>
  public virtual void HandleUnit(PerformContext context)
  {

  }

  /// <summary>
  /// 动作执行结束时触发
  /// </summary>
  public virtual void ClearUnit(PerformContext context)
  {

  }

}
