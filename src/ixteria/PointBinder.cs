/*
 * Names six attachment objects on a model and returns one by enum value or by matching string. The
 * bullet, effect and scale units use it to place spawned objects and to counter-scale the buff
 * point.
 */
using UnityEngine;

namespace ixteria
{
  public class PointBinder : MonoBehaviour 
  {
    public GameObject POINT_WEAPON;
    public GameObject POINT_ATTACK_1;
    public GameObject POINT_ATTACK_2;
    public GameObject POINT_HEAD;
    public GameObject POINT_BODY;
    public GameObject POINT_BUFF;
    /// <summary>
    /// Any point left unassigned falls back to this GameObject, so after Awake such lookups return
    /// the model itself instead of null.
    /// </summary>
    private void Awake()
    {
      if (POINT_WEAPON == null)
      {
        POINT_WEAPON = this.gameObject;
      }
      if (POINT_ATTACK_1 == null)
      {
        POINT_ATTACK_1 = this.gameObject;
      }
      if (POINT_ATTACK_2 == null)
      {
        POINT_ATTACK_2 = this.gameObject;
      }
      if (POINT_HEAD == null)
      {
        POINT_HEAD = this.gameObject;
      }
      if (POINT_BODY == null)
      {
        POINT_BODY = this.gameObject;
      }
      if (POINT_BUFF == null)
      {
        POINT_BUFF = this.gameObject;
      }
    }


    /// <summary>
    /// BindPoint values without a case fall back to POINT_BODY.
    /// </summary>
    public GameObject GetBindPoint(BindPoint point)
    {
      switch (point)
      {
        case BindPoint.POINT_ATTACK_1:
          return POINT_ATTACK_1;
        case BindPoint.POINT_ATTACK_2:
          return POINT_ATTACK_2;
        case BindPoint.POINT_WEAPON:
          return POINT_WEAPON;
        case BindPoint.POINT_HEAD:
          return POINT_HEAD;
        case BindPoint.POINT_BODY:
          return POINT_BODY;
        case BindPoint.POINT_BUFF:
          return POINT_BUFF;
        default:
          return POINT_BODY;
      }
    }

    /// <summary>
    /// Matches the field names exactly and case-sensitively; any other string, null included,
    /// returns POINT_BODY.
    /// </summary>
    public GameObject GetBindPoint(string pointName)
    {
      switch (pointName)
      {
        case "POINT_ATTACK_1":
          return POINT_ATTACK_1;
        case "POINT_ATTACK_2":
          return POINT_ATTACK_2;
        case "POINT_WEAPON":
          return POINT_WEAPON;
        case "POINT_HEAD":
          return POINT_HEAD;
        case "POINT_BODY":
          return POINT_BODY;
        case "POINT_BUFF":
          return POINT_BUFF;
        default:
          return POINT_BODY;
      }
    }
  }
}
