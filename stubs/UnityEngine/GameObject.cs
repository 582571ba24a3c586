// Stand-in for UnityEngine (Unity engine core): GameObject, Component, Behaviour with hierarchy, active state and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_IsAsset;
		[NonSerialized] internal bool m_DontDestroyOnLoad;
		[NonSerialized] internal int m_Scene;
		[NonSerialized] int m_Layer;
		[NonSerialized] string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			m_IsAsset = World.BuildingAsset;
			this.name = name;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			m_Transform = rect ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			World.Register(this);
			foreach (Type t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		/// <summary>
		/// Any int is kept as the layer in this stub, whereas Unity accepts only layers 0 to 31 and
		/// reports an error for any other value.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		/// <summary>
		/// The setter takes any string and turns null into Untagged, whereas Unity refuses a tag
		/// that is not defined in its tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		/// <summary>
		/// The strings are compared as they are, so a tag that is not defined simply gives false
		/// here, whereas Unity reports an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return m_Tag == tag; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || m_IsAsset || !m_ActiveSelf) return false;
				Transform p = m_Transform.m_Parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			World.ActiveChanged(this, was);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (m_Destroyed || componentType == null) return null;
			if (componentType == typeof(Transform)) return null;
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType.FullName);
				return null;
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			if (componentType == typeof(RectTransform))
			{
				if (m_Transform is RectTransform) return m_Transform;
				World.ReplaceTransform(this, new RectTransform());
				return m_Transform;
			}
			Component c = World.CreateComponent(componentType);
			c.m_GameObject = this;
			m_Components.Add(c);
			World.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { List<T> l = new List<T>(); World.Collect(this, typeof(T), l, false, true); return l.ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)m_Transform.ChildComponent(typeof(T), includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_Transform.ChildComponents<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_Transform.ChildComponents<T>(includeInactive); }
		public T GetComponentInParent<T>() { return (T)(object)m_Transform.ParentComponent(typeof(T)); }
		public Component GetComponentInParent(Type type) { return m_Transform.ParentComponent(type); }

		// ---- find ----
		/// <summary>Active objects only; a name or a path "A/B" (a leading "/" means from a root).</summary>
		public static GameObject Find(string name) { return World.FindActive(name); }

		internal override void OnDestroyNow() { }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject != null ? m_GameObject.m_Transform : null; } }
		internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
		internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type t) { return m_GameObject.GetComponentInParent(t); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (!m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy && m_Awoken)
					World.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; } }
	}
}
