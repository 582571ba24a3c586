using UnityEngine;

/// <summary>
/// Afterimage trail of a sped-up unit, shown while the component is enabled: every interval a ghost
/// (GhostItem) is left at the unit's pose and fades out over duration.
/// </summary>
public class GhostShadow : MonoBehaviour
{
    public float interval = 0.1f;
    public float duration = 0.5f;
    private float lastTime;

    void Update()
    {
        if (Time.time - lastTime < interval)
        {
            return;
        }
        lastTime = Time.time;
        GameObject ghostObj = new GameObject(name + "_ghost");
        ghostObj.transform.position = transform.position;
        ghostObj.transform.rotation = transform.rotation;
        GhostItem ghost = ghostObj.AddComponent<GhostItem>();
        ghost.meshRenderer = ghostObj.AddComponent<MeshRenderer>();
        ghost.meshRenderer.material = new Material(Shader.Find("Shaders/Xray"));
        ghost.meshRenderer.material.SetColor("_RimColor", new Color(0, 1, 1, 0.5f));
        ghost.Init(duration);
    }
}
