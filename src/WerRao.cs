/*
 * Orbits this object around prt's position about the world up axis while the left mouse button is
 * held, turning it by the horizontal mouse movement since the previous frame. Mouse input is
 * ignored whenever the pointer is over a UI element.
 */
using UnityEngine;

public class WerRao : MonoBehaviour
{
    private Vector3 startPostion;
    private Vector3 previousPosition;
    private Vector3 offset;
    private Vector3 finalOffset;


    /// <summary>
    /// 
    /// 模型围绕的地方
    /// </summary>
    public Transform prt;
    
    /// <summary>
    /// 是否移动
    /// </summary>
    private bool isSlide;
    /// <summary>
    /// 旋转角度
    /// </summary>
    private float angle;
    /// <summary>
    /// 旋转速度
    /// </summary>
    public float rotateSpeed = 2.0f;


    // Update is called once per frame
    void Update()
    {
        // Returns before any mouse state is read, so a press or release made over UI is not
        // recorded.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        //第一次的位置与最后一次位置的差值 如果太大  开启惯性滑动
        if (Input.GetMouseButtonDown(0))
        {
            //开始拖拽时的坐标
            startPostion = Input.mousePosition;

            //按下时的坐标
            previousPosition = Input.mousePosition;
        }

        //拖拽的过程不断获取新的位置
        if (Input.GetMouseButton(0))
        {
            //当前位置negative和上一帧坐标之间的差值
            offset = Input.mousePosition - previousPosition;
            previousPosition = Input.mousePosition;
            //旋转模型
            transform.RotateAround(prt.position, Vector3.up, offset.x * Time.deltaTime * rotateSpeed);
        }

        //记录拖拽结束时的坐标
        if (Input.GetMouseButtonUp(0))
        {
            finalOffset = Input.mousePosition - startPostion; //拖拽结束坐标
            isSlide = true;
            angle = finalOffset.magnitude; //强度 开始的时候惯性的速度 有方向
        }

        if (isSlide)
        {
            if (angle > 0)
            {
                angle -= 5;
            }
            else
            {
                angle = 0;
            }
        }
    }
}
