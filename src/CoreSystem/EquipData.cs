/*
 * Holds one row of the equip table as filled by Equip.AddInvariant. It has text fields for the
 * names, description, type, tag, icon and prefab path, scalar combat numbers, and three integer
 * lists for hp, damage and consume. BulletFlySpeed and BulletFlyTime are auto-properties, while
 * the others wrap private fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem
{

  /// <summary>
  /// 装备数值表
  /// </summary>
  public class EquipData: InvariantData
  {

    private string equipName;                       //装备名
    private string profile;                         //装备简介
    private string type;                            //装备类型，可能的值有balance（均衡）、aoe（范围）、conventional（常规）、rang（远程）
    private string tag;                             //装备标签，可能的值有basic（基础），high（高级）
    private string icon;                            //装备图标
    private string weaponPath;                      //装备预制体

    /// <summary>
    /// Hp, Damage and Consume are filled from three separate JSON arrays, so their lengths are not
    /// tied together.
    /// </summary>
    private List<int> hp;                           //装备的数值
    private List<int> damage;                       //攻击力
    /// <summary>
    /// These zero initialisers equal the defaults. Equip.AddInvariant overwrites aspd, reboundTime
    /// and numberBullets for every loaded row.
    /// </summary>
    private float aspd          = 0.00f;            //攻速
    private float dis;                              //攻击距离
    private float reboundTime = 0.00f;              //回弹时间(特殊)
    private int numberBullets   = 0;                //弹药数量
    private int buy;                                //购买价格
    private List<int> consume;                      //枪械消耗 1 2 3

    public EquipData() : base() { }

    public float BulletFlySpeed { get; set; }       //飞行速度
    public float BulletFlyTime { get; set; }        //飞行时间

    public string EquipName { get => equipName; set => equipName = value; }
    public string Profile { get => profile; set => profile = value; }
    public string Type { get => type; set => type = value; }
    public string Icon { get => icon; set => icon = value; }
    public List<int> Hp { get => hp; set => hp = value; }
    public List<int> Damage { get => damage; set => damage = value; }
    public float Aspd { get => aspd; set => aspd = value; }
    public float Dis { get => dis; set => dis = value; }
    public int Buy { get => buy; set => buy = value; }
    public List<int> Consume { get => consume; set => consume = value; }
    public string Tag { get => tag; set => tag = value; }
    public string WeaponPath { get => weaponPath; set => weaponPath = value; }
    public float ReboundTime { get => reboundTime; set => reboundTime = value; }
    public int NumberBullets { get => numberBullets; set => numberBullets = value; }
  }
}
