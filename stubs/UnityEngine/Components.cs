// Stand-in for UnityEngine (Unity engine core) built-in components: rendering, camera, light, audio, animation, particles, canvas. They keep the values set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		[NonSerialized] bool m_Instanced;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>Nothing is drawn here: a renderer is never seen by a camera.</summary>
		public bool isVisible { get { return false; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool receiveShadows { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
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
		public bool updateWhenOffscreen { get; set; }
	}
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}
	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public bool emitting { get; set; } = true;
		public void Clear() { }
	}
	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];
		public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, Math.Max(0, value)); } }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
		public void SetPositions(Vector3[] positions) { Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length)); }
		public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, m_Positions.Length); Array.Copy(m_Positions, positions, n); return n; }
		[Obsolete] public void SetVertexCount(int count) { positionCount = count; }
		[Obsolete] public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		[Obsolete] public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public bool useWorldSpace { get; set; } = true;
		public bool loop { get; set; }
	}
	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public Mesh mesh { get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; } set { m_Mesh = value; } }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	/// <summary>Keeps its settings; the projection maths (screen/world/viewport) are real, on Screen's size.</summary>
	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		/// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in World.FindObjects(typeof(Camera), false))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}
		public static Camera current { get { return main; } }
		public static Camera[] allCameras
		{
			get { List<Camera> l = new List<Camera>(); foreach (Object o in World.FindObjects(typeof(Camera), false)) if (((Camera)o).enabled) l.Add((Camera)o); return l.ToArray(); }
		}
		public static int allCamerasCount { get { return allCameras.Length; } }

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
		public void Render() { }
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public LightShadows shadows { get; set; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	/// <summary>Keeps its settings; Play/Stop only set the playing state (no sound is made).</summary>
	public sealed class AudioSource : Behaviour
	{
		[NonSerialized] bool m_Playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float time { get; set; }
		public int priority { get; set; } = 128;
		public bool isPlaying { get { return m_Playing; } }
		public AudioClip lastOneShot { get; private set; }
		public void Play() { m_Playing = true; }
		public void Play(ulong delay) { m_Playing = true; }
		public void PlayDelayed(float delay) { m_Playing = true; }
		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }
		public void UnPause() { m_Playing = true; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_Time;
		public bool IsName(string name) { return m_Name == name || (m_Name != null && m_Name.EndsWith("." + name)); }
		public int shortNameHash { get { return Animator.StringToHash(m_Name ?? ""); } }
		public int fullPathHash { get { return shortNameHash; } }
		public float normalizedTime { get { return m_Time; } }
		public float length { get { return 0f; } }
		public bool loop { get { return false; } }
	}

	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

	/// <summary>Keeps its parameters and the last state asked to play; nothing is animated.</summary>
	public sealed class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		[NonSerialized] readonly Dictionary<int, string> m_Names = new Dictionary<int, string>();
		[NonSerialized] string m_State;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public int layerCount { get { return 1; } }
		public bool isInitialized { get { return true; } }
		/// <summary>The state name given to the last Play/CrossFade.</summary>
		public string playingState { get { return m_State; } }

		public static int StringToHash(string name)
		{
			unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
		}
		string Key(int id) { string n; return m_Names.TryGetValue(id, out n) ? n : "#" + id; }
		T Get<T>(string name) { object v; return m_Params.TryGetValue(name, out v) && v is T ? (T)v : default(T); }
		void Set(string name, object v) { m_Params[name] = v; m_Names[StringToHash(name)] = name; }

		public void SetBool(string name, bool value) { Set(name, value); }
		public void SetBool(int id, bool value) { Set(Key(id), value); }
		public bool GetBool(string name) { return Get<bool>(name); }
		public bool GetBool(int id) { return Get<bool>(Key(id)); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { Set(name, value); }
		public void SetFloat(int id, float value) { Set(Key(id), value); }
		public float GetFloat(string name) { return Get<float>(name); }
		public float GetFloat(int id) { return Get<float>(Key(id)); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public void SetInteger(int id, int value) { Set(Key(id), value); }
		public int GetInteger(string name) { return Get<int>(name); }
		public int GetInteger(int id) { return Get<int>(Key(id)); }
		public void SetTrigger(string name) { Set(name, true); }
		public void SetTrigger(int id) { Set(Key(id), true); }
		public void ResetTrigger(string name) { Set(name, false); }
		public void ResetTrigger(int id) { Set(Key(id), false); }
		/// <summary>Stub-only: whether a trigger was set and not reset.</summary>
		public bool IsTriggerSet(string name) { return Get<bool>(name); }
		public void Play(string stateName) { m_State = stateName; }
		public void Play(string stateName, int layer) { m_State = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { m_State = stateName; }
		public void Play(int stateNameHash) { m_State = Key(stateNameHash); }
		public void CrossFade(string stateName, float normalizedTransitionDuration) { m_State = stateName; }
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { m_State = stateName; }
		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { m_State = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { AnimatorStateInfo i = new AnimatorStateInfo(); i.m_Name = m_State; return i; }
		public float GetLayerWeight(int layerIndex) { return layerIndex == 0 ? 1f : 0f; }
		public void SetLayerWeight(int layerIndex, float weight) { }
		public void Rebind() { m_Params.Clear(); m_State = null; }
		public void Update(float deltaTime) { }
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public sealed class AnimationState
	{
		public string name { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float length { get; internal set; }
		public WrapMode wrapMode { get; set; }
		public AnimationClip clip { get; internal set; }
	}
	/// <summary>Legacy animation: keeps clips and the last state played.</summary>
	public sealed class Animation : Behaviour, System.Collections.IEnumerable
	{
		[NonSerialized] readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		[NonSerialized] string m_Playing;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return m_Playing != null; } }
		public AnimationState this[string name] { get { AnimationState s; return m_States.TryGetValue(name, out s) ? s : null; } }
		public void AddClip(AnimationClip c, string newName) { AnimationState s = new AnimationState(); s.name = newName; s.clip = c; s.length = c != null ? c.length : 0f; m_States[newName] = s; }
		public bool Play() { m_Playing = clip != null ? clip.name : null; return m_Playing != null; }
		public bool Play(string animation) { if (!m_States.ContainsKey(animation) && (clip == null || clip.name != animation)) return false; m_Playing = animation; return true; }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public bool IsPlaying(string name) { return m_Playing == name; }
		public void Stop() { m_Playing = null; }
		public void Stop(string name) { if (m_Playing == name) m_Playing = null; }
		public System.Collections.IEnumerator GetEnumerator() { return m_States.Values.GetEnumerator(); }
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

	/// <summary>Keeps its settings and the particles set on it; nothing is simulated.</summary>
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			public Color32 startColor { get; set; }
			public float startSize { get; set; }
			public Vector3 rotation3D { get; set; }
			public float rotation { get; set; }
		}
		public struct MinMaxCurve
		{
			public float constant { get; set; }
			public MinMaxCurve(float constant) : this() { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
		public struct MinMaxGradient
		{
			public Color color { get; set; }
			public MinMaxGradient(Color color) : this() { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
		[Serializable]
		internal class Settings
		{
			public float duration = 5f, startDelay, simulationSpeed = 1f;
			public bool loop = true, playOnAwake = true;
			public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, rateOverTime = 10f;
			public MinMaxGradient startColor = Color.white;
			public int maxParticles = 1000;
			public bool emissionEnabled = true;
			public ParticleSystemSimulationSpace simulationSpace;
		}
		public struct MainModule
		{
			internal Settings s;
			public float duration { get { return s.duration; } set { s.duration = value; } }
			public bool loop { get { return s.loop; } set { s.loop = value; } }
			public bool playOnAwake { get { return s.playOnAwake; } set { s.playOnAwake = value; } }
			public MinMaxCurve startLifetime { get { return s.startLifetime; } set { s.startLifetime = value; } }
			public MinMaxCurve startSpeed { get { return s.startSpeed; } set { s.startSpeed = value; } }
			public MinMaxCurve startSize { get { return s.startSize; } set { s.startSize = value; } }
			public MinMaxGradient startColor { get { return s.startColor; } set { s.startColor = value; } }
			public float startDelayConstant { get { return s.startDelay; } set { s.startDelay = value; } }
			public float simulationSpeed { get { return s.simulationSpeed; } set { s.simulationSpeed = value; } }
			public int maxParticles { get { return s.maxParticles; } set { s.maxParticles = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return s.simulationSpace; } set { s.simulationSpace = value; } }
		}
		public struct EmissionModule
		{
			internal Settings s;
			public bool enabled { get { return s.emissionEnabled; } set { s.emissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get { return s.rateOverTime; } set { s.rateOverTime = value; } }
		}

		Settings m_Settings = new Settings();
		[NonSerialized] Particle[] m_Particles = new Particle[0];
		[NonSerialized] bool m_Playing, m_Paused;

		public MainModule main { get { MainModule m = new MainModule(); m.s = m_Settings; return m; } }
		public EmissionModule emission { get { EmissionModule m = new EmissionModule(); m.s = m_Settings; return m; } }
		[Obsolete] public int maxParticles { get { return m_Settings.maxParticles; } set { m_Settings.maxParticles = value; } }
		[Obsolete] public float startLifetime { get { return m_Settings.startLifetime.constant; } set { m_Settings.startLifetime = value; } }
		[Obsolete] public float startSpeed { get { return m_Settings.startSpeed.constant; } set { m_Settings.startSpeed = value; } }
		[Obsolete] public float startSize { get { return m_Settings.startSize.constant; } set { m_Settings.startSize = value; } }
		[Obsolete] public Color startColor { get { return m_Settings.startColor.color; } set { m_Settings.startColor = value; } }
		[Obsolete] public bool loop { get { return m_Settings.loop; } set { m_Settings.loop = value; } }
		[Obsolete] public float playbackSpeed { get { return m_Settings.simulationSpeed; } set { m_Settings.simulationSpeed = value; } }
		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { return !m_Playing; } }
		public bool isEmitting { get { return m_Playing && !m_Paused; } }
		public int particleCount { get { return m_Particles.Length; } }
		public float time { get; set; }

		IEnumerable<ParticleSystem> Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_Playing = true; p.m_Paused = false; } }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem p in Tree(withChildren)) { p.m_Playing = false; p.m_Paused = false; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.m_Particles = new Particle[0]; }
		}
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) if (p.m_Playing) p.m_Paused = true; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.m_Particles = new Particle[0]; }
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren, bool restart) { time = t; }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) if (p.m_Playing || p.m_Particles.Length > 0) return true; return false; }
		/// <summary>Adds count default particles (up to maxParticles).</summary>
		public void Emit(int count)
		{
			int n = Math.Min(m_Particles.Length + count, m_Settings.maxParticles);
			Array.Resize(ref m_Particles, Math.Max(n, m_Particles.Length));
		}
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
		public void SetParticles(Particle[] particles) { SetParticles(particles, particles.Length); }
	}
	public sealed class ParticleSystemRenderer : Renderer { }

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool overrideSorting { get; set; }
		public bool pixelPerfect { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;
		public bool isRootCanvas { get { Transform p = transform.parent; return p == null || p.GetComponentInParent(typeof(Canvas)) == null; } }
		public Canvas rootCanvas { get { Canvas r = this; for (Transform t = transform.parent; t != null; t = t.parent) { Canvas c = t.GetComponent<Canvas>(); if (c != null) r = c; } return r; } }
		public static void ForceUpdateCanvases() { }
	}
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}
