using UnityEngine;

/// <summary>
/// A ring shown on its object: from innerRadius to outerRadius over degrees. Init shows it.
/// </summary>
public class Circle : MonoBehaviour
{
    public float outerRadius;
    public float innerRadius;
    public float degrees;

    public void Init(float outerRadius, float innerRadius, float degrees)
    {
        this.outerRadius = outerRadius;
        this.innerRadius = innerRadius;
        this.degrees = degrees;
        gameObject.SetActive(true);
    }
}
