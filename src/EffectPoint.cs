/*
 * Applies one sorting order to the renderers under this object, including each particle system's
 * renderer, and reapplies it whenever the sortingOrder property is set.
 */
using UnityEngine;

public class EffectPoint : MonoBehaviour {
    /// <summary>
    /// Editing this in the inspector does not call ResetOrder; only the setter or a direct
    /// ResetOrder call applies it.
    /// </summary>
    [SerializeField]
    private int m_sortingOrder;

    public int sortingOrder {
        get { return m_sortingOrder; }
        set {
            m_sortingOrder = value;
            ResetOrder();
        }
    }

    public void ResetOrder() {
        Renderer[] rends = this.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rends.Length; ++i) {
            rends[i].sortingOrder = m_sortingOrder;
        }

        ParticleSystem[] particleSystems = this.GetComponentsInChildren<ParticleSystem>();
        for(int i = 0; i < particleSystems.Length; ++i) {
            Renderer r = particleSystems[i].GetComponent<Renderer>();
            if(r != null) {
                r.sortingOrder = m_sortingOrder;
            }
        }
    }
}
