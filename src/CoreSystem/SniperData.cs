using UnityEngine;
using MiniJSON;


namespace CoreSystem
{
    //只是个 弹出窗口展示 用 不是数值计算
    /// <summary>
    /// 狙击手表
    /// </summary>
    public class SniperData : HeroUpgradeData
    {
    }

    
}
