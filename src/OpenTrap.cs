using UnityEngine;

/// <summary>
/// 关闭地图上某些障碍物
/// </summary>
public class OpenTrap : MonoBehaviour
{
    /// <summary>
    /// 是否打开
    /// </summary>
    public bool isOpen = true;
    /// <summary>
    /// Trap名称
    /// </summary>
    public string trapName;


    // Start is called before the first frame update
    void Start()
    {
        // If AllTrap or the named child is missing, nothing changes; isOpen true shows the trap,
        // false hides it.
        GameObject go = GameObject.Find("AllTrap");
        if (go != null)
        {
            Transform trap = TransformHelper.FindChildByName(go.transform, trapName);
            if (trap != null)
            {
                trap.gameObject.SetActive(isOpen);
            }
        }
    }


}
