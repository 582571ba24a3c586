/*
 * Scales the source or each target uniformly in X and Y and counter-scales its buff bind point by
 * the inverse, keeping that point's sign, so objects attached there keep their apparent size. The
 * change is tweened over the duration, or applied at once when the duration is zero or less.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using DG.Tweening;

[PerformUnitAttribute("缩放", 2)]
[System.Serializable]
public class ScaleUnit : BaseUnit
{
  public TargetType TargetType = TargetType.TYPE_SRC;
  public float Scale = 1.0f;
  public override void SaveToXML(XmlElement element)
  {
    base.SaveToXML(element);
    element.SetAttribute("TargetType", ((int)TargetType).ToString());
    element.SetAttribute("Scale", this.Scale.ToString(CultureInfo.InvariantCulture));
  }

  public override void ReadFromXML(XmlElement element)
  {
    base.ReadFromXML(element);
    TargetType = (TargetType)(int.Parse(element.GetAttribute("TargetType")));
    this.Scale = float.Parse(element.GetAttribute("Scale"), CultureInfo.InvariantCulture);
  }

  public override void HandleUnit(PerformContext context)
  {
    List<GameObject> srcCollector = new List<GameObject>();
    if (this.TargetType == TargetType.TYPE_SRC)
    {
      HandleScale(context.Src);
    }
    else if (this.TargetType == TargetType.TYPE_TAR)
    {
      for (int i = 0; i < context.Tars.Length; ++i)
      {
        HandleScale(context.Tars[i]);
      }
    }
  }

  private void HandleScale(GameObject model)
  {
    // Guards the 1/Scale division. The replacement is stored in the field, so a later save writes
    // 0.01.
    if (this.Scale == 0)
      this.Scale = 0.01f;
    // The PointBinder must be on the model itself, because children are not searched.
    var buff = model.GetComponent<ixteria.PointBinder>().POINT_BUFF;
    if (duration > 0)
    {
      model.transform.DOKill(true);
      model.transform.DOScaleX(Scale, duration).SetEase(Ease.Linear);
      model.transform.DOScaleY(Scale, duration).SetEase(Ease.Linear);
      int tarScaleX = buff.transform.localScale.x > 0 ? 1 : -1;
      int tarScaleY = buff.transform.localScale.y > 0 ? 1 : -1;
      // Example: Scale 2 with the buff's X scale negative tweens it to -0.5.
      buff.transform.DOScaleX(1.0f / Scale * tarScaleX, duration).SetEase(Ease.Linear);
      buff.transform.DOScaleY(1.0f / Scale * tarScaleY, duration).SetEase(Ease.Linear);
    }
    else
    {
      model.transform.DOKill(true);
      // Unlike the tweened branch, Z is forced to 1 here.
      model.transform.localScale = new Vector3(Scale, Scale, 1.0f);
      int tarScaleX = buff.transform.localScale.x > 0 ? 1 : -1;
      int tarScaleY = buff.transform.localScale.y > 0 ? 1 : -1;
      buff.transform.localScale = new Vector3(1.0f / Scale * tarScaleX, 1.0f / Scale * tarScaleY, 1.0f);
    }
  }
}
