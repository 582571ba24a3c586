using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 根据平台登陆方式的中英文设置文本提示方式不同语言
/// </summary>
public class SetHintLanguage : MonoBehaviour
{
    /// <summary>
    /// 提示文本对象
    /// </summary>
    public Text hintTxt;
    /// <summary>
    /// 中文提示
    /// </summary>
    private string hintCn;
    /// <summary>
    /// 英文提示
    /// </summary>
    private string hintEn;
    // Use this for initialization
    void Start()
    {
        hintCn = "解压过程不消耗网络流量！";
        hintEn = "Unpacking process does not consume network traffic!...";
        string str = CoreSystem.PrirorioDic.player.Language;
        // Only the exact code "cn" shows Chinese. Every other language value gets the English
        // text.
        if (str == "cn")
        {
            hintTxt.text = hintCn;
        }
        else
        {
            hintTxt.text = hintEn;
        }
    }
}
