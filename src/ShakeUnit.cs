/*
 * Shakes the main camera when the unit starts, first stopping any tweens already on it.
 */
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class ShakeUnit : BaseUnit
{
  public float Strength = 1.0f;
  public override void SaveToXML(XmlElement element)
  {
    base.SaveToXML(element);
    element.SetAttribute("Strength", this.Strength.ToString(CultureInfo.InvariantCulture));
  }

  public override void ReadFromXML(XmlElement element)
  {
    base.ReadFromXML(element);
    this.Strength = float.Parse(element.GetAttribute("Strength"), CultureInfo.InvariantCulture);
  }

  public override void HandleUnit(PerformContext context)
  {
    Camera.main.DOKill();
    // A fixed 0.3-second shake with amplitude Strength / 10 (Strength 1 gives 0.1), 20 vibrato, 30
    // randomness and snapping. The unit's duration is not used.
    Camera.main.DOShakePosition(0.3f, Strength / 10, 20, 30, true);
  }
}
