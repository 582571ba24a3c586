// Stand-in for UnityEngine (Unity engine core): builds the JSON views (prefabs) that Resources and AssetBundle read; format in Resources.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Views
	{
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		/// <summary>A type by full or short name, in every loaded assembly.</summary>
		internal static Type FindType(string name)
		{
			Type t;
			if (s_Types.TryGetValue(name, out t)) return t;
			t = Search(name);
			if (t == null && LoadReferenced()) t = Search(name);
			if (t != null) s_Types[name] = t;
			return t;
		}
		/// <summary>Loads the not yet loaded assemblies that loaded ones reference; true when any was loaded.</summary>
		static bool LoadReferenced()
		{
			bool any = false;
			HashSet<string> loaded = new HashSet<string>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) loaded.Add(a.GetName().Name);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (AssemblyName r in a.GetReferencedAssemblies())
					if (loaded.Add(r.Name))
						try { Assembly.Load(r); any = true; } catch (Exception) { }
			return any;
		}
		static Type Search(string name)
		{
			Type t = null;
			Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly a in all) { t = a.GetType(name, false); if (t != null) break; }
			if (t == null)
				foreach (Assembly a in all)
				{
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type x in types)
						if (x != null && (x.Name == name || (x.FullName != null && x.FullName.Replace('+', '.') == name))) { t = x; break; }
					if (t != null) break;
				}
			return t;
		}

		internal static bool IsView(byte[] data)
		{
			try
			{
				using (JsonDocument d = Parse(data))
					return d.RootElement.ValueKind == JsonValueKind.Object && (d.RootElement.TryGetProperty("components", out _) || d.RootElement.TryGetProperty("children", out _));
			}
			catch (JsonException) { return false; }
		}
		static JsonDocument Parse(byte[] data)
		{
			int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			return JsonDocument.Parse(new ReadOnlyMemory<byte>(data, skip, data.Length - skip), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
		}

		/// <summary>Builds the object tree as an asset (outside the scene: no messages, not found by Find).</summary>
		internal static GameObject Build(byte[] data, string name)
		{
			bool was = World.BuildingAsset;
			World.BuildingAsset = true;
			try
			{
				using (JsonDocument d = Parse(data))
				{
					List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
					GameObject root = Node(d.RootElement, null, name, fields);
					foreach (KeyValuePair<Component, JsonElement> kv in fields)
						foreach (JsonProperty p in kv.Value.EnumerateObject()) SetMember(kv.Key, p.Name, p.Value, root);
					return root;
				}
			}
			finally { World.BuildingAsset = was; }
		}

		static GameObject Node(JsonElement e, Transform parent, string defaultName, List<KeyValuePair<Component, JsonElement>> fields)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : defaultName);
			if (parent != null) { go.m_Transform.m_Parent = parent; parent.m_Children.Add(go.m_Transform); }
			if (e.TryGetProperty("active", out v)) go.m_ActiveSelf = v.GetBoolean();
			if (e.TryGetProperty("layer", out v)) go.layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.NameToLayer(v.GetString());
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement c in v.EnumerateArray())
				{
					string typeName = c.GetProperty("type").GetString();
					Type t = FindType(typeName);
					if (t == null) { Debug.LogError("View " + go.name + ": no component type " + typeName); continue; }
					Component comp = t == typeof(Transform) ? go.transform : t == typeof(RectTransform) ? go.AddComponent<RectTransform>() : (go.GetComponent(t) != null && t.IsDefined(typeof(DisallowMultipleComponent), true) ? go.GetComponent(t) : go.AddComponent(t));
					if (comp == null) continue;
					JsonElement en;
					if (c.TryGetProperty("enabled", out en) && comp is Behaviour) ((Behaviour)comp).enabled = en.GetBoolean();
					JsonElement f;
					if (c.TryGetProperty("fields", out f)) fields.Add(new KeyValuePair<Component, JsonElement>(comp, f));
				}
			if (e.TryGetProperty("localPosition", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("localEulerAngles", out v)) go.transform.localEulerAngles = (Vector3)Convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("localScale", out v)) go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) Node(c, go.transform, "GameObject", fields);
			return go;
		}

		static void SetMember(object target, string name, JsonElement value, GameObject root)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
				PropertyInfo p = t.GetProperty(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (p != null && p.GetIndexParameters().Length == 0)
				{
					MethodInfo set = p.GetSetMethod(true);
					if (set != null) { set.Invoke(target, new object[] { Convert(value, p.PropertyType, root) }); return; }
				}
			}
			Debug.LogWarning("View: " + target.GetType().FullName + " has no field or settable property '" + name + "'");
		}

		static float F(JsonElement a, int i, float def) { return i < a.GetArrayLength() ? a[i].GetSingle() : def; }

		internal static object Convert(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (typeof(Object).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.String)
			{
				string s = v.GetString();
				if (s.StartsWith("@"))
				{
					if (root == null) return null;
					Transform tr = s.Length == 1 ? root.transform : root.transform.Find(s.Substring(1));
					if (tr == null) { Debug.LogError("View " + root.name + ": no object " + s); return null; }
					if (t == typeof(GameObject)) return tr.gameObject;
					if (typeof(Component).IsAssignableFrom(t)) return tr.GetComponent(t);
					return t.IsInstanceOfType(tr.gameObject) ? tr.gameObject : null;
				}
				return Resources.Load(s, t);
			}
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
			if (v.ValueKind == JsonValueKind.Array)
			{
				if (t == typeof(Vector2)) return new Vector2(F(v, 0, 0f), F(v, 1, 0f));
				if (t == typeof(Vector3)) return new Vector3(F(v, 0, 0f), F(v, 1, 0f), F(v, 2, 0f));
				if (t == typeof(Vector4)) return new Vector4(F(v, 0, 0f), F(v, 1, 0f), F(v, 2, 0f), F(v, 3, 0f));
				if (t == typeof(Quaternion)) return v.GetArrayLength() >= 4 ? new Quaternion(F(v, 0, 0f), F(v, 1, 0f), F(v, 2, 0f), F(v, 3, 1f)) : Quaternion.Euler(F(v, 0, 0f), F(v, 1, 0f), F(v, 2, 0f));
				if (t == typeof(Color)) return new Color(F(v, 0, 0f), F(v, 1, 0f), F(v, 2, 0f), F(v, 3, 1f));
				if (t == typeof(Color32)) return new Color32((byte)F(v, 0, 0f), (byte)F(v, 1, 0f), (byte)F(v, 2, 0f), (byte)F(v, 3, 255f));
				if (t == typeof(Rect)) return new Rect(F(v, 0, 0f), F(v, 1, 0f), F(v, 2, 0f), F(v, 3, 0f));
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
					int i = 0;
					foreach (JsonElement e in v.EnumerateArray()) a.SetValue(Convert(e, t.GetElementType(), root), i++);
					return a;
				}
				if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
				{
					IList l = (IList)Activator.CreateInstance(t);
					foreach (JsonElement e in v.EnumerateArray()) l.Add(Convert(e, t.GetGenericArguments()[0], root));
					return l;
				}
			}
			if (v.ValueKind == JsonValueKind.Object && !t.IsAbstract && !t.IsInterface)
			{
				object o = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
				foreach (JsonProperty p in v.EnumerateObject()) SetMember(o, p.Name, p.Value, root);
				return o;
			}
			Debug.LogWarning("View: cannot read " + v.GetRawText() + " as " + t.FullName);
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}
	}
}
