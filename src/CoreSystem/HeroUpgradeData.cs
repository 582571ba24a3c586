/*
 * Base record for one row of a hero stat table. AllHero.AddInvariant creates one of four
 * subclasses per row and sets all nine stats. hp and damage are stored as ints and the other seven
 * as floats, each after FileControl.SetMix.
 */
namespace CoreSystem
{
  /// <summary>
  /// 英雄升级表
  /// </summary>
  public class HeroUpgradeData : InvariantData
  {
    /// <summary>
    /// Each field is filled from the JSON column of the same name, such as atkRecover or moveNoise.
    /// </summary>
    private int hp;                 //生命
    private int damage;             //攻击力
    private float aspd;             //攻速
    private float dis;              //攻击距离
    private float msp;              //移动速度
    private float wsp;              //换弹时长
    private float atkRecover;       //受击回正(根据方向调整角色朝向)时长
    private float moveNoise;        //移动的动作声响范围
    private float atkNoise;       //攻击产生的声响范围

    public HeroUpgradeData() : base() { }

    public int Hp { get => hp; set => hp = value; }
    public int Damage { get => damage; set => damage = value; }
    public float Aspd { get => aspd; set => aspd = value; }
    public float Msp { get => msp; set => msp = value; }
    public float Dis { get => dis; set => dis = value; }
    public float AtkRecover { get => atkRecover; set => atkRecover = value; }
    public float MoveNoise { get => moveNoise; set => moveNoise = value; }
    public float AtkNoise { get => atkNoise; set => atkNoise = value; }
    public float Wsp { get => wsp; set => wsp = value; }
  }
}
