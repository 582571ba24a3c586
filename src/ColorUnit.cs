/*
 * Tints the source or every target by driving the _TargetColor and _percent2 shader properties on
 * each renderer listed by its HeroAnimator. The values are tweened over the unit's duration, or
 * set at once when the duration is zero or less.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class ColorUnit : BaseUnit
{
  public Color Color = new Color(1, 1, 1, 1);
  public float Percent;
  public TargetType TargetType = TargetType.TYPE_SRC;
  public override void SaveToXML(XmlElement element)
  {
    base.SaveToXML(element);
    element.SetAttribute("TargetType", ((int)TargetType).ToString());
    // Only RGB is saved, so reading rebuilds the color with alpha 1.
    element.SetAttribute("Color", FormattableString.Invariant($"{Color.r},{Color.g},{Color.b}"));
    element.SetAttribute("Percent", this.Percent.ToString(CultureInfo.InvariantCulture));
  }

  public override void ReadFromXML(XmlElement element)
  {
    base.ReadFromXML(element);
    TargetType = (TargetType)(int.Parse(element.GetAttribute("TargetType")));
    this.Percent = float.Parse(element.GetAttribute("Percent"), CultureInfo.InvariantCulture);
    Vector3 v = BaseUnit.ParseVector3(element.GetAttribute("Color"));
    this.Color = new Color(v.x, v.y, v.z);
  }

  public override void HandleUnit(PerformContext context)
  {
    List<GameObject> srcCollector = new List<GameObject>();
    // Any TargetType other than TYPE_SRC or TYPE_TAR changes nothing.
    if(this.TargetType == TargetType.TYPE_SRC)
    {
      HandleColor(context.Src);
    }
    else if(this.TargetType == TargetType.TYPE_TAR)
    {
      for (int i = 0; i < context.Tars.Length; ++i)
      {
        HandleColor(context.Tars[i]);
      }
    }
  }

  private void HandleColor(GameObject model)
  {
    // The model must carry a HeroAnimator on its own GameObject, because children are not
    // searched.
    ixteria.HeroAnimator ha = model.GetComponent<ixteria.HeroAnimator>();
    
    if(duration > 0)
    {
      for (int i = 0; i < ha.Renderers.Length; ++i)
      {
        // Stops tweens already running on this material so that a new color unit does not compete
        // with an earlier one.
        ha.Renderers[i].material.DOKill();
        ha.Renderers[i].material.DOColor(this.Color, "_TargetColor", this.duration);
        ha.Renderers[i].material.DOFloat(this.Percent, "_percent2", this.duration);
      }
    }
    else
    {
      for (int i = 0; i < ha.Renderers.Length; ++i)
      {
        ha.Renderers[i].material.SetColor("_TargetColor", this.Color);
        ha.Renderers[i].material.SetFloat("_percent2", this.Percent);
      }
    }
  }
}
