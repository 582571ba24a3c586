/*
 * Each LateUpdate casts a ray forward. On a hit, Line's y scale is stretched to the hit distance
 * and FXef is shown at the hit point; otherwise limitDitance is used and FXef is hidden.
 */
using UnityEngine;

public class XLine : MonoBehaviour
{
    public GameObject Line;
    public GameObject FXef;
    private RaycastHit hit;
    public float limitDitance = 20;

    public Vector3 defualtScale = new Vector3(0.05f, 20, 0.05f);

    void LateUpdate()
    {
        // x and z are reset to 0.5 every frame, overriding the 0.05 initial value.
        defualtScale.x = 0.5f;
        defualtScale.z = 0.5f;
        if (Physics.Raycast(transform.position, transform.forward, out hit))
        {
			defualtScale.y = hit.distance;
			FXef.transform.position = hit.point;
			FXef.SetActive(true);
		}
		else
		{
            defualtScale.y = limitDitance;
            FXef.SetActive(false);
		}
		Line.transform.localScale = defualtScale;

    }

}
