/*
 * Wires a UI button to start every listed HeroDoPath together; each applies its own random delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroMoveTest : MonoBehaviour
{
    /// <summary>
    /// 对象数组
    /// </summary>
    public HeroDoPath[] allHeroDoPath;

    /// <summary>
    /// 按钮按下
    /// </summary>
    public Button button;

    void Start()
    {
        button.onClick.AddListener(HeroMoveStart);
    }

    public void HeroMoveStart()
    {
        for (int i = 0; i < allHeroDoPath.Length; i++)
        {
            allHeroDoPath[i].MoveToPath();
        }
    }
}
