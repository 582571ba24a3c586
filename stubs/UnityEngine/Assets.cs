// Stand-in for UnityEngine (Unity engine core) assets: TextAsset, art placeholders (Sprite, Texture, Material, Mesh, AudioClip...), Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		[NonSerialized] byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }
		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
		public long dataSize { get { return m_Bytes.Length; } }
		public override string ToString() { return text; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

	/// <summary>Art is a blank placeholder: it keeps its name and the values set on it.</summary>
	public class Texture : Object
	{
		[NonSerialized] internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		[NonSerialized] Color[] m_Pixels;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width; m_Height = height; format = textureFormat;
			m_Pixels = new Color[Math.Max(0, width * height)];
		}
		public Color GetPixel(int x, int y) { return m_Pixels.Length == 0 ? Color.clear : m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = c; }
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		/// <summary>Encoded image data is not decoded here: the texture keeps its size and reports success.</summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		public bool Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = new Color[width * height]; return true; }
		public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); for (int i = 0; i < 16; i++) t.m_Pixels[i] = Color.white; return t; } }
	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
	}

	public sealed class Sprite : Object
	{
		[NonSerialized] internal Texture2D m_Texture;
		[NonSerialized] internal Rect m_Rect;
		[NonSerialized] internal Vector2 m_Pivot;
		[NonSerialized] internal float m_PixelsPerUnit = 100f;
		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Rect textureRect { get { return m_Rect; } }
		public Vector2 pivot { get { return m_Pivot; } }
		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f)); } }
		public Vector4 border { get; internal set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.m_Texture = texture; s.m_Rect = rect; s.m_Pivot = pivot; s.m_PixelsPerUnit = pixelsPerUnit;
			if (texture != null) s.name = texture.name;
			return s;
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		/// <summary>Shaders are placeholders found by any name.</summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
		public static int PropertyToID(string name)
		{
			int id;
			if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1;
			return id;
		}
		public int renderQueue { get; set; }
	}

	/// <summary>Keeps the shader, colours, textures and numbers set on it.</summary>
	public class Material : Object
	{
		[NonSerialized] Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			if (source != null) { shader = source.shader; m_Props = new Dictionary<string, object>(source.m_Props); name = source.name; renderQueue = source.renderQueue; }
		}
		internal override Object CloneAsset() { Material m = (Material)base.CloneAsset(); m.m_Props = new Dictionary<string, object>(m_Props); return m; }
		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { object v; return m_Props.TryGetValue("_MainTex_ST_scale", out v) ? (Vector2)v : Vector2.one; } set { m_Props["_MainTex_ST_scale"] = value; } }
		T Get<T>(string name, T def) { object v; return m_Props.TryGetValue(name, out v) && v is T ? (T)v : def; }
		public bool HasProperty(string name) { return m_Props.ContainsKey(name); }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetInt(string name, int value) { m_Props[name] = (float)value; }
		public int GetInt(string name) { return (int)Get(name, 0f); }
		public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public void SetTexture(string name, Texture value) { m_Props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_offset"] = value; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_offset", Vector2.zero); }
		public void SetColor(int id, Color value) { SetColor("#" + id, value); }
		public void SetFloat(int id, float value) { SetFloat("#" + id, value); }
		public float GetFloat(int id) { return GetFloat("#" + id); }
		public void EnableKeyword(string keyword) { m_Props["kw:" + keyword] = true; }
		public void DisableKeyword(string keyword) { m_Props.Remove("kw:" + keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_Props.ContainsKey("kw:" + keyword); }
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
		public Vector4 lightmapScaleOffset { get; set; }
	}

	/// <summary>Keeps the geometry set on it; CombineMeshes really appends the geometry.</summary>
	public sealed class Mesh : Object
	{
		List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
		internal override Object CloneAsset() { Mesh m = (Mesh)base.CloneAsset(); m.m_SubMeshes = new List<int[]>(m_SubMeshes); return m; }
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public int vertexCount { get { return vertices.Length; } }
		public Bounds bounds { get; set; }
		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set { while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]); if (value >= 1 && m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value); }
		}
		public int[] triangles
		{
			get { List<int> all = new List<int>(); foreach (int[] t in m_SubMeshes) all.AddRange(t); return all.ToArray(); }
			set { m_SubMeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() }; }
		}
		public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }
		public void SetTriangles(int[] t, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); m_SubMeshes[submesh] = (int[])t.Clone(); }
		public void SetTriangles(List<int> t, int submesh) { SetTriangles(t.ToArray(), submesh); }
		public void Clear() { vertices = new Vector3[0]; m_SubMeshes = new List<int[]> { new int[0] }; uv = new Vector2[0]; normals = new Vector3[0]; colors = new Color[0]; }
		public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
		public void SetUVs(int channel, List<Vector2> u) { uv = u.ToArray(); }
		public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void MarkDynamic() { }
		/// <summary>Replaces this mesh's geometry with the given submeshes (their meshes' vertices appended in order).</summary>
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector2> u = new List<Vector2>();
			List<Color> c = new List<Color>();
			List<int[]> subs = new List<int[]>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int start = v.Count;
				Matrix4x4 m = ci.transform;
				foreach (Vector3 p in ci.mesh.vertices) v.Add(useMatrices ? m.MultiplyPoint3x4(p) : p);
				foreach (Vector3 p in ci.mesh.normals) n.Add(useMatrices ? m.MultiplyVector(p).normalized : p);
				u.AddRange(ci.mesh.uv);
				c.AddRange(ci.mesh.colors);
				int[] t = ci.subMeshIndex < ci.mesh.subMeshCount ? ci.mesh.m_SubMeshes[ci.subMeshIndex] : new int[0];
				subs.Add(Array.ConvertAll(t, i => i + start));
			}
			vertices = v.ToArray(); normals = n.ToArray(); uv = u.ToArray(); colors = c.ToArray();
			if (mergeSubMeshes)
			{
				List<int> all = new List<int>();
				foreach (int[] t in subs) all.AddRange(t);
				m_SubMeshes = new List<int[]> { all.ToArray() };
			}
			else m_SubMeshes = subs.Count > 0 ? subs : new List<int[]> { new int[0] };
			RecalculateBounds();
		}
	}

	public static class ImageConversion
	{
		/// <summary>A real PNG (8-bit RGBA) of the texture's pixels.</summary>
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			int w = tex.width, h = tex.height;
			Color[] px = tex.GetPixels();
			MemoryStream raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++)
				{
					Color32 c = px[y * w + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (System.IO.Compression.ZLibStream zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true))
				raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, w); BigEndian(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4]; BigEndian(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			Array.Copy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			crc ^= 0xFFFFFFFF;
			byte[] cb = new byte[4]; BigEndian(cb, 0, (int)crc);
			s.Write(cb, 0, 4);
		}
	}

	public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }
	/// <summary>A blank placeholder sound: no samples; length is kept if set.</summary>
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
		public int samples { get; internal set; }
		public int channels { get; internal set; }
		public int frequency { get; internal set; }
		public AudioClipLoadType loadType { get; internal set; }
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class RuntimeAnimatorController : Object { }
	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public bool legacy { get; set; }
		public WrapMode wrapMode { get; set; }
	}
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public class PhysicMaterial : Object { }
}
