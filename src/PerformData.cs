/*
 * Holds a skill's name, total duration and ordered list of units, and converts them to and from a
 * UnitList XML document. Saving writes one unit element per entry into Resources/skillData under
 * the project's data path and recomputes the duration. Loading reads the same file through
 * Resources.Load and rebuilds each unit from its Type attribute.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// 技能动作列表，用于保存XML配置
/// </summary>
public class PerformData
{
  public string name;
  public float duration = 1f;
  public List<BaseUnit> unitList = new List<BaseUnit>();
  public bool SaveToXML(string name)
  {
    string fileName = Application.dataPath + "/Resources/skillData/" + name + ".xml";
    if (File.Exists(fileName))
    {
      // Any existing file is removed so that the document is written from scratch.
      File.Delete(fileName);
    }
    if (!File.Exists(fileName))
    {
      XmlDocument doc = new XmlDocument();
      XmlElement root = doc.CreateElement("UnitList");
      float duration = 0.0f;
      for (int i = 0; i < unitList.Count; ++i)
      {
        BaseUnit unit = unitList[i];
        var unitFinishTime = unit.startTime + unit.duration;
        if (unitFinishTime > duration)
        {
          duration = unitFinishTime;
        }
        XmlElement xmlUnit = doc.CreateElement("unit");
        unitList[i].SaveToXML(xmlUnit);
        root.AppendChild(xmlUnit);
      }
      // Latest unit end plus 0.1: units ending at 0.5 and 1.3 give 1.4, and an empty list gives
      // 0.1.
      this.duration = duration + 0.1f;
      // Floats are written in the invariant culture, as ReadFromXML parses them, so a file reads the
      // same on any locale.
      root.SetAttribute("Duration", this.duration.ToString(CultureInfo.InvariantCulture));
      root.SetAttribute("Name", name);
      doc.AppendChild(root);
      doc.Save(fileName);
      return true;
    }

    return false;
  }

  public void ReadFromXML(string name)
  {
    if (string.IsNullOrEmpty(name))
      return;

    XmlDocument doc = new XmlDocument();
    XmlReaderSettings setting = new XmlReaderSettings();
    setting.IgnoreComments = true;
    // The path is relative to a Resources folder and has no extension, matching where SaveToXML
    // writes.
    TextAsset textFile = Resources.Load<TextAsset>("skillData/" + name);
    MemoryStream stream = new MemoryStream(textFile.bytes);
    doc.Load(XmlReader.Create(stream, setting));
    XmlElement root = doc.SelectSingleNode("UnitList") as XmlElement;
    this.duration = float.Parse(root.GetAttribute("Duration").ToString(), CultureInfo.InvariantCulture);
    this.name = root.GetAttribute("Name");
    XmlNodeList chilidList = root.ChildNodes;
    foreach (XmlElement xmlUnit in chilidList)
    {
      string type = xmlUnit.GetAttribute("Type");
      Type t = Type.GetType(type);
      BaseUnit unit = Activator.CreateInstance(t) as BaseUnit;
      unit.ReadFromXML(xmlUnit);
      // Units are appended to whatever unitList already holds.
      unitList.Add(unit);
    }
  }
}
