// Stand-in for UnityEngine (Unity engine core): Time, Debug, Application, Screen, Input, PlayerPrefs, SystemInfo, Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, WP8Player = 21, WP = 21, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Time
	{
		internal static int s_FrameCount;
		internal static float s_Time, s_UnscaledTime, s_FixedTime, s_LevelLoadTime;
		internal static bool s_InFixedUpdate;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;

		public static int frameCount { get { return s_FrameCount; } }
		public static float time { get { return s_InFixedUpdate ? s_FixedTime : s_Time; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float fixedTime { get { return s_FixedTime; } }
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
		/// <summary>The frame clock: every frame lasts Player.FrameSeconds of real time.</summary>
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static float unscaledDeltaTime { get { return Player.FrameSeconds; } }
		public static float deltaTime { get { return s_InFixedUpdate ? s_FixedDeltaTime : Player.FrameSeconds * s_TimeScale; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = Mathf.Max(value, 0.0001f); } }
		public static float fixedUnscaledDeltaTime { get { return s_FixedDeltaTime; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Mathf.Max(0f, value); } }
		public static float maximumDeltaTime { get; set; }

		internal static void Reset()
		{
			s_FrameCount = 0; s_Time = 0f; s_UnscaledTime = 0f; s_FixedTime = 0f; s_LevelLoadTime = 0f;
			s_TimeScale = 1f; s_FixedDeltaTime = 0.02f; s_InFixedUpdate = false;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static bool developerConsoleVisible { get; set; }

		static void Write(LogType type, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			string line = type == LogType.Log ? text : (type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ") + text;
			if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(line);
			else Console.Error.WriteLine(line);
			Application.RaiseLog(text, type == LogType.Exception ? text : "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
		public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args), context); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args), context); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
		/// <summary>Scene-view drawing: nothing is drawn here.</summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
		public static void Break() { }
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
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return s_Platform == RuntimePlatform.Android || s_Platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isPlaying { get { return true; } }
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
		public static string productName = "Game";
		public static string companyName = "DefaultCompany";
		public static string unityVersion { get { return "stand-in"; } }
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		public static bool isFocused { get { return true; } }

		public static void Quit() { Player.s_QuitRequested = true; }
		public static void Quit(int exitCode) { Player.s_QuitRequested = true; }
		/// <summary>Nothing is opened here: the URL is logged and kept.</summary>
		public static string lastOpenedURL;
		public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static float dpi = 96f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static bool fullScreen = true;
		public static ScreenOrientation orientation = ScreenOrientation.Landscape;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
		public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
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
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString(); } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public TouchType type { get; set; }
		public float pressure { get; set; }
		public float radius { get; set; }
	}

	/// <summary>No device is attached: everything reads "nothing pressed" unless a test sets the state with the Set* members.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static readonly List<Touch> s_Touches = new List<Touch>();

		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		public static bool mousePresent { get; set; }
		public static bool touchSupported { get; set; }
		public static bool multiTouchEnabled { get; set; }
		public static bool simulateMouseWithTouches { get; set; }

		// ---- stub-only setters for tests ----
		/// <summary>Presses (true) or releases (false) a key: "down"/"up" read true until the end of the next frame.</summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed) { if (s_Held.Add(key)) s_Down.Add(key); }
			else if (s_Held.Remove(key)) s_Up.Add(key);
		}
		public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }
		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
		public static void SetTouches(params Touch[] touches) { s_Touches.Clear(); s_Touches.AddRange(touches); }
		internal static void EndFrame() { s_Down.Clear(); s_Up.Clear(); }
		internal static void Reset() { s_Held.Clear(); EndFrame(); s_Axes.Clear(); s_Touches.Clear(); mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero; }

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return s_Held.Count > 0; } }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }
		public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch[] touches { get { return s_Touches.ToArray(); } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
	}

	/// <summary>In memory, backed by PlayerPrefs.json in persistentDataPath (written on every change).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_Values;
		static string s_File;

		static Dictionary<string, JsonElement> Values()
		{
			string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
			if (s_Values == null || s_File != file)
			{
				s_File = file;
				s_Values = new Dictionary<string, JsonElement>();
				if (File.Exists(file))
					s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) ?? s_Values;
			}
			return s_Values;
		}
		static void Set(string key, object v) { Values()[key] = JsonSerializer.SerializeToElement(v); Save(); }
		internal static void Forget() { s_Values = null; s_File = null; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			JsonElement e; int i;
			return Values().TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out i) ? i : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			JsonElement e;
			return Values().TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			JsonElement e;
			return Values().TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}
		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values().Remove(key)) Save(); }
		public static void DeleteAll() { Values().Clear(); Save(); }
		public static void Save()
		{
			Dictionary<string, JsonElement> v = Values();
			File.WriteAllText(s_File, JsonSerializer.Serialize(v));
		}
	}

	/// <summary>Scene-view drawing: values are kept, nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	/// <summary>Immediate-mode GUI: no OnGUI pass runs here, nothing is drawn and no button is ever pressed.</summary>
	public static class GUILayout
	{
		public static void Label(string text) { }
		public static bool Button(string text) { return false; }
		public static void Space(float pixels) { }
	}

	/// <summary>Immediate-mode drawing: nothing is drawn.</summary>
	public static class GL
	{
		public const int LINES = 1, TRIANGLES = 4, QUADS = 7, LINE_STRIP = 2, TRIANGLE_STRIP = 5;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(Color c) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
	}

	[Serializable]
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
		public static Matrix4x4 identity { get { Matrix4x4 m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1f; return m; } }
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 x = q * new Vector3(s.x, 0f, 0f), y = q * new Vector3(0f, s.y, 0f), z = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = x.x; m.m10 = x.y; m.m20 = x.z; m.m01 = y.x; m.m11 = y.y; m.m21 = y.z; m.m02 = z.x; m.m12 = z.y; m.m22 = z.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z; m.m33 = 1f;
			return m;
		}
		public Vector3 MultiplyPoint(Vector3 p) { return MultiplyPoint3x4(p); }
		public Vector3 MultiplyPoint3x4(Vector3 p) { return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23); }
		public Vector3 MultiplyVector(Vector3 v) { return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z); }
	}
}
