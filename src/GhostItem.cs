using UnityEngine;

public class GhostItem : MonoBehaviour {

    float duration;
    float deleteTime;
    public MeshRenderer meshRenderer;

    public void Init(float duration)
    {
        this.duration = duration;
        deleteTime = duration + Time.time;
    }

    /// <summary>
    /// Alpha is multiplied by the remaining fraction every frame, so the fade compounds: at x = 0.5
    /// it is already below half.
    /// </summary>
    void LateUpdate()
    {        
        float leftTime = deleteTime - Time.time;
        // The ghost is removed before the division, so a duration of 0 never divides by zero.
        if (leftTime <=0)
        {
            DestroyImmediate(gameObject);
            return;
        }

        if (meshRenderer.material)
        {
            float x = leftTime / duration;                            

            var color = meshRenderer.material.GetColor("_RimColor");
            color.a *= x;
            meshRenderer.material.SetColor("_RimColor", color);
        }
    }
}
