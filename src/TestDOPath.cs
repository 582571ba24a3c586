/*
 * Moves this object with DOTween along a Catmull-Rom curve through the positions of the allTsf
 * transforms at constant speed, forward over 2 seconds on U or reversed over 1 second on I.
 * Waypoint positions are read again at each call, so moving the waypoint objects changes the next
 * run.
 */
using DG.Tweening;
using UnityEngine;

public class TestDOPath : MonoBehaviour
{
    public Transform[] allTsf;
    private Vector3[] pathPointsForward;
    private Vector3[] pathPointsBackwards;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void DOPlayForward(float moveTime)
    {
        pathPointsForward = new Vector3[allTsf.Length];


        for (int i = 0; i < allTsf.Length; i++)
        {
            pathPointsForward[i] = allTsf[i].position;
        }


        transform.DOPath(pathPointsForward, moveTime, PathType.CatmullRom).SetEase(Ease.Linear);
    }

    public void DOPlayBackwards(float moveTime)
    {
        pathPointsBackwards = new Vector3[allTsf.Length];

        for (int i = 0; i < allTsf.Length; i++)
        {
            // Reads the array from the end: three waypoints A, B, C yield C, B, A.
            pathPointsBackwards[i] = allTsf[allTsf.Length - 1 - i].position;
        }

        transform.DOPath(pathPointsBackwards, moveTime, PathType.CatmullRom).SetEase(Ease.Linear);
    }


    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.U))
        {
            DOPlayForward(2f);
        }

        if (Input.GetKeyDown(KeyCode.I))
        {
            DOPlayBackwards(1f);
        }
    }
}
