// Stand-in for the Unity player's frame loop (stub-only API for the host and the tests): scenes, frames, reset.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Plays the Unity player's part. A scene is a builder that the host registers by name (build index =
	/// registration order). Step() runs one frame of Player.FrameSeconds: the input played for it, FixedUpdate and the trigger messages (at Time.fixedDeltaTime),
	/// Start of new behaviours, Update, due Invokes, coroutines, the Updated event, LateUpdate, OnGUI, end-of-frame
	/// coroutines, pending destroys, then a requested scene load.
	/// </summary>
	public static class Player
	{
		public const float FrameSeconds = 1f / 60f;
		internal static bool s_QuitRequested;
		/// <summary>True once Application.Quit was called.</summary>
		public static bool QuitRequested { get { return s_QuitRequested; } }
		/// <summary>Raised each frame after Update, Invokes and coroutines, before LateUpdate (for other stand-ins' tickers).</summary>
		public static event Action Updated;
		/// <summary>Raised by Reset() after the world was cleared (for other stand-ins to drop their state).</summary>
		public static event Action Resetting;

		/// <summary>Unity's runtime knows the legacy code pages (zip entry names are IBM437).</summary>
		static Player() { System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance); }

		public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }
		/// <summary>Loads a registered scene now (single mode).</summary>
		public static void LoadScene(string name) { SceneManager.LoadNow(name, LoadSceneMode.Single, null); }

		public static void Step()
		{
			Input.BeginFrame();
			Time.s_FrameCount++;
			Time.s_UnscaledTime += FrameSeconds;
			Time.s_Time += FrameSeconds * Time.timeScale;
			Time.s_InFixedUpdate = true;
			try
			{
				while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time)
				{
					Time.s_FixedTime += Time.fixedDeltaTime;
					World.RunMessage("FixedUpdate");
					Physics.Step();
				}
			}
			finally { Time.s_InFixedUpdate = false; }
			World.RunStarts();
			World.RunMessage("Update");
			World.RunInvokes();
			World.RunCoroutines(false);
			Action u = Updated;
			if (u != null) u();
			World.RunMessage("LateUpdate");
			World.RunMessage("OnGUI");
			World.RunCoroutines(true);
			World.RunDestroys();
			SceneManager.RunPending();
			Input.EndFrame();
		}

		/// <summary>Destroys every object, clears coroutines, invokes, loaded assets and input, resets Time and the quit flag.</summary>
		public static void Reset()
		{
			World.Clear();
			SceneManager.Reset();
			Resources.Forget();
			AssetBundle.Forget();
			Physics.Forget();
			Input.Reset();
			Time.Reset();
			s_QuitRequested = false;
			Action r = Resetting;
			if (r != null) r();
		}
	}
}
