/*
 * Copies the main camera's rotation each frame so the object faces the same way.
 */
using UnityEngine;

/// <summary>
/// 面向摄像机
/// </summary>
public class LookCamera : MonoBehaviour
{
    void Update()
    {
        this.transform.rotation = Camera.main.transform.rotation;
    }
}
