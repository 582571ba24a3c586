/*
 * Holds one row of the bubble table: a time, a probability, a priority and the BubbleLang string
 * list, all set by Bubble.AddInvariant, plus the Name inherited from InvariantData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem
{
  public class BubbleData : InvariantData
  {

    private float           time;                 //隐藏气泡框时间
    private int             probability;          //概率
    private List<string>    bubbleLang;           //气泡语言集，随机取值
    private int             priority;             //优先级

    public BubbleData() : base() { }

    public float Time { get => time; set => time = value; }
    public int Probability { get => probability; set => probability = value; }
    public List<string> BubbleLang { get => bubbleLang; set => bubbleLang = value; }
    public int Priority { get => priority; set => priority = value; }
  }
}
