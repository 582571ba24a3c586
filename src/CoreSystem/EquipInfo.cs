/*
 * Plain holder for four combat numbers (hp, damage, attack speed and range) with no loading logic;
 * each starts at zero until set.
 */
namespace CoreSystem
{
  public class EquipInfo
  {
    private int hp;           //生命
    private int damage;       //攻击力
    private float aspd;       //攻速
    private float dis;        //攻击距离

    public EquipInfo() { }

    public int Hp { get => hp; set => hp = value; }
    public int Damage { get => damage; set => damage = value; }
    public float Aspd { get => aspd; set => aspd = value; }
    public float Dis { get => dis; set => dis = value; }
  }
}
