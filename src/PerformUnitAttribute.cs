/*
 * Attribute tagging unit classes with a display name and a group number; one per class, inherited
 * by subclasses.
 */
using System;

/// <summary>
/// 用于自动构造动作单位信息的属性
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
public class PerformUnitAttribute : Attribute
{
  public string name;
  public int group;
  public PerformUnitAttribute(string name, int group)
  {
    this.name = name;
    this.group = group;
  }
}
