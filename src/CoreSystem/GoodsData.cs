/*
 * Holds one row of the goods table as filled by Goods.AddInvariant. It stores display text and
 * icon, model and effect paths, a skill target value, price, stack limit, cooldown, several radii,
 * and lists of effect names and effect numbers. It also implements IRelease.
 */
using System.Collections.Generic;

namespace CoreSystem
{
  /// <summary>
  /// 道具数值表
  /// </summary>
  public class GoodsData: InvariantData, IRelease
  {

    /// <summary>
    /// 独特道具的技能目标
    /// </summary>
    public int SkillTarAlliance { get; set; }

    /// <summary>
    /// 模型路径
    /// </summary>
    public string ModelPath { get; set; }                       //ModelPath

    /// <summary>
    /// 特效路径
    /// </summary>
    public string EffectPath { get; set; }                      //EffectPath

    /// <summary>
    /// UseR and WarnR are auto-properties. The loader sets them from the useR and warnR columns
    /// after Convert.ToSingle and FileControl.SetMix.
    /// </summary>
    public float UseR { get; set; }

    public float WarnR { get; set; }

    private string goodsName;               //类型名       key
    private string profile;                 //简介
    private string type;                    //类型
    private string icon;                    //图片名       key

    /// <summary>
    /// Effects holds strings and Values holds floats. The loader fills them from independent arrays
    /// in JSON order.
    /// </summary>
    private List<string> effects;           //效果枚举
    private List<float> values;             //效果数值      float

    private List<float> additionalValue;    //额外的数值    float 

    private int buy;                        //买价 玩家购买是需要消耗的金币数值
    private int stack;                      //叠加层数 道具最多可以拥有多少层

    private float cd;                       //额外的技能型道具的冷却时间
    private float effectR;      //挡板

    public GoodsData() : base() { }

    public string GoodsName { get => goodsName; set => goodsName = value; }
    public string Profile { get => profile; set => profile = value; }
    public string Type { get => type; set => type = value; }
    public string Icon { get => icon; set => icon = value; }
    public List<string> Effects { get => effects; set => effects = value; }
    public List<float> Values { get => values; set => values = value; }
    public List<float> AdditionalValues { get => additionalValue; set => additionalValue = value; }
    public int Buy { get => buy; set => buy = value; }
    public int Stack { get => stack; set => stack = value; }
    public float Cd { get => cd; set => cd = value; }
    public float EffectR { get => effectR; set => effectR = value; }
  }
}
