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
		public override string ToString() { return text; }
	}

	public enum TextureFormat { RGBA32 = 4 }

	/// <summary>Art is a blank placeholder: it keeps its name and the values set on it.</summary>
	public class Texture : Object
	{
		[NonSerialized] internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public sealed class Texture2D : Texture
	{
		[NonSerialized] Color[] m_Pixels;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mipChain argument is ignored and no mip levels are kept, whereas Unity builds a mip
		/// chain for the texture when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width; m_Height = height; format = textureFormat;
			m_Pixels = new Color[Math.Max(0, width * height)];
		}
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
	}

	public sealed class Sprite : Object
	{
		[NonSerialized] internal Texture2D m_Texture;
		[NonSerialized] internal Rect m_Rect;
		[NonSerialized] internal Vector2 m_Pivot;
		[NonSerialized] internal float m_PixelsPerUnit = 100f;
		public Texture2D texture { get { return m_Texture; } }
		public Rect textureRect { get { return m_Rect; } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.m_Texture = texture; s.m_Rect = rect; s.m_Pivot = pivot; s.m_PixelsPerUnit = pixelsPerUnit;
			if (texture != null) s.name = texture.name;
			return s;
		}
	}

	/// <summary>
	/// Unity's Shader.Find gives null for a name it does not know; here every name yields a new
	/// placeholder, so a lookup never fails.
	/// </summary>
	public sealed class Shader : Object
	{
		/// <summary>Shaders are placeholders found by any name.</summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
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
		T Get<T>(string name, T def) { object v; return m_Props.TryGetValue(name, out v) && v is T ? (T)v : def; }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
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
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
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
			uint crc = System.IO.Hashing.Crc32.HashToUInt32(body);
			byte[] cb = new byte[4]; BigEndian(cb, 0, (int)crc);
			s.Write(cb, 0, 4);
		}
	}
	/// <summary>A blank placeholder sound: no samples; length is kept if set.</summary>
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public sealed class Font : Object
	{
		public Font() { }
	}

	public class RuntimeAnimatorController : Object { }
	public sealed class AnimationClip : Object
	{
	}
}
