// Stand-in for Cinemachine (Unity camera package): plain, keeps the values set on it and moves no camera.
using UnityEngine;

namespace Cinemachine
{
	public struct LensSettings
	{
		public float OrthographicSize;
	}

	public class CinemachineVirtualCamera : MonoBehaviour
	{
		// Cinemachine's default lens has an orthographic size of 10.
		public LensSettings m_Lens = new LensSettings { OrthographicSize = 10f };

		public Transform Follow { get; set; }
	}

	public class CinemachineTargetGroup : MonoBehaviour
	{
		public struct Target
		{
			public Transform target;
			public float weight;
			public float radius;
		}

		public Target[] m_Targets = new Target[0];
	}
}
