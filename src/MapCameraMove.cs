using UnityEngine;
using DG.Tweening;

/// <summary>
/// 大地图地球视野移动
/// </summary>
public class MapCameraMove : MonoBehaviour
{
    /// <summary>
    /// 路径移动脚本
    /// </summary>
    public TsfDoPath tsfDoPath;

    /// <summary>
    /// 按钮
    /// </summary>
    public UnityEngine.UI.Button uiButton;

    /// <summary>
    /// 移动的时间
    /// </summary>
    public float moveTime;

    /// <summary>
    /// 判定标识 是否向前移动
    /// </summary>
    private bool isForward;

    /// <summary>
    /// 最终的旋转角度
    /// </summary>
    public Transform targetRotate;
    /// <summary>
    /// 最初的旋转角度
    /// </summary>
    private Vector3 atRotate;

    /// <summary>
    /// 主摄像机
    /// </summary>
    public Camera mainCamera;

    /// <summary>
    /// 移动完毕过后的摄像机
    /// </summary>
    public Camera targetCamera;

    /// <summary>
    /// 移动完毕旋转后的目标视野
    /// </summary>
    private float targetView;

    /// <summary>
    /// 移动完毕旋转之前的目标视野
    /// </summary>
    private float atView;

    void Start()
    {
        isForward = true;

        // isForward is read at click time and flipped by CameraMove, so each click goes the
        // opposite way from the last.
        uiButton.onClick.AddListener(() =>
             {
                 CameraMove(isForward);
             });
        // The rotation and field of view captured here are where the backward move returns to.
        atRotate = tsfDoPath.gameObject.transform.localEulerAngles;

        atView = mainCamera.fieldOfView;
        targetView = targetCamera.fieldOfView;
    }

    /// <summary>
    /// 摄像机移动  isToSection false向趣味页面移动  反之向大地图移动
    /// </summary>
    /// <param name="isToSection"></param>
    public void CameraMove(bool isToSection)
    {
        // Field of view, rotation and path all use moveTime, so the three tweens finish together.
        // RotateMode.Fast takes the shortest turn.
        if (isToSection)
        {
            DOTween.To(() => mainCamera.fieldOfView, x => mainCamera.fieldOfView = x, targetView, moveTime);
            tsfDoPath.gameObject.transform.DOLocalRotate(targetRotate.localEulerAngles, moveTime, RotateMode.Fast);
            tsfDoPath.DOPlayForward(moveTime);
            isForward = false;
        }
        else
        {
            // Reverse: field of view back to the starting value, rotation back to atRotate, and
            // the path played backwards.
            DOTween.To(() => mainCamera.fieldOfView, x => mainCamera.fieldOfView = x, atView, moveTime);
            tsfDoPath.gameObject.transform.DOLocalRotate(atRotate, moveTime, RotateMode.Fast);
            tsfDoPath.DOPlayBackwardsTwo(moveTime);
            isForward = true;
        }
    }

}
