// Stand-in for UnityEngine (Unity engine core): Resources and AssetBundle reading plain files, and the JSON view format of prefabs.
//
// Files under <Application.dataPath>/Resources/ (Resources.Load "a/b" looks for a/b.<any extension>, ignoring case):
//   - a view (prefab) is a .json file holding an object tree:
//       {"name":"Root","active":true,"layer":0,"tag":"Untagged",
//        "localPosition":[0,0,0],"localEulerAngles":[0,0,0],"localScale":[1,1,1],
//        "components":[{"type":"UnityEngine.UI.Text","enabled":true,"fields":{"text":"Hi","color":[1,1,1,1]}}],
//        "children":[ ...nodes... ]}
//     Component types are found by full or short name in every loaded assembly. Field/property values:
//     numbers, strings, bools, enums (name or number), vectors [x,y(,z(,w))], Quaternion [x,y,z] as euler
//     angles or [x,y,z,w], Color [r,g,b(,a)], arrays/lists, objects for [Serializable] classes; a reference
//     to an object of the same view is "@path" from the root ("@" = the root, "@Child/Sub"): GameObject,
//     Transform or the component of the field's type there; any other string given to an asset-typed field
//     (Sprite, Material, TextAsset...) is loaded with Resources.Load(string, fieldType).
//   - a TextAsset is a .txt/.bytes/.xml/.json/.csv/.yaml/.html/.htm/.fnt file.
//   - art (Sprite, Texture, AudioClip, Material, Mesh, VideoClip...) is any file of that name: a blank
//     placeholder object of the asked type with the asset's name (a .png gives its size to the texture, a .wav
//     its length to the clip).
// An asset bundle (AssetBundle.LoadFromFile(path)) is either a directory whose files are its assets, or a
// zip archive whose entries are its assets; assets are read as above and named by their relative path,
// found by that path or file name, with or without extension, ignoring case.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		internal static void Forget() { s_Cache.Clear(); }
		static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string file = AssetFiles.FindFile(Root, path.Replace('\\', '/'), systemTypeInstance);
			if (file == null) return null;
			string key = file + "|" + systemTypeInstance.FullName;
			Object o;
			if (s_Cache.TryGetValue(key, out o) && o) return o;
			o = AssetFiles.Read(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), () => File.ReadAllBytes(file), systemTypeInstance);
			if (o != null) s_Cache[key] = o;
			return o;
		}
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(s_Cache))
				if (ReferenceEquals(kv.Value, assetToUnload)) s_Cache.Remove(kv.Key);
		}
	}

	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
		internal static void Forget() { s_Loaded.Clear(); }

		[NonSerialized] string m_Dir;
		[NonSerialized] byte[] m_Zip;
		[NonSerialized] List<string> m_Names = new List<string>();
		[NonSerialized] readonly Dictionary<string, Object> m_Cache = new Dictionary<string, Object>();

		public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0, 0); }
		public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
		{
			if (string.IsNullOrEmpty(path)) return null;
			AssetBundle b = null;
			if (Directory.Exists(path))
			{
				b = new AssetBundle();
				b.m_Dir = Path.GetFullPath(path);
				foreach (string f in Directory.GetFiles(b.m_Dir, "*", SearchOption.AllDirectories))
					if (!f.EndsWith(".meta")) b.m_Names.Add(Path.GetRelativePath(b.m_Dir, f).Replace('\\', '/'));
			}
			else if (File.Exists(path)) b = FromZip(File.ReadAllBytes(path));
			if (b == null) { Debug.LogError("Unable to open archive file: " + path); return null; }
			b.name = Path.GetFileName(path);
			return Register(b);
		}
		static AssetBundle FromZip(byte[] data)
		{
			try
			{
				AssetBundle b = new AssetBundle();
				using (ZipArchive z = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry e in z.Entries)
						if (e.Name.Length > 0 && !e.Name.EndsWith(".meta")) b.m_Names.Add(e.FullName.Replace('\\', '/'));
				b.m_Zip = data;
				return b;
			}
			catch (InvalidDataException) { return null; }
		}
		static AssetBundle Register(AssetBundle b)
		{
			s_Loaded.Add(b);
			return b;
		}

		string Match(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string n = name.Replace('\\', '/').ToLowerInvariant();
			foreach (string e in m_Names)
			{
				string l = e.ToLowerInvariant();
				string noExt = l.Substring(0, l.Length - Path.GetExtension(l).Length);
				string file = Path.GetFileName(l);
				if (l == n || noExt == n || file == n || Path.GetFileNameWithoutExtension(l) == n || l.EndsWith("/" + n) || noExt.EndsWith("/" + n)) return e;
			}
			return null;
		}
		byte[] Read(string entry)
		{
			if (m_Dir != null) return File.ReadAllBytes(Path.Combine(m_Dir, entry));
			using (ZipArchive z = new ZipArchive(new MemoryStream(m_Zip), ZipArchiveMode.Read))
			using (Stream s = z.GetEntry(entry).Open())
			{
				MemoryStream m = new MemoryStream();
				s.CopyTo(m);
				return m.ToArray();
			}
		}
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type)
		{
			if (m_Destroyed) return null;
			string e = Match(name);
			if (e == null) return null;
			string key = e + "|" + type.FullName;
			Object o;
			if (m_Cache.TryGetValue(key, out o) && o) return o;
			string entry = e;
			o = AssetFiles.Read(Path.GetFileNameWithoutExtension(e), Path.GetExtension(e), () => Read(entry), type);
			if (o != null) m_Cache[key] = o;
			return o;
		}
		/// <summary>With true, the assets loaded from it are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in m_Cache.Values) if (o) DestroyImmediate(o, true);
			m_Cache.Clear();
			s_Loaded.Remove(this);
			m_Destroyed = true;
		}
	}

	/// <summary>Reads one asset file into the asked type (see the header of this file).</summary>
	internal static class AssetFiles
	{
		static readonly string[] s_TextExt = { ".txt", ".bytes", ".xml", ".json", ".csv", ".yaml", ".html", ".htm", ".fnt" };

		internal static string FindFile(string root, string path, Type type)
		{
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir))
			{
				dir = FindDirIgnoringCase(root, Path.GetDirectoryName(path));
				if (dir == null) return null;
			}
			List<string> found = new List<string>();
			foreach (string f in Directory.GetFiles(dir))
				if (!f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) found.Add(f);
			if (found.Count == 0) return null;
			bool wantsView = typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type);
			bool wantsText = typeof(TextAsset).IsAssignableFrom(type);
			foreach (string f in found)
			{
				string ext = Path.GetExtension(f).ToLowerInvariant();
				if (wantsView && (ext == ".json" || ext == ".prefab")) return f;
				if (wantsText && Array.IndexOf(s_TextExt, ext) >= 0) return f;
			}
			return wantsView || wantsText ? null : found[0];
		}
		static string FindDirIgnoringCase(string root, string rel)
		{
			string dir = root;
			if (string.IsNullOrEmpty(rel)) return Directory.Exists(root) ? root : null;
			foreach (string part in rel.Replace('\\', '/').Split('/'))
			{
				if (!Directory.Exists(dir)) return null;
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
					if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase)) { next = d; break; }
				if (next == null) return null;
				dir = next;
			}
			return dir;
		}

		internal static Object Read(string name, string ext, Func<byte[]> read, Type type)
		{
			ext = ext.ToLowerInvariant();
			bool isText = Array.IndexOf(s_TextExt, ext) >= 0;
			if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || (type == typeof(Object) && (ext == ".json" || ext == ".prefab")))
			{
				if (ext == ".json" || ext == ".prefab")
				{
					byte[] data = read();
					if (type == typeof(Object) && !Views.IsView(data)) return new TextAsset(name, data);
					GameObject go = Views.Build(data, name);
					if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
					return go;
				}
				return null;
			}
			if (typeof(TextAsset).IsAssignableFrom(type) || (type == typeof(Object) && isText))
				return isText ? new TextAsset(name, read()) : null;
			Type t = type == typeof(Object) ? PlaceholderType(ext) : type;
			if (t == null || t.IsAbstract && t != typeof(Texture)) return null;
			return Placeholder(t, name, ext, read);
		}
		static Type PlaceholderType(string ext)
		{
			switch (ext)
			{
				case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".bmp": case ".gif": case ".exr": case ".tif": return typeof(Texture2D);
				case ".mp3": case ".wav": case ".ogg": case ".aif": case ".aiff": return typeof(AudioClip);
				case ".mat": return typeof(Material);
				case ".anim": return typeof(AnimationClip);
				case ".controller": case ".overridecontroller": return typeof(RuntimeAnimatorController);
				case ".ttf": case ".otf": case ".fontsettings": return typeof(Font);
				case ".fbx": case ".obj": case ".mesh": return typeof(Mesh);
				case ".shader": return typeof(Shader);
				case ".mp4": case ".mov": case ".webm": case ".avi": case ".m4v": case ".ogv": return Views.FindType("UnityEngine.Video.VideoClip");
				default: return typeof(Object);
			}
		}
		static Object Placeholder(Type t, string name, string ext, Func<byte[]> read)
		{
			Object o;
			if (t == typeof(Texture) || t == typeof(Texture2D) || t == typeof(Sprite))
			{
				int w = 0, h = 0;
				if (ext == ".png")
				{
					byte[] d = read();
					if (d.Length >= 24) { w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19]; h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23]; }
				}
				Texture2D tex = new Texture2D(w, h);
				tex.name = name;
				o = t == typeof(Sprite) ? (Object)Sprite.Create(tex, new Rect(0f, 0f, w, h), new Vector2(0.5f, 0.5f)) : tex;
			}
			else if (t == typeof(Material)) o = new Material((Shader)null);
			else if (t == typeof(AudioClip))
			{
				AudioClip clip = new AudioClip();
				if (ext == ".wav")
				{
					// The canonical header: byte rate at 28, data size at 40.
					byte[] d = read();
					if (d.Length >= 44 && BitConverter.ToInt32(d, 28) > 0) clip.length = (float)BitConverter.ToInt32(d, 40) / BitConverter.ToInt32(d, 28);
				}
				o = clip;
			}
			else
			{
				ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				o = ctor != null ? (Object)ctor.Invoke(null) : (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			}
			o.name = name;
			return o;
		}
	}
}
