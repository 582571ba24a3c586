/*
 * Sets an Animator parameter named by TriggerName on the source or on each target: a trigger, an
 * int, a float or a bool, depending on PoseType. The XML stores the kind and the name, plus a
 * value attribute only for the int, float and bool kinds, since a trigger has no value.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

[PerformUnitAttribute("动作", 2)]
[System.Serializable]
public class PoseUnit : BaseUnit
{
  public PoseType PoseType;
  public string TriggerName;
  public bool BoolValue;
  public int IntValue;
  public float FloatValue;
  public TargetType TargetType = TargetType.TYPE_SRC;
  public override void SaveToXML(XmlElement element)
  {
    base.SaveToXML(element);
    element.SetAttribute("TargetType", ((int)TargetType).ToString());
    element.SetAttribute("TriggerName", this.TriggerName);
    element.SetAttribute("PoseType", ((int)this.PoseType).ToString());

    switch (PoseType)
    {
      case PoseType.POSE_BOOL:
        // Written as "True" or "False", which bool.TryParse reads back case-insensitively.
        element.SetAttribute("value", BoolValue.ToString());
        break;
      case PoseType.POSE_INT:
        element.SetAttribute("value", IntValue.ToString());
        break;
      case PoseType.POSE_FLOAT:
        element.SetAttribute("value", FloatValue.ToString(CultureInfo.InvariantCulture));
        break;
    }
  }

  public override void ReadFromXML(XmlElement element)
  {
    base.ReadFromXML(element);
    TargetType = (TargetType)(int.Parse(element.GetAttribute("TargetType")));
    TriggerName = element.GetAttribute("TriggerName");
    int poseType;
    // TryParse leaves 0 on a missing or bad value, so such a unit loads as PoseType 0.
    int.TryParse(element.GetAttribute("PoseType"), out poseType);
    PoseType = (PoseType)poseType;

    switch (PoseType)
    {
      case PoseType.POSE_BOOL:
        // On a failed parse, TryParse writes the type's default (false, 0) into the field.
        bool.TryParse(element.GetAttribute("value"), out BoolValue);
        break;
      case PoseType.POSE_INT:
        int.TryParse(element.GetAttribute("value"), out IntValue);
        break;
      case PoseType.POSE_FLOAT:
        float.TryParse(element.GetAttribute("value"), NumberStyles.Float, CultureInfo.InvariantCulture, out FloatValue);
        break;
    }
  }

  public override void HandleUnit(PerformContext context)
  {
    List<Animator> tarCollector = new List<Animator>();
    if (this.TargetType == TargetType.TYPE_SRC)
    {
      // GetComponentInChildren also checks the object itself; an object with no Animator is
      // skipped.
      Animator animator = context.Src.GetComponentInChildren<Animator>();
      if (animator != null)
      {
        tarCollector.Add(animator);
      }
    }
    else if (this.TargetType == TargetType.TYPE_TAR)
    {
      for (int i = 0; i < context.Tars.Length; ++i)
      {
        Animator animator = context.Tars[i].GetComponentInChildren<Animator>();
        if (animator != null)
        {
          tarCollector.Add(animator);
        }
      }
    }
    // The same parameter and value go to every collected Animator, and any other TargetType
    // collects none.
    for (int i = 0; i < tarCollector.Count; ++i)
    {
      switch (this.PoseType)
      {
        // Only the four listed kinds act; any other PoseType leaves the Animator unchanged.
        case PoseType.POSE_TRIGGER:
          tarCollector[i].SetTrigger(TriggerName);
          break;
        case PoseType.POSE_INT:
          tarCollector[i].SetInteger(TriggerName, IntValue);
          break;
        case PoseType.POSE_FLOAT:
          tarCollector[i].SetFloat(TriggerName, FloatValue);
          break;
        case PoseType.POSE_BOOL:
          tarCollector[i].SetBool(TriggerName, BoolValue);
          break;
      }

    }
  }
}
