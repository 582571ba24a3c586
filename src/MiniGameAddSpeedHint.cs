using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对小游戏弹珠加速区域的处理：   碰撞器过渡  提示文字显示    加速区域的透明度
/// </summary>
public class MiniGameAddSpeedHint : MonoBehaviour
{
    /// <summary>
    /// 加速提示图片
    /// </summary>
    Image hintImage;
    /// <summary>
    /// 起始颜色  渐变的起始颜色
    /// </summary>
    Color startColor;
    /// <summary>
    /// 结束颜色  渐变的结束颜色
    /// </summary>
    Color endColor;

    /// <summary>
    /// 起始渐变透明度
    /// </summary>
    public float startAlpha = 0.3f;
    /// <summary>
    /// 结束渐变透明度
    /// </summary>
    public float endAlpha = 1f;
    /// <summary>
    /// 开启后每次进入游戏透明度会自动调整到设置的最初的透明度
    /// </summary>
    public bool renewStartAlpha = true;
    // Use this for initialization
    void Start()
    {
        // The first child must carry an Image. Both colors are white, and only alpha differs.
        hintImage = transform.GetChild(0).gameObject.GetComponent<Image>();
        startColor = new Color(1, 1, 1, startAlpha);
        endColor = new Color(1, 1, 1, endAlpha);
        hintImage.color = startColor;
    }

    /// <summary>
    /// Any 2D collision brightens the hint. There is no tag or layer check.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        hintImage.color = endColor;
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        // With renewStartAlpha off, the hint keeps endAlpha after the first contact.
        if (renewStartAlpha)
        {
            hintImage.color = startColor;
        }
    }
}
