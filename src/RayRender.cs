/*
 * Each LateUpdate, stretches Line along z to the distance of the first collider ahead, or to
 * limitDitance when nothing is hit. The x and y scale come from defualtScale.
 */
using UnityEngine;

public class RayRender : MonoBehaviour
{
    public Transform Line;
    public Vector3 defualtScale=new Vector3(1,20,1);
    public float limitDitance = 20;
    private RaycastHit hit;

    public void Init(float limitDitance)
    {
        this.limitDitance = limitDitance;
    }


    void LateUpdate()
    {
        if (Physics.Raycast(transform.position, transform.forward, out hit, limitDitance))
        {
            defualtScale.z = hit.distance;
        }
        else
        {
            defualtScale.z = limitDitance;
        }
        Line.localScale = defualtScale;
    }
}
