// Stand-in for UnityEngine (Unity engine core): the player's object world (objects, messages, coroutines, invokes, destroy, instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class World
	{
		internal static bool BuildingAsset;
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Transform> s_Roots = new List<Transform>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> s_TimedDestroy = new List<KeyValuePair<float, Object>>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		internal static int s_ActiveScene;

		class InvokeEntry { public MonoBehaviour owner; public string method; public float time; public float rate; }

		// ---------------------------------------------------------------- registry
		internal static void Register(GameObject go)
		{
			if (go.m_IsAsset) return;
			go.m_Scene = s_ActiveScene;
			s_Objects.Add(go);
			s_Roots.Add(go.m_Transform);
		}
		internal static List<Transform> Roots() { return s_Roots; }
		internal static void SetRootIndex(Transform t, int index)
		{
			if (!s_Roots.Remove(t)) return;
			s_Roots.Insert(Mathf.Clamp(index, 0, s_Roots.Count), t);
		}
		internal static void ParentChanged(Transform t, Transform oldParent)
		{
			if (t.m_GameObject.m_IsAsset) return;
			if (oldParent == null) s_Roots.Remove(t);
			if (t.m_Parent == null) { if (!t.m_Destroyed) s_Roots.Add(t); }
			else foreach (GameObject go in Subtree(t.m_GameObject, false)) go.m_Scene = t.m_Parent.m_GameObject.m_Scene;
		}
		internal static void ReplaceTransform(GameObject go, Transform nt)
		{
			Transform old = go.m_Transform;
			nt.m_GameObject = go;
			nt.localPosition = old.localPosition; nt.localRotation = old.localRotation; nt.localScale = old.localScale;
			nt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = nt;
			else { int i = s_Roots.IndexOf(old); if (i >= 0) s_Roots[i] = nt; }
			foreach (Transform c in old.m_Children) { c.m_Parent = nt; nt.m_Children.Add(c); }
			old.m_Children.Clear();
			go.m_Components[go.m_Components.IndexOf(old)] = nt;
			go.m_Transform = nt;
			old.m_Destroyed = true;
		}

		internal static bool ActiveInTree(GameObject go)
		{
			for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
				if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_Destroyed) return false;
			return true;
		}
		/// <summary>Depth-first, the object first; with activeOnly only objects active in their tree.</summary>
		internal static List<GameObject> Subtree(GameObject root, bool activeOnly)
		{
			List<GameObject> l = new List<GameObject>();
			if (root == null || (activeOnly && !ActiveInTree(root))) return l;
			AddTree(root.m_Transform, l, activeOnly);
			return l;
		}
		static void AddTree(Transform t, List<GameObject> l, bool activeOnly)
		{
			l.Add(t.m_GameObject);
			foreach (Transform c in t.m_Children.ToArray())
				if (!c.m_GameObject.m_Destroyed && (!activeOnly || c.m_GameObject.m_ActiveSelf)) AddTree(c, l, activeOnly);
		}
		internal static void Collect<T>(GameObject go, Type type, List<T> into, bool unused, bool unused2)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) into.Add((T)(object)c);
		}
		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}
		internal static GameObject FindActive(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool fromRoot = name.StartsWith("/");
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || go.name != first || !go.activeInHierarchy) continue;
				if (fromRoot && go.m_Transform.m_Parent != null) continue;
				if (slash < 0) return go;
				Transform t = go.m_Transform.Find(path.Substring(slash + 1));
				if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}

		// ---------------------------------------------------------------- components and messages
		internal static Component CreateComponent(Type type)
		{
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
				throw new ArgumentException("AddComponent: '" + type.FullName + "' is not a component type that can be added");
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? (Component)ctor.Invoke(null) : (Component)RuntimeHelpers.GetUninitializedObject(type);
		}
		internal static void ComponentAdded(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || !c.m_GameObject.activeInHierarchy) return;
			b.m_Awoken = true;
			Call(b, "Awake");
			if (b.enabled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) Call(b, "OnEnable");
		}
		/// <summary>Sends OnEnable/Awake or OnDisable to the subtree of go when its active-in-hierarchy state changed.</summary>
		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now) return;
			if (now) Activate(go);
			else
				foreach (GameObject g in Subtree(go, false))
				{
					if (!g.m_ActiveSelf && g != go) continue;
					if (g != go && !ActiveInTreeBelow(g, go)) continue;
					foreach (Component c in g.m_Components.ToArray())
					{
						Behaviour b = c as Behaviour;
						if (b == null || b.m_Destroyed) continue;
						if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, x => true);
						if (b.m_Awoken && b.enabled) Call(b, "OnDisable");
					}
				}
		}
		static bool ActiveInTreeBelow(GameObject g, GameObject top)
		{
			for (Transform t = g.m_Transform; t != null && t.m_GameObject != top; t = t.m_Parent)
				if (!t.m_GameObject.m_ActiveSelf) return false;
			return true;
		}
		internal static void Activate(GameObject go)
		{
			foreach (GameObject g in Subtree(go, true))
				foreach (Component c in g.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null || b.m_Destroyed || !g.activeInHierarchy) continue;
					if (!b.m_Awoken) { b.m_Awoken = true; Call(b, "Awake"); }
					if (b.enabled && !b.m_Destroyed && g.activeInHierarchy) Call(b, "OnEnable");
				}
		}

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Methods.TryGetValue(type, out byName)) s_Methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
						l.Add(m);
			found = l.ToArray();
			byName[name] = found;
			return found;
		}
		static MethodInfo Pick(Type type, string name, object arg)
		{
			MethodInfo none = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; continue; }
				if (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)) return m;
			}
			return none;
		}
		static object Invoke(Component target, MethodInfo m, object arg)
		{
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); return null; }
		}
		/// <summary>Calls a message by name (a method without parameters); an IEnumerator result runs as a coroutine.</summary>
		internal static void Call(Behaviour b, string name)
		{
			MethodInfo m = Pick(b.GetType(), name, null);
			if (m == null || m.GetParameters().Length != 0) return;
			object r = Invoke(b, m, null);
			MonoBehaviour mb = b as MonoBehaviour;
			if (r is IEnumerator && mb != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, (IEnumerator)r, name);
		}
		internal static bool HasMethod(Behaviour b, string name) { return Methods(b.GetType(), name).Length > 0; }
		/// <summary>As in Unity, inactive objects get no messages.</summary>
		internal static bool SendMessage(GameObject go, string name, object arg)
		{
			bool any = false;
			if (!go.activeInHierarchy) return false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
				MethodInfo m = Pick(c.GetType(), name, arg);
				if (m == null) continue;
				any = true;
				object r = Invoke(c, m, arg);
				if (r is IEnumerator && go.activeInHierarchy) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, name);
			}
			return any;
		}

		// ---------------------------------------------------------------- destroy
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0f) { s_TimedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); return; }
			if (obj.m_DestroyPending) return;
			obj.m_DestroyPending = true;
			s_PendingDestroy.Add(obj);
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null) { DestroyGameObject(go); return; }
			Component c = obj as Component;
			if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			if (c != null)
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.m_Awoken)
				{
					if (b.isActiveAndEnabled) Call(b, "OnDisable");
					Call(b, "OnDestroy");
				}
				ForgetBehaviour(c);
				c.m_Destroyed = true;
				if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
				return;
			}
			obj.OnDestroyNow();
			obj.m_Destroyed = true;
		}
		static void DestroyGameObject(GameObject go)
		{
			if (go.activeInHierarchy)
			{
				go.m_ActiveSelf = false;
				ActiveChanged(go, true);
				go.m_ActiveSelf = true;
			}
			List<GameObject> all = Subtree(go, false);
			foreach (GameObject g in all)
				foreach (Component c in g.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.m_Awoken && !b.m_Destroyed) Call(b, "OnDestroy");
				}
			Transform oldParent = go.m_Transform.m_Parent;
			if (oldParent != null) oldParent.m_Children.Remove(go.m_Transform);
			go.m_Transform.m_Parent = null;
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_Components) { ForgetBehaviour(c); c.m_Destroyed = true; }
				g.m_Destroyed = true;
				s_Objects.Remove(g);
				s_Roots.Remove(g.m_Transform);
			}
		}
		static void ForgetBehaviour(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			StopCoroutines(mb, x => true);
			s_Invokes.RemoveAll(i => i.owner == (object)mb);
		}
		internal static void RunDestroys()
		{
			for (int i = s_TimedDestroy.Count - 1; i >= 0; i--)
				if (Time.time >= s_TimedDestroy[i].Key)
				{
					Object o = s_TimedDestroy[i].Value;
					s_TimedDestroy.RemoveAt(i);
					if (o) ScheduleDestroy(o, 0f);
				}
			while (s_PendingDestroy.Count > 0)
			{
				Object o = s_PendingDestroy[0];
				s_PendingDestroy.RemoveAt(0);
				if (!o.m_Destroyed) DestroyNow(o);
			}
		}
		internal static void DestroyAll(Predicate<GameObject> which)
		{
			foreach (Transform t in s_Roots.ToArray())
				if (!t.m_Destroyed && which(t.m_GameObject)) DestroyNow(t.m_GameObject);
		}
		internal static void Clear()
		{
			DestroyAll(g => true);
			s_Objects.Clear(); s_Roots.Clear(); s_PendingDestroy.Clear(); s_TimedDestroy.Clear();
			s_Coroutines.Clear(); s_Invokes.Clear();
		}

		// ---------------------------------------------------------------- instantiate
		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool hasPose, Vector3 pos, Quaternion rot)
		{
			if (ReferenceEquals(original, null) || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			if (srcGo == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool building = BuildingAsset;
			BuildingAsset = false;
			GameObject root;
			try { root = CloneGo(srcGo, null, map); }
			finally { BuildingAsset = building; }
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
			root.name = srcGo.name + "(Clone)";
			Transform rt = root.m_Transform;
			if (parent != null)
			{
				if (worldSpace) { rt.position = srcGo.m_Transform.position; rt.rotation = srcGo.m_Transform.rotation; }
				rt.SetParent(parent, worldSpace);
			}
			else { rt.localPosition = srcGo.m_Transform.position; rt.localRotation = srcGo.m_Transform.rotation; }
			if (hasPose) { rt.position = pos; rt.rotation = rot; }
			if (root.activeInHierarchy) Activate(root);
			return original is Component ? (Object)map[original] : root;
		}
		static GameObject CloneGo(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name);
			if (src.m_Transform is RectTransform) ReplaceTransform(dst, new RectTransform());
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.layer = src.layer; dst.tag = src.tag;
			map[src] = dst;
			if (parent != null)
			{
				s_Roots.Remove(dst.m_Transform);
				dst.m_Transform.m_Parent = parent;
				parent.m_Children.Add(dst.m_Transform);
				dst.m_Scene = parent.m_GameObject.m_Scene;
			}
			foreach (Component c in src.m_Components)
			{
				if (c.m_Destroyed) continue;
				if (c is Transform) { map[c] = dst.m_Transform; continue; }
				Component nc = CreateComponent(c.GetType());
				nc.m_GameObject = dst;
				dst.m_Components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.m_Transform.m_Children)
				if (!child.m_Destroyed) CloneGo(child.m_GameObject, dst.m_Transform, map);
			return dst;
		}
		static bool IsStubType(Type t) { return t.Assembly == typeof(World).Assembly; }
		/// <summary>Copies what Unity serializes: stand-in types' own state, and the game's public or [SerializeField] fields.</summary>
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool stub = IsStubType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral) continue;
					if (!stub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
					bool ok;
					object v = CopyValue(f.GetValue(src), map, depth, out ok);
					if (ok) f.SetValue(dst, v);
				}
			}
		}
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth, out bool ok)
		{
			ok = true;
			// A null field stays null in the clone. Unity's serializer has no null for serialized
			// arrays, lists or [Serializable] classes, so a Unity clone gets an empty one instead.
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Delegate || depth > 7) { ok = false; return null; }
			Type elem = t.IsArray ? t.GetElementType() : (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null);
			if (elem != null && typeof(Delegate).IsAssignableFrom(elem)) { ok = false; return null; }
			Array a = v as Array;
			if (a != null)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { bool eok; object e = CopyValue(a.GetValue(i), map, depth + 1, out eok); if (eok) na.SetValue(e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { bool eok; object c = CopyValue(e, map, depth + 1, out eok); nl.Add(eok ? c : null); }
				return nl;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System")))
			{
				ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				object n = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			ok = false;
			return null;
		}

		// ---------------------------------------------------------------- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine();
			c.m_Owner = owner; c.m_Root = routine; c.m_MethodName = methodName;
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (c.m_Owner == (object)owner && which(c)) { c.m_Done = true; s_Coroutines.Remove(c); }
		}
		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0) { c.m_Done = true; break; }
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				// as in Unity, a coroutine that throws ends, and one that waits on it is not resumed
				catch (Exception e) { Debug.LogException(e, c.m_Owner); break; }
				if (c.m_Done) break;
				if (!moved) { c.m_Stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator) { c.m_Stack.Push((IEnumerator)cur); continue; }
				if (cur is Coroutine && ((Coroutine)cur).m_Done) continue;
				if (cur is AsyncOperation && ((AsyncOperation)cur).isDone) { c.m_Wait = null; c.m_WaitFrame = Time.frameCount; return; }
				c.m_Wait = cur;
				c.m_WaitFrame = Time.frameCount;
				if (cur is WaitForSeconds) c.m_WaitUntil = Time.time + ((WaitForSeconds)cur).m_Seconds;
				return;
			}
			s_Coroutines.Remove(c);
		}
		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.m_WaitUntil && Time.frameCount > c.m_WaitFrame;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return Time.frameCount > c.m_WaitFrame;
		}
		internal static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				if (!c.m_Owner || !c.m_Owner.m_GameObject.activeInHierarchy) continue;
				if (Ready(c, endOfFrame)) Advance(c);
			}
		}

		// ---------------------------------------------------------------- invoke
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner; e.method = method; e.time = Time.time + time; e.rate = rate;
			s_Invokes.Add(e);
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(i => i.owner == (object)owner && i.method == method);
		}
		internal static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(e) || Time.time < e.time) continue;
				if (!e.owner) { s_Invokes.Remove(e); continue; }
				if (e.rate < 0f) s_Invokes.Remove(e);
				else e.time += e.rate > 0f ? e.rate : Time.deltaTime;
				MethodInfo m = Pick(e.owner.GetType(), e.method, null);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called."); continue; }
				Invoke(e.owner, m, null);
			}
		}

		// ---------------------------------------------------------------- frame
		internal static List<Behaviour> LiveBehaviours()
		{
			List<Behaviour> l = new List<Behaviour>();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && !b.m_Destroyed) l.Add(b);
				}
			}
			return l;
		}
		internal static void RunStarts()
		{
			foreach (Behaviour b in LiveBehaviours())
				if (!b.m_Started && b.m_Awoken && b.isActiveAndEnabled) { b.m_Started = true; Call(b, "Start"); }
		}
		internal static void RunMessage(string name)
		{
			foreach (Behaviour b in LiveBehaviours())
				if (b.m_Started && b.isActiveAndEnabled && HasMethod(b, name)) Call(b, name);
		}
	}
}
