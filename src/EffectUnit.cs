/*
 * Spawns pooled effect objects when the unit starts and returns them when it ends. HandleUnit
 * collects parents according to targetType: a bind point on the source, bind points on each
 * target, the targets themselves, or a single null for a world-space effect. It fetches one effect
 * per parent from the perform system under EffectName and places it with the authored position,
 * scale and rotation. The spawned objects are kept in m_effects so that ClearUnit, called once
 * playback crosses startTime + duration, can release them under the same name. ClearUnit relies on
 * HandleUnit having filled that array first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
/// <summary>
/// 特效动作单位，可以设置特效、绑定点
/// </summary>
[PerformUnit("特效", 1)]
[System.Serializable]
public class EffectUnit : BaseUnit
{
  public BindPoint bindPoint;
  public Vector3 position;
  public Vector3 scale = Vector3.one;
  public Vector3 rotation;
  public UnityEngine.Object effect;
  public string effectPath;
  /// <summary>
  /// Public, so a non-empty value is used as the effect name as it stands, instead of one derived
  /// from effectPath.
  /// </summary>
  public string m_effecttName;
  public EffectTargetType targetType = EffectTargetType.TYPE_SRC;
  public string EffectName
  {
    get
    {
      // Derived once: "fx/hit" gives "ef_hit".
      if(m_effecttName == null || m_effecttName == string.Empty)
      {
        int lastIndex = effectPath.LastIndexOf('/');
        if(lastIndex > 0)
        {
          m_effecttName = "ef_" + effectPath.Substring(lastIndex + 1);
        }
        else
        {
          m_effecttName = "ef_" + effectPath;
        }
        return m_effecttName;
      }
      return m_effecttName;
    }
  }

  private GameObject[] m_effects;
  public override void SaveToXML(XmlElement element)
  {
    base.SaveToXML(element);
    element.SetAttribute("TargetType", ((int)this.targetType).ToString());
    element.SetAttribute("BindPoint", ((int)this.bindPoint).ToString());
    element.SetAttribute("EffectPath", this.effectPath);
    element.SetAttribute("Position", BaseUnit.StoreVector3(position));
    element.SetAttribute("Scale", BaseUnit.StoreVector3(scale));
    element.SetAttribute("Rotation", BaseUnit.StoreVector3(rotation));
  }

  public override void ReadFromXML(XmlElement element)
  {
    base.ReadFromXML(element);
    this.targetType = (EffectTargetType)(int.Parse(element.GetAttribute("TargetType")));
    this.bindPoint = (BindPoint)(int.Parse(element.GetAttribute("BindPoint")));
    this.effectPath = element.GetAttribute("EffectPath");
    position = BaseUnit.ParseVector3(element.GetAttribute("Position"));
    scale = BaseUnit.ParseVector3(element.GetAttribute("Scale"));
    rotation = BaseUnit.ParseVector3(element.GetAttribute("Rotation"));
  }

  public override void HandleUnit(PerformContext context)
  {
    // +1 or -1 from the sign of the source parent's X scale. Only the TYPE_HALF placement uses it.
    float dis = context.Src.transform.parent.localScale.x / Mathf.Abs(context.Src.transform.parent.localScale.x);
    List<GameObject> srcCollector = new List<GameObject>();
    switch (this.targetType)
    {
      case EffectTargetType.TYPE_SRC:
        var point = context.Src.GetComponentInChildren<ixteria.PointBinder>();
        if(point != null)
        {
          srcCollector.Add(point.GetBindPoint(this.bindPoint));
        }
        break;
      case EffectTargetType.TYPE_TAR:
        for (int i = 0; i < context.Tars.Length; ++i)
        {
          var pointb = context.Tars[i].GetComponentInChildren<ixteria.PointBinder>();
          if (pointb != null)
          {
            srcCollector.Add(pointb.GetBindPoint(this.bindPoint));
          }
        }
        break;
      case EffectTargetType.TYPE_WORLD:
      case EffectTargetType.TYPE_HALF:
        // A null parent yields one effect with no parent, so its local values are world values.
        srcCollector.Add(null);
        break;
      case EffectTargetType.TYPE_BULLET:
        for (int i = 0; i < context.Tars.Length; ++i)
        {
          // Parented to each target object itself rather than to a bind point.
          srcCollector.Add(context.Tars[i]);
        }
        break;
    }
    m_effects = new GameObject[srcCollector.Count];
    for (int i = 0; i < srcCollector.Count; ++i)
    {
      GameObject parent = srcCollector[i];
      GameObject effect = context.PerformSystem.InstantiateGameObjcet(EffectName);
      effect.transform.SetParent(parent != null ? parent.transform : null);
      if (this.targetType == EffectTargetType.TYPE_HALF)
      {
        // Example: position (1, 2, 0) with dis -1 gives (-1, 2, -90).
        effect.transform.localPosition = new Vector3(dis * position.x, position.y, position.z) + new Vector3(0, 0, -90);
        effect.transform.localScale = new Vector3(dis * scale.x, scale.y, scale.z);
      }
      else
      {
        if(this.targetType == EffectTargetType.TYPE_BULLET)
        {
          GameObject src = null;
          var srcPoint = context.Src.GetComponentInChildren<ixteria.PointBinder>();
          if (srcPoint != null)
          {
            src = srcPoint.GetBindPoint(this.bindPoint);
          }
          if(src != null)
          {
            effect.transform.localPosition = position;
            // X and Z stay relative to the target, while the world height becomes the source bind
            // point's height plus position.y. A source point at y 1.2 with position.y 0.3 gives y
            // 1.5. Without a source bind point, the position is not set.
            effect.transform.position = new Vector3(effect.transform.position.x, src.transform.position.y + position.y, effect.transform.position.z);
          }
        }
        else
        {
          effect.transform.localPosition = position;
        }
        effect.transform.localScale = scale;
      }

      effect.transform.localEulerAngles = rotation;
      effect.name = this.EffectName;
      m_effects[i] = effect;
    }
  }

  public override void ClearUnit(PerformContext context)
  {
    for (int i = 0; i < m_effects.Length; ++i)
    {
      context.PerformSystem.ReleaseGameObject(this.EffectName, m_effects[i]);
    }
  }
}
