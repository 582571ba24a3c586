/*
 * On Start, asks the nearest EffectPoint on this object or a parent to reset its order.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIEffect : MonoBehaviour
{

    void Start()
    {
        EffectPoint ep = GetComponentInParent<EffectPoint>();
        if(ep != null)
        {
            ep.ResetOrder();
        }
        
    }
}
