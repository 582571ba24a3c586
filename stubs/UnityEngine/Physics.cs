// Stand-in for UnityEngine (Unity engine core) physics: colliders, rigidbodies (values kept, no simulation), and ray casts against the colliders of active objects.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1 }

	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }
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
			// As in Unity, a ray that starts inside a collider does not hit it.
			if (tmin < 0f) return false;
			distance = tmin;
			if (distance > max) return false;
			Vector3 n = Vector3.zero;
			if (axis >= 0) n[axis] = sign;
			else n = -ld;
			normal = transform.TransformDirection(n).normalized;
			return true;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 Local(out Vector3 s) { s = size; return center; }
	}

	/// <summary>Nothing is simulated.</summary>
	public sealed class Rigidbody : Component
	{
	}

	public class Collider2D : Component
	{
	}
	public sealed class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; }
	public class Collision2D
	{
		internal Collider2D m_Collider;
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public struct RaycastHit
	{
		Collider m_Collider;
		Vector3 m_Point, m_Normal;
		float m_Distance;
		internal RaycastHit(Collider c, Vector3 point, Vector3 normal, float distance) { m_Collider = c; m_Point = point; m_Normal = normal; m_Distance = distance; }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	/// <summary>Casts test the enabled colliders (boxes) of active objects.</summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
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
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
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
					// Pairs where neither collider is a trigger are skipped, so OnCollisionEnter,
					// Stay and Exit are never sent, while Unity sends them when two solid
					// colliders touch and one has a non-kinematic Rigidbody. Layers are not
					// checked either, while Unity leaves out pairs that its layer collision matrix
					// keeps apart.
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
					if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
					// Overlap is judged on the world-aligned bounds, not on the colliders' own
					// shapes as in Unity, so two rotated boxes count as touching once their
					// enclosing boxes meet, even if the boxes themselves do not.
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
	}
}
