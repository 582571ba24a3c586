/*
 * Rotates the object about the world up axis while the left mouse button is held. Horizontal mouse
 * movement since the previous frame becomes yaw, scaled by rotateSpeed and frame time. A flag set
 * on release makes later frames ignore input while the pointer is over UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class HeroMouseRotate : MonoBehaviour
{
    [Tooltip("旋转速度")]
    public float rotateSpeed=30;
    Vector3 startPostion;
    Vector3 previousPosition;    //记录上一次移动的位置
    Vector3 offset;             //记录上次跟当前这次位置的偏移量

    //防止拖动到ui的时候出发模地层 有物体遮挡就会 出发
    bool uiOpen = false;

    void Update()
    {
        // uiOpen is false during a drag begun off UI, so crossing UI keeps rotating; after release
        // it is true, and a press over UI returns here before it is recorded.
        if (uiOpen && EventSystem.current.IsPointerOverGameObject())//如果从ui上开始的拖动，那么不能进行任何操作知道鼠标弹起
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))      //鼠标按下时记录frame
        {
            uiOpen = false;
            startPostion = Input.mousePosition;      //记录初始位置  
            previousPosition = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            offset = Input.mousePosition - previousPosition;        // 获取当前这次偏移量
            previousPosition = Input.mousePosition;                 // 记录这次的位置
            
            // E.g. a 10 px rightward move at deltaTime 0.02 and speed 30 turns -6 degrees,
            // counter-clockwise seen from above.
            transform.Rotate(Vector3.up, -offset.x * Time.deltaTime * rotateSpeed, Space.World);
            
        }
        if (Input.GetMouseButtonUp(0))
        {
            uiOpen = true;
        }
    }
}
