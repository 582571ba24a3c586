// Stand-in for UnityEngine (Unity engine core): Time, Debug, Application, Screen, Input (keys, mouse and touches that the host or a test plays), SystemInfo, Gizmos, GUILayout (a button is pressed only when GUILayout.Press names it).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 21 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { English, French, German, Japanese, Korean, Russian, Spanish, ChineseSimplified, ChineseTraditional, Unknown }
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Time
	{
		internal static int s_FrameCount;
		internal static float s_Time, s_UnscaledTime, s_FixedTime, s_LevelLoadTime;
		internal static bool s_InFixedUpdate;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;

		public static int frameCount { get { return s_FrameCount; } }
		public static float time { get { return s_InFixedUpdate ? s_FixedTime : s_Time; } }
		/// <summary>The frame clock: every frame lasts Player.FrameSeconds of real time.</summary>
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static float deltaTime { get { return s_InFixedUpdate ? s_FixedDeltaTime : Player.FrameSeconds * s_TimeScale; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = Mathf.Max(value, 0.0001f); } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Mathf.Max(0f, value); } }

		internal static void Reset()
		{
			s_FrameCount = 0; s_Time = 0f; s_UnscaledTime = 0f; s_FixedTime = 0f; s_LevelLoadTime = 0f;
			s_TimeScale = 1f; s_FixedDeltaTime = 0.02f; s_InFixedUpdate = false;
		}
	}

	public static class Debug
	{
		static void Write(LogType type, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			string line = type == LogType.Log ? text : (type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ") + text;
			if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(line);
			else Console.Error.WriteLine(line);
			Application.RaiseLog(text, type == LogType.Exception ? text : "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		/// <summary>Every Debug.Log* line, as Unity reports it.</summary>
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback cb = logMessageReceived;
			if (cb != null) cb(condition, stackTrace, type);
		}

		static string s_DataPath, s_PersistentDataPath, s_TemporaryCachePath;
		/// <summary>Default: the full path of ./Assets; the host or a test may set it.</summary>
		public static string dataPath
		{
			get { return s_DataPath ?? Path.GetFullPath("Assets").Replace('\\', '/'); }
			set { s_DataPath = value == null ? null : Path.GetFullPath(value).Replace('\\', '/'); }
		}
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
		/// <summary>Default: a writable folder under the temp dir; the host or a test may set it.</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = s_PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin", "persistent").Replace('\\', '/');
				Directory.CreateDirectory(p);
				return p;
			}
			set { s_PersistentDataPath = value == null ? null : Path.GetFullPath(value).Replace('\\', '/'); }
		}
		public static string temporaryCachePath
		{
			get
			{
				string p = s_TemporaryCachePath ?? Path.Combine(Path.GetTempPath(), "unity-standin", "cache").Replace('\\', '/');
				Directory.CreateDirectory(p);
				return p;
			}
			set { s_TemporaryCachePath = value; }
		}

		static RuntimePlatform s_Platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		/// <summary>The desktop player this runs as; settable for tests.</summary>
		public static RuntimePlatform platform { get { return s_Platform; } set { s_Platform = value; } }
		static NetworkReachability s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>A desktop host on a local network (its servers are loopback stand-ins); settable for tests.</summary>
		public static NetworkReachability internetReachability { get { return s_Reachability; } set { s_Reachability = value; } }
		static SystemLanguage s_Language = LanguageOf(System.Globalization.CultureInfo.CurrentUICulture.Name);
		public static SystemLanguage systemLanguage { get { return s_Language; } set { s_Language = value; } }
		static SystemLanguage LanguageOf(string culture)
		{
			if (culture.StartsWith("zh")) return culture.Contains("TW") || culture.Contains("HK") || culture.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
			if (culture.StartsWith("en") || culture.Length == 0) return SystemLanguage.English;
			if (culture.StartsWith("ja")) return SystemLanguage.Japanese;
			if (culture.StartsWith("ko")) return SystemLanguage.Korean;
			if (culture.StartsWith("fr")) return SystemLanguage.French;
			if (culture.StartsWith("de")) return SystemLanguage.German;
			if (culture.StartsWith("ru")) return SystemLanguage.Russian;
			if (culture.StartsWith("es")) return SystemLanguage.Spanish;
			return SystemLanguage.Unknown;
		}

		/// <summary>Player settings: Unity's defaults for a new project, settable by the host.</summary>
		public static string version = "1.0";
		public static string identifier = "com.DefaultCompany.Game";
		public static int targetFrameRate = -1;
		public static bool runInBackground;

		public static void Quit() { Player.s_QuitRequested = true; }
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		static string s_Id;
		/// <summary>A stable id of this machine (hash of machine and user name); settable for tests.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_Id == null)
				{
					byte[] h = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					s_Id = Convert.ToHexString(h).ToLowerInvariant();
				}
				return s_Id;
			}
			set { s_Id = value; }
		}
	}

	public enum TouchPhase { Began = 0, Moved = 1 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>No device is attached: everything reads "nothing pressed" until the host or a test plays input (stub-only SetKey, SetTouches, Play).</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static readonly List<Touch> s_Touches = new List<Touch>();
		static readonly Queue<Action> s_Frames = new Queue<Action>();

		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		internal static void BeginFrame() { if (s_Frames.Count > 0) s_Frames.Dequeue()(); }
		internal static void EndFrame() { s_Down.Clear(); s_Up.Clear(); }
		internal static void Reset() { s_Held.Clear(); EndFrame(); s_Axes.Clear(); s_Touches.Clear(); s_Frames.Clear(); mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero; }

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		/// <summary>Stub-only: a key (or mouse button) goes down or up; the frame that follows sees the change.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down ? s_Held.Add(key) : s_Held.Remove(key)) (down ? s_Down : s_Up).Add(key);
		}
		/// <summary>Stub-only: the touches on the screen from now on (none: the finger is lifted). The first one also drives the mouse, as on a phone.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			s_Touches.Clear(); s_Touches.AddRange(touches);
			if (touches.Length > 0) mousePosition = touches[0].position;
			SetKey(KeyCode.Mouse0, touches.Length > 0);
		}
		/// <summary>Stub-only: a gesture over frames; each action runs at the start of one of the next frames, after those played before.</summary>
		public static void Play(params Action[] frames) { foreach (Action frame in frames) s_Frames.Enqueue(frame); }
	}

	public enum KeyCode
	{
		Alpha0 = 48,
		I = 105, O = 111, P = 112, U = 117, 		F1 = 282, F2 = 283, F5 = 286, F6 = 287,
		RightAlt = 307,
		Mouse0 = 323
	}

	/// <summary>Scene-view drawing: values are kept, nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	/// <summary>Immediate-mode GUI: the OnGUI pass runs each frame, nothing is drawn, and a button is pressed only when Press names it.</summary>
	public static class GUILayout
	{
		static string s_Pressed;
		/// <summary>Stub-only: the button with this text reports one click in the next OnGUI pass.</summary>
		public static void Press(string text) { s_Pressed = text; }
		public static void Label(string text) { }
		public static bool Button(string text)
		{
			if (text != s_Pressed) return false;
			s_Pressed = null;
			return true;
		}
		public static void Space(float pixels) { }
	}

	[Serializable]
	public struct Matrix4x4
	{
		public float m00, m10, m20, m01, m11, m21, m02, m12, m22, m03, m13, m23;
		public Vector3 MultiplyPoint3x4(Vector3 p) { return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23); }
		public Vector3 MultiplyVector(Vector3 v) { return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z); }
	}
}
