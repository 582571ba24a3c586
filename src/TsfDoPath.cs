/*
 * Tweens this object with DOTween along Catmull-Rom curves through one of two waypoint sets,
 * forward or reversed, at constant speed. Start copies the waypoint positions into four arrays
 * once, so later moves of those transforms do not change the paths. Every finished tween reports
 * the object's name to Lua as DoPathMoveEnd.
 */
using DG.Tweening;
using UnityEngine;

public class TsfDoPath : MonoBehaviour
{
    public Transform[] allTsf;
    private Vector3[] pathPointsForward;
    private Vector3[] pathPointsBackwards;


    public Transform[] allTsfTwo;
    private Vector3[] pathPointsForwardTwo;
    private Vector3[] pathPointsBackwardsTwo;

    // Start is called before the first frame update
    void Start()
    {
        pathPointsForward = new Vector3[allTsf.Length];
        for (int i = 0; i < allTsf.Length; i++)
        {
            pathPointsForward[i] = allTsf[i].position;
        }


        pathPointsBackwards = new Vector3[allTsf.Length];
        for (int i = 0; i < allTsf.Length; i++)
        {
            // Reversed copy: waypoints A, B, C give C, B, A.
            pathPointsBackwards[i] = allTsf[allTsf.Length - 1 - i].position;
        }

        // When allTsfTwo is null, the second pair of arrays stays null.
        if (allTsfTwo != null)
        {
            pathPointsForwardTwo = new Vector3[allTsfTwo.Length];
            for (int i = 0; i < allTsfTwo.Length; i++)
            {
                pathPointsForwardTwo[i] = allTsfTwo[i].position;
            }


            pathPointsBackwardsTwo = new Vector3[allTsfTwo.Length];
            for (int i = 0; i < allTsfTwo.Length; i++)
            {
                pathPointsBackwardsTwo[i] = allTsfTwo[allTsfTwo.Length - 1 - i].position;
            }
        }
    }

    public void DOPlayForward(float moveTime)
    {
        // OnComplete runs only when the tween finishes, so the message follows the move rather
        // than its start, and a tween killed early sends nothing.
        transform.DOPath(pathPointsForward, moveTime, PathType.CatmullRom).SetEase(Ease.Linear).OnComplete(() =>
        {
            ToLuaSendMsg(transform.name);
        });
    }

    public void DOPlayForwardTwo(float moveTime)
    {
        transform.DOPath(pathPointsForwardTwo, moveTime, PathType.CatmullRom).SetEase(Ease.Linear).OnComplete(() =>
        {
            ToLuaSendMsg(transform.name);
        });
    }


    public void DOPlayBackwards(float moveTime)
    {
        transform.DOPath(pathPointsBackwards, moveTime, PathType.CatmullRom).SetEase(Ease.Linear).OnComplete(() =>
        {
            ToLuaSendMsg(transform.name);
        });
    }

    public void DOPlayBackwardsTwo(float moveTime)
    {
        transform.DOPath(pathPointsBackwardsTwo, moveTime, PathType.CatmullRom).SetEase(Ease.Linear).OnComplete(() =>
        {
            ToLuaSendMsg(transform.name);
        });
    }


    private void ToLuaSendMsg(string msg)
    {
        print("移动结束发送消息:  " + msg);
        ForLuaHelper.SendMsgToLua("DoPathMoveEnd", msg);
    }
}
