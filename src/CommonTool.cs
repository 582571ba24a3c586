/*
 * Static helpers with no shared state: recursive layer assignment over a transform hierarchy,
 * parsing "(x,y,z)" text into a Vector3, picking a random point on the XZ plane around a center, a
 * LookAt that keeps the object level, and a reflection dump of an object's public members and
 * property values to the Unity log.
 */
using UnityEngine;
using System.Reflection;
using DG.Tweening;
using PRIRORIO.Battle;

public static class CommonTool
{
    /// <summary>
    /// 遍历transform,设置所有layer
    /// </summary>
    /// <param name="target"></param>
    /// <param name="layer"></param>
    public static void SetLayers(Transform target, int layer)
    {
        // GetComponentsInChildren includes the target itself, so the root gets the layer too; this
        // overload skips inactive children.
        var allTFromParent = target.GetComponentsInChildren<Transform>();

        foreach (var t in allTFromParent)
        {
            t.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Str to v3
    /// </summary>
    /// <param name="vec3_str"></param>
    /// <returns></returns>
    public static Vector3 Vec3Parse(string vec3_str)
    {
        // Stripping the parentheses lets both "(1,2,3)" and "1,2,3" parse; float.Parse uses the
        // current culture, and fewer than three comma parts throws IndexOutOfRangeException.
        vec3_str = vec3_str.Replace("(", string.Empty).Replace(")", string.Empty);
        var strs = vec3_str.Split(',');

        return new Vector3(float.Parse(strs[0]), float.Parse(strs[1]), float.Parse(strs[2]));
    }

    /// <summary>
    /// 扩展方法 Str to v3
    /// </summary>
    /// <param name="vec3_str"></param>
    /// <returns></returns>
    public static Vector3 ToVector3(this string vec3_str)
    {
        // Same parsing as Vec3Parse, offered as an extension so callers can write str.ToVector3().
        vec3_str = vec3_str.Replace("(", string.Empty).Replace(")", string.Empty);
        var strs = vec3_str.Split(',');

        return new Vector3(float.Parse(strs[0]), float.Parse(strs[1]), float.Parse(strs[2]));
    }

    /// <summary>
    /// 随机xz平面位置
    /// </summary>
    /// <returns></returns>
    public static Vector3 GetRandomPos(Vector3 centerPos, float radius)
    {
        // A random yaw rotates Vector3.forward, which is then scaled by a distance drawn with
        // bounds 1 and radius; e.g. yaw 90 and distance 3 around (0,0,0) gives (3,0,0), and y
        // stays the center's.
        var q = Quaternion.Euler(0, RandomUtils.instance.Obtain(0, 360), 0);
        return centerPos + q* Vector3.forward*RandomUtils.instance.Obtain(1f,radius);
    }

    /// <summary>
    /// 扩展  transform
    /// 将y固定 lookAt 对应坐标
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="pos"></param>
    public static void LookAtExtension(this Transform transform, Vector3 pos)
    {
        // Replacing the target's y with this object's own height keeps the look direction
        // horizontal, so it turns only about the vertical axis.
        transform.LookAt(new Vector3(pos.x, transform.position.y, pos.z));
    }

    /// <summary>
    /// 打印当前对象字段
    /// </summary>
    /// <param name="obj"></param>
    public static void ReflectionPrint(object obj)
    {

        //得到类型
        var type = obj.GetType();

        
        Debug.Log("--------------Member--------------------");
        //获取所有成员
        var members = type.GetMembers();

        // GetMembers and GetProperties without binding flags return public members only.
        foreach (var member in members)
        {
            Debug.Log("Member:"+ member);
        }
        
        Debug.Log("--------------Property--------------------");
        //获取属性
        var properties = type.GetProperties();
        
        foreach (var property in properties)
        {
            Debug.Log("Property:" + property);

            Debug.Log("Property:" + property +":"+ property.GetValue(obj, null));
        }
    }
}
