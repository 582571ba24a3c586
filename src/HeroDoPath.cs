/*
 * Moves an object along the world positions of pathParent's children with a DOTween CatmullRom
 * path, then fires an Animator trigger chosen in the inspector. Start caches the points and the
 * trigger name. MoveToPath hides the first child, waits a random time, shows it, triggers walk and
 * plays the path. The path's completion calls AnimShow.
 */
using UnityEngine;
using System.Collections;
using PRIRORIO.Battle;
using DG.Tweening;

/// <summary>
/// 在摩尔庄园项目中 用于角色路径动画的脚本
/// </summary>
public class HeroDoPath : MonoBehaviour
{
    /// <summary>
    /// 路径父节点 象征当前桌子位置
    /// </summary>
    [Tooltip("路径父节点 ")]
    public Transform pathParent;
    /// <summary>
    /// 角色路径
    /// </summary>
    private Vector3[] pathPointsForward;

    /// <summary>
    /// 动画机
    /// </summary>
    private Animator anim;
    /// <summary>
    /// 出现的动画名字
    /// </summary>
    private string showName;
    /// <summary>
    /// 动画名称数组
    /// </summary>
    public enum AnimTriggerName { table = 1, section = 2 }
    /// <summary>
    /// 移动完成过后动画
    /// </summary>
    [Tooltip("移动完成过后动画")]
    public AnimTriggerName animTriggerName;

    /// <summary>
    /// 移动的时间
    /// </summary>
    [Tooltip("移动时间")]
    public float moveTime = 3f;
    /// <summary>
    /// 等待的最大时间
    /// </summary>
    [Tooltip("最大等待时间")]
    public float maxWaitTime = 5f;

    private void Start()
    {
        // Points are read once here, so moving pathParent's children later does not change the
        // path.
        pathPointsForward = new Vector3[pathParent.childCount];
        for (int i = 0; i < pathParent.childCount; i++)
        {
            pathPointsForward[i] = pathParent.GetChild(i).position;
        }
        switch (animTriggerName)
        {
            case AnimTriggerName.table:
                showName = "table";
                break;
            case AnimTriggerName.section:                 
                showName = "section";
                break;
            default:
                break;
        }
        
        if (transform.childCount >= 1)
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 顺方向移动
    /// </summary>
    public void MoveToPath()
    {
        if (transform.childCount >= 1)
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
        // Heroes started together get separate delays with bounds 0 and maxWaitTime, so they set
        // off at different times.
        float time = RandomUtils.instance.Obtain(0f, maxWaitTime);
        StartCoroutine(DelayMove(time));
    }

    IEnumerator DelayMove(float time)
    {        
        yield return new WaitForSeconds(time);

        if (transform.childCount >= 1)
        { 
            transform.GetChild(0).gameObject.SetActive(true);
            anim = transform.GetChild(0).gameObject.GetComponent<Animator>();
            anim.SetTrigger("walk");
        }
        
        // Snapping to pathParent first makes every run start from the same place, even after an
        // earlier run.
        transform.position = pathParent.position;
        // SetLookAt(0.001f) turns the object toward a point just ahead on the path; 10 is the path
        // resolution.
        transform.DOPath(pathPointsForward, moveTime, PathType.CatmullRom, PathMode.Full3D, 10).SetLookAt(0.001f).SetEase(Ease.Flash).OnComplete(AnimShow);
    }

    private void AnimShow()
    {
        // anim is set only when a child existed, so with no child the trigger is skipped.
        if (anim != null)
        { 
            anim.SetTrigger(showName);
        }
    }
}
