using UnityEngine;


public class MapChapterOnClick : MonoBehaviour
{
    /// <summary>
    /// 大地图的章节
    /// </summary>
    public Transform tsf1;
    /// <summary>
    /// 地球
    /// </summary>
    public Transform tsf2;
    /// <summary>
    /// 大地图的章节 颜色
    /// </summary>
    public Color color;
    /// <summary>
    /// 小节图标 颜色
    /// </summary>
    public Color questColor;

    /// <summary>
    /// 距离过远 透明的距离
    /// </summary>
    public float distance = 30f;

    /// <summary>
    /// 大地图透明速度
    /// </summary>
    [Tooltip("透明速度")]
    public float lucencySpeed = 30f;
    /// <summary>
    /// 更新判断ui面板什么时候显示  什么时候不显示
    /// </summary>
    void Update()
    {

        // Both colors become fully transparent once tsf1 and tsf2 are at least `distance` apart.
        // Only these fields change, so whatever draws them must read color and questColor.
        float cameraToMapDistance = Vector3.Distance(tsf1.position, tsf2.position);
        if (cameraToMapDistance >= distance)
        {
            color.a = 0;
            questColor.a = 0;
        }
        else
        {
            color.a = 255;
            questColor.a = 255;
        }
    }
}
