using UnityEngine;

/// <summary>
/// Afterimage trail of a sped-up unit, shown while the component is enabled.
/// </summary>
public class GhostShadow : MonoBehaviour
{
}
