/*
 * Timed unit holding a PauseDuration that defaults to 1 and round-trips through XML in the
 * invariant culture. It adds no behavior of its own when played.
 */
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

[System.Serializable]
public class PauseUnit : BaseUnit
{
  public float PauseDuration = 1.0f;
  public override void SaveToXML(XmlElement element)
  {
    base.SaveToXML(element);
    element.SetAttribute("PauseDuration", this.PauseDuration.ToString(CultureInfo.InvariantCulture));
  }

  public override void ReadFromXML(XmlElement element)
  {
    base.ReadFromXML(element);
    this.PauseDuration = float.Parse(element.GetAttribute("PauseDuration"), CultureInfo.InvariantCulture);
  }
}
