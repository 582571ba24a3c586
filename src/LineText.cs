/*
 * Keeps this object's LineRenderer stretched between pos1 and pos2, re-reading both every frame so
 * the line follows them.
 */
using UnityEngine;

public class LineText : MonoBehaviour
{
    public Transform pos1;
    public Transform pos2;

    LineRenderer lineRenderer;

    void Start()
    {
        lineRenderer = gameObject.GetComponent<LineRenderer>();
    }

    void Update()
    {
        //画一条线的起点  
        lineRenderer.SetPosition(0, pos1.position);
        //画一条线的终点位置  
        lineRenderer.SetPosition(1, pos2.position);
    }
}
