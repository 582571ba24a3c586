/*
 * Test component that moves a NavMeshAgent to where a left click's ray hits. When this object is
 * clicked, it turns to face target. It also holds state for sweeping rays across a fan.
 * RefreshSectorHit casts one ray at curAngle, writes a vertex, and steps the angle by deltaAngle.
 * ResetAngleData centres the fan on hitPoint's heading.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/**
	 * 扫描区
	 */
public class TempTest : MonoBehaviour, IPointerClickHandler
{
    public Transform target;
    NavMeshAgent _agent;

    //监测对象射中的物体
    private Transform hitPoint;
    private Sector verSector;

    private float lookDegree = 90f;     //扇形夹角大小
    private float LookRange = 2f;        //监测半径

    private int quality = 64;             //监测透射线
    private float curAngle = 45f;
    private float endAngle = -45f;
    private float deltaAngle = -10f;
    private int id = 2;
    //偏移角度
    private float startAngle = 45;
    //初始最后一次Vector3射线位置
    Vector3 lastHit;

    private bool notAddsector = true;

    //投射点的数量
    private int m_index = 0;
    //可视范围里是否有对象
    private bool isHit = false;
    //角度射线集合
    private List<Sector> secList = new List<Sector>();

    // Use this for initialization
    void Start()
    {
        _agent = GetComponent<NavMeshAgent>();
        // Bit 10 gives 1024. Inverting it selects every layer except 10, but the result is only
        // logged.
        int mask =1 <<10;
        Debug.Log("mask:"+mask);
        mask = ~mask;
        Debug.Log("~mask:" + mask);

    }

    private void ResetAngleData()
    {
        // With lookDegree 90 and a heading of 30, curAngle and startAngle become 75 and endAngle
        // becomes -15.
        curAngle = lookDegree / 2 + hitPoint.eulerAngles.y;
        startAngle = lookDegree / 2 + hitPoint.eulerAngles.y;
        endAngle = -lookDegree / 2 + hitPoint.eulerAngles.y;
    }

   

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log(string.Format("<color=yellow>OnPointerClick:{0}</color>", eventData));

        // Rotates the way to target into this object's frame; Atan2(x, z) then gives the turn from
        // forward, e.g. (1,0,1) gives 45 degrees.
        Vector3 dir = Quaternion.Inverse(transform.rotation) * (target.position - transform.position);

        //- is clockwise
        var angle = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;

        Debug.Log(string.Format("<color=yellow>angle:{0}</color>", angle));

        // Adding the signed turn to the yaw and zeroing pitch and roll makes the object face
        // target on the horizontal plane.
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y + angle, 0);
    }



    void Update()
    {
        Debug.DrawRay(transform.position, transform.forward * LookRange, Color.red);

        //射线和碰撞器
        if (Input.GetMouseButtonDown(0))
        {
            //ray: 为一个起点加上一个方向。有时Ray用连接grid中的两个点来定义。GL.Begin() 方法开始2d or3d 作图。
            //RaycastHit 结构体包含了关于命中点的信息，可以被传递给 Raycast 并保存射线投射的信息。Vector3 point: 这个射线射中的碰撞器的命中点。
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // A click that hits no collider leaves the agent's current destination unchanged.
            if (!Physics.Raycast(ray, out hit)) return;

            Vector3 hitPoint = hit.point;

            _agent.SetDestination(hitPoint);
        }
    }

    private void RefreshSectorHit()
    {
        RaycastHit hitInfo;
        Vector3 forwardDir = Quaternion.Euler(0, curAngle, 0) * Vector3.forward;

        //drawcall，调用方法渲染（一个函数里写循环有很多drawcall或者update 里面draw）。
        Debug.DrawRay(hitPoint.position, forwardDir * LookRange, Color.red);

        //射线检测hit到墙上点，保存射线信息到hitInfo 。

        if (Physics.Raycast(hitPoint.position, forwardDir, out hitInfo, LookRange))
        {
            //hit.point射线命中对象的位置
            Debug.DrawLine(hitPoint.position, hitInfo.point, Color.green);
            isHit = true;
            // lastHit equals the origin only after the previous ray missed. This marks a
            // miss-to-hit edge, and a blue Sector is created with startAngle - curAngle as its
            // angle argument, for example 45 - 15 = 30.
            if (lastHit == hitPoint.position)
            {
                Sector sec = new Sector(hitPoint.transform, startAngle - curAngle, LookRange, 0);
                sec.startAngle = startAngle;
                sec.color = Color.blue;
                secList.Add(sec);
            }
            lastHit = hitInfo.point;
        }
        else
        {
            isHit = false;
            // A hit-to-miss edge moves startAngle to the current angle, which marks where the open
            // stretch begins.
            if (lastHit != hitPoint.position)
            {
                startAngle = curAngle;
            }
            lastHit = hitPoint.position; //到最大距离消失
        }

        // Each call writes one vertex, either the hit point or the origin on a miss. It then
        // lowers curAngle by 10 degrees and advances m_index, so vertices needs a slot for every
        // call.
        verSector.vertices[m_index] = lastHit;
        curAngle = curAngle + deltaAngle;
        m_index++;
    }
}
