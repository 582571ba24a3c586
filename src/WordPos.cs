using UnityEngine;

public class WordPos : MonoBehaviour
{
   
    // Start is called before the first frame update
    void Start()
    {
         
    }

    /// <summary>
    /// 找到的对象的位置与 自己对象的值说明
    /// </summary>
    void Update()
    {
        // Right Alt prints the world and local positions. They differ once a parent is offset,
        // rotated or scaled.
        if (Input.GetKeyDown(KeyCode.RightAlt))
        {
            print(transform.position+" 世界坐标轴位置");
            print(transform.localPosition+" 自身位置");
        }
    }
}
