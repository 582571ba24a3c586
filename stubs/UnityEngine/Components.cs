// Stand-in for UnityEngine (Unity engine core) built-in components: rendering, camera, light, audio, animation, particles, canvas. They keep the values set on them; an Animator sends its clips' events that the view lists.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		[NonSerialized] bool m_Instanced;
		public int sortingOrder { get; set; }
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = false; } }
		/// <summary>As in Unity, the first read makes the renderer's own copies of its materials.</summary>
		public Material material
		{
			get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { sharedMaterial = value; m_Instanced = true; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set { sharedMaterials = value; m_Instanced = true; }
		}
		void Instance()
		{
			if (m_Instanced) return;
			m_Instanced = true;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) { Material m = new Material(m_Materials[i]); m.name = m_Materials[i].name + " (Instance)"; m_Materials[i] = m; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
	}
	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
	}
	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh mesh { get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; } set { m_Mesh = value; } }
	}

	/// <summary>Keeps its settings; the projection maths (screen/world/viewport) are real, on Screen's size.</summary>
	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		/// <summary>
		/// An enabled camera tagged "MainCamera" on an active object; of several (a scene loaded on top of the boot
		/// scene), the newest.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera main = null;
				foreach (Object o in World.FindObjects(typeof(Camera), false))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.CompareTag("MainCamera")) main = c;
				}
				return main;
			}
		}

		Vector3 ViewToLocal(float vx, float vy, float z)
		{
			float nx = vx * 2f - 1f, ny = vy * 2f - 1f;
			if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(nx * t * aspect * z, ny * t * z, z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p) { return transform.position + transform.rotation * ViewToLocal(p.x, p.y, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (orthographic) return new Vector3((l.x / (orthographicSize * aspect) + 1f) * 0.5f, (l.y / orthographicSize + 1f) * 0.5f, l.z);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (Mathf.Abs(l.z) < 1E-06f) l.z = 1E-06f;
			return new Vector3((l.x / (l.z * t * aspect) + 1f) * 0.5f, (l.y / (l.z * t) + 1f) * 0.5f, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 p)
		{
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, transform.rotation * ViewToLocal(p.x, p.y, 1f));
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}
	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public sealed class AudioListener : Behaviour
	{
	}

	/// <summary>Keeps its settings; no sound is made.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public AudioClip lastOneShot { get; private set; }
		public void Play() { }
		public void Play(ulong delay) { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	/// <summary>
	/// Keeps its parameters and the last state asked to play; nothing is animated. The animation events of the
	/// clips are the view's "events" (trigger, function, time, stringParameter): a trigger sends the event's
	/// message to the object that many seconds later, as the clip it starts would.
	/// </summary>
	public sealed class Animator : Behaviour
	{
		[Serializable]
		internal class ClipEvent
		{
			public string trigger;
			public string function;
			public float time;
			public string stringParameter;
		}
		ClipEvent[] events = new ClipEvent[0];
		[NonSerialized] readonly List<KeyValuePair<float, ClipEvent>> m_Due = new List<KeyValuePair<float, ClipEvent>>();
		[NonSerialized] readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		[NonSerialized] readonly Dictionary<int, string> m_Names = new Dictionary<int, string>();
		[NonSerialized] string m_State;
		public float speed { get; set; } = 1f;

		public static int StringToHash(string name)
		{
			unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
		}
		string Key(int id) { string n; return m_Names.TryGetValue(id, out n) ? n : "#" + id; }
		T Get<T>(string name) { object v; return m_Params.TryGetValue(name, out v) && v is T ? (T)v : default(T); }
		void Set(string name, object v) { m_Params[name] = v; m_Names[StringToHash(name)] = name; }

		public void SetBool(string name, bool value) { Set(name, value); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public void SetTrigger(string name)
		{
			Set(name, true);
			foreach (ClipEvent e in events)
				if (e.trigger == name) m_Due.Add(new KeyValuePair<float, ClipEvent>(Time.time + e.time, e));
		}
		void Update()
		{
			foreach (KeyValuePair<float, ClipEvent> due in m_Due.ToArray())
			{
				if (Time.time < due.Key || !m_Due.Remove(due)) continue;
				World.SendMessage(gameObject, due.Value.function, due.Value.stringParameter);
			}
		}
		public void Play(string stateName) { m_State = stateName; }
		public void Play(string stateName, int layer) { m_State = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { m_State = stateName; }
		/// <summary>
		/// Here a hash finds its name only if that name was passed to a Set call before, or else
		/// the state kept is "#" followed by the number; Unity looks the hash up among the states
		/// of the controller.
		/// </summary>
		public void Play(int stateNameHash) { m_State = Key(stateNameHash); }
		/// <summary>
		/// This does nothing, so it neither animates nor sends due clip events; Unity's
		/// Animator.Update evaluates the animator by deltaTime. Due events are sent only by the
		/// parameterless Update.
		/// </summary>
		public void Update(float deltaTime) { }
	}

	/// <summary>Keeps its settings and the particles set on it; nothing is simulated.</summary>
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
		}
		[Serializable]
		internal class Settings
		{
			public int maxParticles = 1000;
		}

		Settings m_Settings = new Settings();
		[NonSerialized] Particle[] m_Particles = new Particle[0];
		[NonSerialized] bool m_Playing, m_Paused;
		[Obsolete] public int maxParticles { get { return m_Settings.maxParticles; } set { m_Settings.maxParticles = value; } }
		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public bool isStopped { get { return !m_Playing; } }

		IEnumerable<ParticleSystem> Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_Playing = true; p.m_Paused = false; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) if (p.m_Playing) p.m_Paused = true; }
		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_Particles.Length);
			Array.Copy(m_Particles, particles, n);
			return n;
		}
		public void SetParticles(Particle[] particles, int size)
		{
			m_Particles = new Particle[Math.Max(0, Math.Min(size, particles.Length))];
			Array.Copy(particles, m_Particles, m_Particles.Length);
		}
	}
	public sealed class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
	}
	public sealed class CanvasGroup : Behaviour
	{
	}
}
