using UnityEngine;

namespace ixteria
{
  /// <summary>
  /// A bar filled to value / maxValue, drawn in color.
  /// </summary>
  public class ProgressBar : MonoBehaviour
  {
    public float maxValue;
    public float value;
    public Color color;

    public void SetMaxValue(float maxValue)
    {
      this.maxValue = maxValue;
    }

    public void SetValue(float value)
    {
      this.value = value;
    }

    public void SetColor(Color color)
    {
      this.color = color;
    }
  }
}
