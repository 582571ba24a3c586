/*
 * Moves the source or each target to the unit's local Position, tweening over the duration or
 * placing it at once when the duration is zero or less.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Moves the source or targets to a local position. MoveType.MOVE_LINEAR moves in a straight line. Any
/// other value jumps with a height of 0.4 and a single bounce.
/// </summary>
[PerformUnitAttribute("位移", 2)]
[System.Serializable]
public class MoveUnit : BaseUnit
{
  public MoveType MoveType;
  public Vector3 Position;
  public TargetType TargetType = TargetType.TYPE_SRC;
  public override void SaveToXML(XmlElement element)
  {
    base.SaveToXML(element);
    element.SetAttribute("TargetType", ((int)TargetType).ToString());
    element.SetAttribute("MoveType", ((int)this.MoveType).ToString());
    // Same comma-separated invariant format that ParseVector3 reads back.
    element.SetAttribute("Position", FormattableString.Invariant($"{Position.x},{Position.y},{Position.z}"));
  }

  public override void ReadFromXML(XmlElement element)
  {
    base.ReadFromXML(element);
    TargetType = (TargetType)(int.Parse(element.GetAttribute("TargetType")));
    this.MoveType = (MoveType)(int.Parse(element.GetAttribute("MoveType")));
    Position = BaseUnit.ParseVector3(element.GetAttribute("Position"));
  }

  private void HandleMove(GameObject model)
  {
    if (duration > 0)
    {
      // DOKill(true) completes running tweens on the transform, snapping to their end values,
      // before the new move starts. This way successive move units chain from where the last one
      // was meant to end.
      model.transform.DOKill(true);
      if (this.MoveType == MoveType.MOVE_LINEAR)
      {
        model.transform.DOLocalMove(this.Position, this.duration).SetEase(Ease.Linear);
      }
      else
      {
        // Jump power 0.4 with one jump; the end point is still Position.
        model.transform.DOLocalJump(this.Position, 0.4f, 1, this.duration).SetEase(Ease.Linear);
      }
    }
    else
    {
      model.transform.DOKill(true);
      model.transform.localPosition = this.Position;
    }
  }
  public override void HandleUnit(PerformContext context)
  {
    List<GameObject> srcCollector = new List<GameObject>();
    // Any other TargetType moves nothing.
    if (this.TargetType == TargetType.TYPE_SRC)
    {
      HandleMove(context.Src);
    }
    else if (this.TargetType == TargetType.TYPE_TAR)
    {
      for (int i = 0; i < context.Tars.Length; ++i)
      {
        HandleMove(context.Tars[i]);
      }
    }
  }
}
