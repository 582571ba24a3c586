// Stand-in for UnityEngine.SceneManagement: scenes are builders the host registers with Player.RegisterScene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly int m_Handle;
		internal Scene(int handle) { m_Handle = handle; }
		public int handle { get { return m_Handle; } }
		public override bool Equals(object o) { return o is Scene && ((Scene)o).m_Handle == m_Handle; }
		public override int GetHashCode() { return m_Handle; }
	}

	public static class SceneManager
	{
		internal class Record { public int handle; public string name; public int buildIndex; public bool loaded; }

		static readonly List<KeyValuePair<string, Action>> s_Builders = new List<KeyValuePair<string, Action>>();
		static readonly List<Record> s_Scenes = new List<Record>();
		static int s_NextHandle = 1;
		static readonly List<Action> s_Pending = new List<Action>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		internal static Record Find(int handle) { return s_Scenes.Find(r => r.handle == handle); }
		internal static void Register(string name, Action build)
		{
			int i = s_Builders.FindIndex(kv => kv.Key == name);
			if (i >= 0) s_Builders[i] = new KeyValuePair<string, Action>(name, build);
			else s_Builders.Add(new KeyValuePair<string, Action>(name, build));
		}
		internal static void Reset()
		{
			s_Scenes.Clear(); s_Pending.Clear();
			World.s_ActiveScene = 0;
		}

		public static int sceneCount { get { return s_Scenes.FindAll(r => r.loaded).Count; } }
		public static Scene GetSceneByName(string name)
		{
			Record r = s_Scenes.Find(x => x.loaded && x.name == name);
			return new Scene(r == null ? 0 : r.handle);
		}

		/// <summary>As in Unity, the load happens at the end of the current frame.</summary>
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { s_Pending.Add(() => LoadNow(sceneName, mode, null)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (IndexOf(sceneName) < 0) { NotInBuild(sceneName); return null; }
			AsyncOperation op = new AsyncOperation();
			// Progress starts at 0.9 in this stub, and the load runs whole in the next
			// end-of-frame pass once allowSceneActivation is true. In Unity, progress climbs
			// toward 0.9 while the scene loads in the background.
			op.m_Progress = 0.9f;
			Action step = null;
			step = () => { if (op.allowSceneActivation) LoadNow(sceneName, mode, op); else s_Pending.Add(step); };
			s_Pending.Add(step);
			return op;
		}
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			Record r = Find(scene.handle);
			if (r == null || !r.loaded || sceneCount <= 1) { Debug.LogError("Unloading the last loaded scene or an invalid scene is not supported"); return null; }
			AsyncOperation op = new AsyncOperation();
			s_Pending.Add(() =>
			{
				World.DestroyAll(g => g.m_Scene == r.handle);
				r.loaded = false;
				if (World.s_ActiveScene == r.handle) World.s_ActiveScene = s_Scenes.Find(x => x.loaded).handle;
				Action<Scene> u = sceneUnloaded;
				if (u != null) u(scene);
				op.Finish();
			});
			return op;
		}

		static int IndexOf(string name) { return s_Builders.FindIndex(kv => kv.Key == name); }
		static void NotInBuild(string name)
		{
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
		}
		internal static void RunPending()
		{
			if (s_Pending.Count == 0) return;
			Action[] todo = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (Action a in todo) a();
		}
		internal static void LoadNow(string name, LoadSceneMode mode, AsyncOperation op)
		{
			int index = IndexOf(name);
			if (index < 0) { NotInBuild(name); return; }
			if (mode == LoadSceneMode.Single)
			{
				World.DestroyAll(g => !g.m_DontDestroyOnLoad);
				foreach (Record old in s_Scenes.ToArray())
					if (old.loaded)
					{
						old.loaded = false;
						Action<Scene> u = sceneUnloaded;
						if (u != null) u(new Scene(old.handle));
					}
				foreach (Transform t in World.Roots()) t.m_GameObject.m_Scene = -1;
			}
			Record r = new Record();
			r.handle = s_NextHandle++; r.name = name; r.buildIndex = index; r.loaded = true;
			s_Scenes.Add(r);
			int previous = World.s_ActiveScene;
			World.s_ActiveScene = r.handle;
			Time.s_LevelLoadTime = Time.s_Time;
			try { s_Builders[index].Value(); }
			finally
			{
				if (mode == LoadSceneMode.Additive && Find(previous) != null && Find(previous).loaded) World.s_ActiveScene = previous;
			}
			if (op != null) op.Finish();
			Action<Scene, LoadSceneMode> c = sceneLoaded;
			if (c != null) c(new Scene(r.handle), mode);
		}
	}
}
