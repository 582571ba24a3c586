using UnityEngine;

namespace SyleRel.Extensions
{
	public static class TransformExtensions
	{
		/// <summary>
		/// The component of type T on this object, added first when it has none.
		/// </summary>
		public static T GetOrAddComponent<T>(this Transform transform) where T : Component
		{
			T component = transform.GetComponent<T>();
			if (component == null)
			{
				component = transform.gameObject.AddComponent<T>();
			}
			return component;
		}

		/// <summary>
		/// Moves the transform under parent with a zero local position and rotation and unit scale.
		/// </summary>
		public static void ResetParent(this Transform transform, Transform parent)
		{
			transform.SetParent(parent);
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}
	}
}
