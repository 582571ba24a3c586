// Stand-in for UnityEngine.AI (Unity navigation): no nav mesh; an agent walks straight toward its destination at its speed each frame.
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus
	{
		PathComplete
	}

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public class NavMeshObstacle : Behaviour
	{
	}

	public class NavMeshAgent : Behaviour
	{
		// Unity's defaults for a new agent.
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public float stoppingDistance = 0f;
		public float radius = 0.5f;
		public int avoidancePriority = 50;

		private bool m_HasPath;
		private Vector3 m_Destination;

		public Vector3 velocity { get; private set; }

		public Vector3 destination
		{
			get { return m_HasPath ? m_Destination : transform.position; }
			set { SetDestination(value); }
		}

		// A straight line needs no mesh, so every path is complete.
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }

		public float remainingDistance
		{
			get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; }
		}

		public Vector3 desiredVelocity
		{
			get
			{
				if (!m_HasPath || remainingDistance <= stoppingDistance)
				{
					return Vector3.zero;
				}
				return (m_Destination - transform.position).normalized * speed;
			}
		}

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			m_HasPath = true;
			return true;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			m_HasPath = false;
			velocity = Vector3.zero;
			return true;
		}

		// Nothing stands between the agent and the target: no hit, and the hit position is the target.
		public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
		{
			hit = new NavMeshHit { position = targetPosition };
			return false;
		}

		void Update()
		{
			Vector3 step = desiredVelocity * Time.deltaTime;
			if (step == Vector3.zero)
			{
				velocity = Vector3.zero;
				return;
			}
			float remaining = remainingDistance;
			if (step.magnitude > remaining)
			{
				step = step.normalized * remaining;
			}
			transform.position += step;
			velocity = Time.deltaTime > 0f ? step / Time.deltaTime : Vector3.zero;
			Vector3 flat = new Vector3(step.x, 0f, step.z);
			if (flat != Vector3.zero)
			{
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
			}
		}

		// Unity drops the path of a disabled agent.
		void OnDisable()
		{
			m_HasPath = false;
			velocity = Vector3.zero;
		}
	}
}
