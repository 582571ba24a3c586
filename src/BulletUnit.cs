/*
 * Fires one pooled bullet per target when the unit starts and moves it from a bind point on the
 * source to a bind point on that target over the unit's duration. The bullet is fetched from the
 * perform system under BulletName, which is derived from BulletPath. It is placed with the
 * authored offset, scale and rotation mirrored to the source's facing, and it is moved by a
 * DOTween tween chosen by BulletType. Each bullet goes back to the perform system under the same
 * name when its move tween completes, so no ClearUnit is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using DG.Tweening;
/// <summary>
/// 子弹动作单位，可以设置子弹特效、源形象绑定点、目标形象绑定点、子弹种类等
/// 子弹行为方式依照子弹种类而定
/// </summary>
[PerformUnit("发射子弹", 1)]
[System.Serializable]
public class BulletUnit : BaseUnit
{
  public BindPoint SrcPoint;
  public BindPoint TarPoint;
  public Vector3 Position;
  public Vector3 Scale = Vector3.one;
  public Vector3 Rotation;
  public UnityEngine.Object Bullet;
  public string BulletPath;
  public BulletType BulletType = BulletType.BULLET_STRAIGHT;
  private string m_bulletName;
  public string BulletName
  {
    get
    {
      // Computed once and cached: "fx/arrow" and "arrow" both give "ef_arrow", and later changes
      // to BulletPath do not change a name already computed.
      if (m_bulletName == null || m_bulletName == string.Empty)
      {
        int lastIndex = BulletPath.LastIndexOf('/');
        if (lastIndex > 0)
        {
          m_bulletName = "ef_" + BulletPath.Substring(lastIndex + 1);
        }
        else
        {
          m_bulletName = "ef_" + BulletPath;
        }
        return m_bulletName;
      }
      return m_bulletName;
    }
  }
  public override void SaveToXML(XmlElement element)
  {
    base.SaveToXML(element);
    // Enums are written as their integer values, so reordering BindPoint or BulletType members
    // changes what saved files mean.
    element.SetAttribute("SrcPoint", ((int)SrcPoint).ToString());
    element.SetAttribute("TarPoint", ((int)TarPoint).ToString());
    element.SetAttribute("Position", BaseUnit.StoreVector3(Position));
    element.SetAttribute("Scale", BaseUnit.StoreVector3(Scale));
    element.SetAttribute("Rotation", BaseUnit.StoreVector3(Rotation));
    element.SetAttribute("BulletPath", BulletPath);
    element.SetAttribute("BulletType", ((int)BulletType).ToString());
  }

  public override void ReadFromXML(XmlElement element)
  {
    base.ReadFromXML(element);
    SrcPoint = (BindPoint)int.Parse(element.GetAttribute("SrcPoint"));
    TarPoint = (BindPoint)int.Parse(element.GetAttribute("TarPoint"));
    Position = BaseUnit.ParseVector3(element.GetAttribute("Position"));
    Scale = BaseUnit.ParseVector3(element.GetAttribute("Scale"));
    Rotation = BaseUnit.ParseVector3(element.GetAttribute("Rotation"));
    BulletPath = element.GetAttribute("BulletPath");
    BulletType = (BulletType)(int.Parse(element.GetAttribute("BulletType")));
  }

  public override void HandleUnit(PerformContext context)
  {
    // Sign of the parent's X scale: +1 normally, -1 when mirrored (localScale.x -2 gives -1). It
    // flips X offsets and X scale.
    float dis = context.Src.transform.parent.localScale.x / Mathf.Abs(context.Src.transform.parent.localScale.x);
    ixteria.PointBinder srcPoint = context.Src.GetComponentInChildren<ixteria.PointBinder>();
    List<ixteria.PointBinder> tarPointList = new List<ixteria.PointBinder>();
    // Targets without a PointBinder in their hierarchy get no bullet.
    for (int i = 0; i < context.Tars.Length; ++i)
    {
      var point = context.Tars[i].GetComponentInChildren<ixteria.PointBinder>();
      if (point != null)
      {
        tarPointList.Add(point);
      }
    }
    for (int i = 0; i < tarPointList.Count; ++i)
    {
      GameObject targetPoint = tarPointList[i].GetBindPoint(this.TarPoint);
      GameObject bullet = context.PerformSystem.InstantiateGameObjcet(BulletName);
      bullet.transform.position = srcPoint.GetBindPoint(this.SrcPoint).transform.position + new Vector3(dis * Position.x, Position.y, Position.z);
      bullet.transform.localScale = new Vector3(dis * Scale.x, Scale.y, Scale.z);
      // A fixed 180-degree turn about Y is added to the authored rotation.
      bullet.transform.localEulerAngles = this.Rotation + new Vector3(0, 180, 0);
      Tweener tweener = null;
      switch (this.BulletType)
      {
        case BulletType.BULLET_PARALLEL:
          // Only X is tweened, so the bullet keeps its starting height and depth.
          tweener = bullet.transform.DOMoveX(targetPoint.transform.position.x, duration).SetEase(Ease.Linear);
          break;
        case BulletType.BULLET_PARABOLA:
          Vector3 targePosition = targetPoint.transform.position + new Vector3(0, 0, Position.z);
          tweener = bullet.transform.DOMove(targePosition, duration).SetEase(Ease.Linear);
          Sequence sequence = DOTween.Sequence();
          // Rises to 0.15 above the target height during the first half and falls back during the
          // second. Only the DOMove tweener carries the release callback.
          sequence.Append(bullet.transform.DOLocalMoveY(targePosition.y + 0.15f, duration / 2).SetEase(Ease.OutCubic));
          sequence.Append(bullet.transform.DOLocalMoveY(targePosition.y, duration / 2).SetEase(Ease.InCubic));
          break;
        default:
          tweener = bullet.transform.DOMove(targetPoint.transform.position + new Vector3(0, 0, Position.z), duration).SetEase(Ease.Linear);
          break;
      }
      if (tweener != null)
      {
        // The bullet variable is declared inside the loop, so each callback releases its own
        // bullet.
        tweener.onComplete = () =>
        {
          context.PerformSystem.ReleaseGameObject(BulletName, bullet);
        };
      }
    }
  }
}
