using UnityEngine;

namespace SyleRel.Extensions
{
	public static class VectorExtensions
	{
		/// <summary>
		/// The point dropped onto the ground plane (y = 0).
		/// </summary>
		public static Vector3 Ground(this Vector3 vector)
		{
			return new Vector3(vector.x, 0f, vector.z);
		}

		/// <summary>
		/// Reads a position written as in the map layouts, "x,y,z" or "(x,y,z)".
		/// </summary>
		public static Vector3 Load(object data)
		{
			return CommonTool.Vec3Parse(data.ToString());
		}
	}
}
