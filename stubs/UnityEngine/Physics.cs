// Stand-in for UnityEngine (Unity engine core) physics: colliders, rigidbodies (values kept, no simulation), and ray casts against the colliders of active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum ForceMode2D { Force = 0, Impulse = 1 }
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }

	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public PhysicMaterial material { get; set; }
		public Rigidbody attachedRigidbody { get { return (Rigidbody)transform.GetComponentInParent(typeof(Rigidbody)); } }
		/// <summary>World-space box around the collider.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 c = Local(out Vector3 size);
				Bounds b = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return b;
			}
		}
		/// <summary>Local box (centre, size) of the shape.</summary>
		internal virtual Vector3 Local(out Vector3 size) { size = Vector3.zero; return Vector3.zero; }
		/// <summary>Ray against the shape; distance along the (unit) world direction.</summary>
		internal virtual bool Hit(Vector3 origin, Vector3 dir, float max, out float distance, out Vector3 normal)
		{
			// oriented box test in local space: the map is affine, so the ray parameter is the world distance
			Vector3 lo = transform.InverseTransformPoint(origin), ld = transform.InverseTransformPoint(origin + dir) - lo;
			Vector3 c = Local(out Vector3 size), min = c - size * 0.5f, max3 = c + size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1; float sign = 0f;
			distance = 0f; normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(ld[i]) < 1E-09f) { if (lo[i] < min[i] || lo[i] > max3[i]) return false; continue; }
				float t1 = (min[i] - lo[i]) / ld[i], t2 = (max3[i] - lo[i]) / ld[i];
				float s = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (tmax < 0f) return false;
			distance = Mathf.Max(tmin, 0f);
			if (distance > max) return false;
			Vector3 n = Vector3.zero;
			if (axis >= 0 && tmin >= 0f) n[axis] = sign;
			else n = -ld;
			normal = transform.TransformDirection(n).normalized;
			return true;
		}
		public Vector3 ClosestPoint(Vector3 position)
		{
			Vector3 l = transform.InverseTransformPoint(position);
			Vector3 c = Local(out Vector3 size), h = size * 0.5f;
			l = new Vector3(Mathf.Clamp(l.x, c.x - h.x, c.x + h.x), Mathf.Clamp(l.y, c.y - h.y, c.y + h.y), Mathf.Clamp(l.z, c.z - h.z, c.z + h.z));
			return transform.TransformPoint(l);
		}
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float d; Vector3 n;
			if (!Hit(ray.origin, ray.direction, maxDistance, out d, out n)) return false;
			hitInfo = new RaycastHit(this, ray.GetPoint(d), n, d);
			return true;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 Local(out Vector3 s) { s = size; return center; }
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Vector3 Local(out Vector3 s) { s = Vector3.one * radius * 2f; return center; }
		internal override bool Hit(Vector3 origin, Vector3 dir, float max, out float distance, out Vector3 normal)
		{
			Vector3 ls = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(ls.x), Mathf.Max(Mathf.Abs(ls.y), Mathf.Abs(ls.z)));
			Vector3 c = transform.TransformPoint(center), oc = origin - c;
			float b = Vector3.Dot(oc, dir), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			distance = 0f; normal = Vector3.zero;
			if (disc < 0f) return false;
			float sq = Mathf.Sqrt(disc), t = -b - sq;
			if (t < 0f) { if (-b + sq < 0f) return false; t = 0f; }
			if (t > max) return false;
			distance = t;
			normal = t > 0f ? (origin + dir * t - c).normalized : -dir;
			return true;
		}
	}

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		/// <summary>0 = X, 1 = Y, 2 = Z.</summary>
		public int direction { get; set; } = 1;
		internal override Vector3 Local(out Vector3 s)
		{
			s = Vector3.one * radius * 2f;
			s[direction] = Mathf.Max(height, radius * 2f);
			return center;
		}
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
		internal override Vector3 Local(out Vector3 s)
		{
			if (sharedMesh == null) { s = Vector3.zero; return Vector3.zero; }
			s = sharedMesh.bounds.size;
			return sharedMesh.bounds.center;
		}
	}

	public sealed class CharacterController : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }
		public Vector3 velocity { get; private set; }
		public bool isGrounded { get { return false; } }
		internal override Vector3 Local(out Vector3 s) { s = new Vector3(radius * 2f, height, radius * 2f); return center; }
		public CollisionFlags Move(Vector3 motion) { transform.position += motion; velocity = motion / Time.deltaTime; return CollisionFlags.None; }
		public bool SimpleMove(Vector3 speed) { transform.position += speed * Time.deltaTime; velocity = speed; return false; }
	}
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	/// <summary>Keeps its values; nothing is simulated. MovePosition/MoveRotation place the object.</summary>
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.VelocityChange) velocity += force;
			else if (mode == ForceMode.Impulse) velocity += force / mass;
		}
		public void Sleep() { }
		public void WakeUp() { }
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float gravityScale { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public RigidbodyType2D bodyType { get; set; }
		public bool simulated { get; set; } = true;
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public void MovePosition(Vector2 p) { position = p; }
		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode) { if (mode == ForceMode2D.Impulse) velocity += force / mass; }
	}

	public class Collider2D : Component
	{
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Rigidbody2D attachedRigidbody { get { return (Rigidbody2D)transform.GetComponentInParent(typeof(Rigidbody2D)); } }
	}
	public sealed class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; }
	public sealed class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; }

	public class Collision
	{
		internal Collider m_Collider;
		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Vector3 relativeVelocity { get; internal set; }
	}
	public class Collision2D
	{
		internal Collider2D m_Collider;
		public Collider2D collider { get { return m_Collider; } }
		public Collider2D otherCollider { get; internal set; }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Vector2 relativeVelocity { get; internal set; }
	}

	public struct RaycastHit
	{
		Collider m_Collider;
		Vector3 m_Point, m_Normal;
		float m_Distance;
		internal RaycastHit(Collider c, Vector3 point, Vector3 normal, float distance) { m_Collider = c; m_Point = point; m_Normal = normal; m_Distance = distance; }
		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
	}

	/// <summary>Casts test the enabled colliders of active objects (boxes, spheres, capsules as boxes, mesh bounds).</summary>
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers = true;

		static bool Usable(Collider c, int mask, QueryTriggerInteraction q)
		{
			if (!c.enabled || c.m_Destroyed || !c.gameObject.activeInHierarchy) return false;
			if ((mask & (1 << c.gameObject.layer)) == 0) return false;
			if (c.isTrigger && (q == QueryTriggerInteraction.Ignore || (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers))) return false;
			return true;
		}
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int mask, QueryTriggerInteraction q)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return hits;
			foreach (Object o in World.FindObjects(typeof(Collider), false))
			{
				Collider c = (Collider)o;
				if (!Usable(c, mask, q)) continue;
				float d; Vector3 n;
				if (c.Hit(origin, dir, maxDistance, out d, out n)) hits.Add(new RaycastHit(c, origin + dir * d, n, d));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> h = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
			hitInfo = h.Count > 0 ? h[0] : new RaycastHit();
			return h.Count > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit h;
			return Linecast(start, end, out h, layerMask, queryTriggerInteraction);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask, queryTriggerInteraction);
		}
		static readonly List<KeyValuePair<Collider, Collider>> s_Touching = new List<KeyValuePair<Collider, Collider>>();
		internal static void Forget() { s_Touching.Clear(); }
		/// <summary>
		/// One physics step: no bodies move, but trigger messages are sent as in Unity (OnTriggerEnter/Stay/Exit with
		/// the other collider, to both objects) for pairs whose world boxes overlap, where one is a trigger and one
		/// carries a Rigidbody.
		/// </summary>
		internal static void Step()
		{
			List<Collider> all = new List<Collider>();
			foreach (Object o in World.FindObjects(typeof(Collider), false))
				if (((Collider)o).enabled) all.Add((Collider)o);
			List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
					if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
					if (a.bounds.Intersects(b.bounds)) now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			List<KeyValuePair<Collider, Collider>> old = new List<KeyValuePair<Collider, Collider>>(s_Touching);
			s_Touching.Clear();
			s_Touching.AddRange(now);
			foreach (KeyValuePair<Collider, Collider> p in now)
			{
				bool was = old.Exists(x => x.Key == (object)p.Key && x.Value == (object)p.Value);
				Send(p, was ? "OnTriggerStay" : "OnTriggerEnter");
			}
			foreach (KeyValuePair<Collider, Collider> p in old)
			{
				if (now.Exists(x => x.Key == (object)p.Key && x.Value == (object)p.Value)) continue;
				if (p.Key && p.Value && p.Key.enabled && p.Value.enabled && p.Key.gameObject.activeInHierarchy && p.Value.gameObject.activeInHierarchy)
					Send(p, "OnTriggerExit");
			}
		}
		static void Send(KeyValuePair<Collider, Collider> p, string message)
		{
			if (p.Key && p.Value && p.Key.gameObject.activeInHierarchy) World.SendMessage(p.Key.gameObject, message, p.Value);
			if (p.Key && p.Value && p.Value.gameObject.activeInHierarchy) World.SendMessage(p.Value.gameObject, message, p.Key);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<Collider> l = new List<Collider>();
			foreach (Object o in World.FindObjects(typeof(Collider), false))
			{
				Collider c = (Collider)o;
				if (Usable(c, layerMask, queryTriggerInteraction) && (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) l.Add(c);
			}
			return l.ToArray();
		}
	}
}
