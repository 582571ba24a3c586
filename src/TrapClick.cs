/*
 * Shows a clickable marker once the listener transform comes within maxDistance and shrinks it as
 * the distance grows; releasing the pointer sends this object's name to Lua as TrapOnClick, but
 * only within minDistance. Update measures the distance every frame and the pointer handler reuses
 * that value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TrapClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [Tooltip("最远距离 就消失")] public float maxDistance = 8;

    [Tooltip("最小距离 点击有效")] public float minDistance = 2;

    /// <summary>
    /// 最小比例
    /// </summary>
    [Tooltip("最小比例")] public float minRatio = 0.5f;

    [Tooltip("摄像机中心")] public Transform audioListener;

    /// <summary>
    /// 点击对象
    /// </summary>
    [Tooltip("点击对象")] public GameObject click;

    /// <summary>
    /// 
    /// 最小最大 偏移
    /// </summary>
    private float offset;

    private RectTransform clickTsf;


    private float distance;

    /// <summary>
    /// 显示 ，与大小控制
    /// </summary>
    private bool show;

    private bool controlScale;

    // Use this for initialization
    void Start()
    {
        if (audioListener == null)
        {
            audioListener = GameObject.Find("AudioListener").transform;
        }

        if (click == null)
        {
            click = transform.FindChildByName("click").gameObject;
        }

        click.SetActive(false);
        show = false;
        controlScale = false;
        clickTsf = click.GetComponent<RectTransform>();
        // Width of the scaling band; with the defaults 8 and 2 it is 6.
        offset = maxDistance - minDistance;
    }

    // Update is called once per frame
    void Update()
    {
        distance = Vector3.Distance(transform.position, audioListener.position);

        // The show flag guards both branches, so ShowObj runs only when the distance crosses
        // maxDistance and not on every frame.
        if (!show && distance <= maxDistance)
        {
            show = true;
            controlScale = true;
            ShowObj(true);
        }
        else if (show && distance > maxDistance)
        {
            show = false;
            controlScale = false;
            ShowObj(false);
        }

        if (controlScale)
        {
            // With the defaults 2, 8 and 0.5, a distance of 5 gives dd 3 and scale 1 - 3*0.5/6 =
            // 0.75; at 2 or closer the scale is 1, and at 8 it is 0.5.
            float dd = Mathf.Clamp(distance - minDistance, 0, offset);

            float scale = 1 - (dd * minRatio / offset);

            ScaleControl(scale);
        }
    }

    private void ScaleControl(float scale)
    {
        clickTsf.localScale = new Vector3(scale, scale, scale);
    }

    private void ShowObj(bool show)
    {
        click.SetActive(show);
    }

    /// <summary>
    /// 发送 点击信息到lua
    /// </summary>
    private void SendMsgToLua()
    {
        ForLuaHelper.SendMsgToLua("TrapOnClick", transform.name);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Relies on the distance from the latest Update rather than one measured at release time.
        if (distance > minDistance) return;
        SendMsgToLua();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
