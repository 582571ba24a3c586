using UnityEngine;

public class GhostItem : MonoBehaviour {

    float duration;
    float deleteTime;
    float startAlpha;
    public MeshRenderer meshRenderer;

    public void Init(float duration)
    {
        this.duration = duration;
        deleteTime = duration + Time.time;
        startAlpha = meshRenderer.material.GetColor("_RimColor").a;
    }

    /// <summary>
    /// Alpha is the starting alpha times the remaining fraction, so it fades evenly over duration.
    /// </summary>
    void LateUpdate()
    {        
        float leftTime = deleteTime - Time.time;
        // The ghost is removed before the division, so a duration of 0 never divides by zero.
        if (leftTime <=0)
        {
            // The ghost's own material copy goes with it.
            Destroy(meshRenderer.material);
            DestroyImmediate(gameObject);
            return;
        }

        if (meshRenderer.material)
        {
            float x = leftTime / duration;                            

            var color = meshRenderer.material.GetColor("_RimColor");
            color.a = startAlpha * x;
            meshRenderer.material.SetColor("_RimColor", color);
        }
    }
}
