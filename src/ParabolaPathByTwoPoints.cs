using DG.Tweening;
using PRIRORIO.Battle;
using SyleRel.Notifications;
using UnityEngine;

public class ParabolaPathByTwoPoints : MonoBehaviour
{
    Vector3 startPos;
    Vector3 tarPos;

    public float time=0.8f;     //飞行时间
    public float gravity=-10f;  //重力加速度
    Vector3 speed;              //初始速度
    Vector3 downVector;         //下落速度向量

    bool isPrepared;        //是否开始飞行
    float dTime;            //已经飞行的时间

    /// <summary>
    /// 初始化抛物线
    /// </summary>
    /// <param name="targetPos">目标点</param>
    /// <param name="startPos">起点</param>
    public void Init(Vector3 targetPos, Vector3 startPos)
    {
        tarPos = targetPos;
        this.startPos = startPos;
        transform.position = startPos;//设置位置为起点

        //计算水平和竖直方向速度
        speed = new Vector3((tarPos.x - startPos.x) / time,
                            (tarPos.y - startPos.y) / time - 0.5f * gravity * time,
                            (tarPos.z - startPos.z) / time);

        // For example, with time 0.8, gravity -10 and no height change, vertical speed is 0 -
        // 0.5*(-10)*0.8 = 4. Covering 8 units horizontally gives 10 per second.
        downVector = Vector3.zero;

        // The object needs an Animator with a "throw" trigger.
        var tg = transform.GetComponent<Animator>();
        tg.SetTrigger("throw");



        // This is set last so FixedUpdate does not move the object before speed is ready.
        isPrepared = true;



    }

    private void FixedUpdate()
    {
        if (!isPrepared)
        {
            return;
        }

        // The flight ends once the object comes down to the target height, so a start level with
        // or below the target still follows the arc.
        if (transform.position.y <= tarPos.y && speed.y + downVector.y < 0)
        {
            transform.position = tarPos;
            OnCompleted();

            return;
        }

        // dTime is increased before use, so the first step already includes one step of gravity.
        downVector.y = gravity * (dTime += Time.fixedDeltaTime);//计算向下速度

        // The velocity is in world space, whatever the object's rotation.
        transform.Translate((speed + downVector) * Time.fixedDeltaTime, Space.World); //更新位置
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == Layers.Wall.ToInt())//碰到墙壁，水平速度变为0
        {
            // Only horizontal velocity is cleared, so the object keeps falling down the wall.
            speed = new Vector3(0, speed.y, 0);

            // 墙壁不会停止
        }
        else if (other.gameObject.layer == Layers.Ground.ToInt())//碰到平面，抛物线运动结束
        {
            // ying射面
            transform.position = new Vector3(transform.position.x, other.transform.position.y, transform.position.z);
            // The height snaps to the collider's transform y, not to its surface.
            OnCompleted();
        }
    }

    /// <summary>
    /// 抛物线路径完成,通知接收者、销毁组件
    /// </summary>
    public void OnCompleted()
    {
        isPrepared = false;

        gameObject.PostNotification("OnParabolaFlyEnd");
        // The notification is sent before removal, and only this component is destroyed, not the
        // GameObject.
        Destroy(this);
    }
}
