/*
 * Loads the map and small test scenes through Load, which boots, registers a Lua function that
 * prints each SendMsgToLua message with a "toLua" prefix, then loads and starts the scene. Told
 * counts those printed lines in the log, so tests can assert how often the game told Lua of an
 * event. Input is driven through Host.Program.Type and TouchScreen. The last test loads every test
 * scene in turn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Player = UnityEngine.Player;

namespace Program.Tests
{
	[Collection("Game")]
	public class MapTests
	{
		/// <summary>Boots, lets Lua print the messages the game sends it, and loads a scene as Lua's LoadScene/StartScene do.</summary>
		static void Load(string scene)
		{
			TestBoot.Boot();
			// Printed lines land in TestBoot.Log as "toLua msg arg", which is the form Told
			// searches for.
			Host.Program.Lua("ForLuaHelper.AddLuaFuncForC(function(msg, arg) print('toLua ' .. msg .. ' ' .. tostring(arg)) end, 'SendMsgToLua')");
			LuaToCHelper.LoadScene(scene);
			LuaToCHelper.StartScene();
			Steps(3);
		}

		static void Steps(int frames)
		{
			for (int i = 0; i < frames; i++) Player.Step();
		}

		static int Told(string line)
		{
			// Matching uses Contains over the whole log, so counts are cumulative across the test
			// and also include longer lines that start with the same text.
			lock (TestBoot.Log) return TestBoot.Log.FindAll(l => l.Contains("toLua " + line)).Count;
		}

		[Fact]
		public void TheCarouselStepsOneHeroAndTellsLua()
		{
			Load(Host.Scenes.Map);
			// One frame after MoveStart, Lua is told that hero4 ended in front.
			Host.Program.Lua("AlterWheel.MoveStart(UnityEngine.GameObject.Find('Wheel'):GetComponent('Wheel'))");
			Player.Step();
			Assert.Equal(1, Told("HeroSlideEnd hero4"));

			// After an up slide and a down slide of 0.2 each, and 20 frames, hero4 has started
			// sliding once, hero5 has ended in front once, and the wheel's degree is 80.
			Host.Program.Lua("AlterWheel.UpwardSlide(0.2) AlterWheel.DownSlide(0.2)");
			Steps(20);
			Assert.Equal(1, Told("HeroSlideStart hero4"));
			Assert.Equal(1, Told("HeroSlideEnd hero5"));
			Assert.Equal(80f, GameObject.Find("Wheel").GetComponent<Wheel>().degree);
		}

		[Fact]
		public void ACarouselRefreshShowsTheFrontHeroThatSlidesHid()
		{
			Load(Host.Scenes.Map);
			Host.Program.Lua("w = UnityEngine.GameObject.Find('Wheel'):GetComponent('Wheel') AlterWheel.MoveStart(w)");
			Player.Step();
			// Five steps turn hero4 beyond 90°, hidden; a refresh brings it back to the front.
			for (int i = 0; i < 5; i++)
			{
				Host.Program.Lua("AlterWheel.UpwardSlide(0.05)");
				Steps(6);
			}
			Wheel wheel = GameObject.Find("Wheel").GetComponent<Wheel>();
			Assert.False(wheel.transform.GetChild(3).gameObject.activeSelf);
			Host.Program.Lua("AlterWheel.MoveStart(w)");
			Player.Step();
			Assert.Equal("hero4", wheel.atImage.name);
			Assert.True(wheel.atImage.gameObject.activeSelf);
		}

		[Fact]
		public void TheMapButtonMovesTheCameraToTheChapterAndBack()
		{
			Load(Host.Scenes.Map);
			Camera camera = Camera.main;

			// 70 frames let the camera path end; at the chapter the field of view is 30 and the
			// rig is at (0,10,-10).
			Assert.True(TouchScreen.Tap("MapButton"));
			Steps(70);
			Assert.Equal(1, Told("DoPathMoveEnd CameraRig"));
			Assert.Equal(30f, camera.fieldOfView, 3);
			Assert.Equal(new Vector3(0, 10, -10), GameObject.Find("CameraRig").transform.position);

			TouchScreen.Tap("MapButton");
			Steps(70);
			// The count is cumulative, so 2 means one more path end, for the move back to a field
			// of view of 60 at (0,0,-30).
			Assert.Equal(2, Told("DoPathMoveEnd CameraRig"));
			Assert.Equal(60f, camera.fieldOfView, 3);
			Assert.Equal(new Vector3(0, 0, -30), GameObject.Find("CameraRig").transform.position);
		}

		[Fact]
		public void AKeyPlaysTheTestPathForward()
		{
			Load("TestDOPath");
			// Pressing U, then 130 frames, leaves the path object at (4,0,0).
			Host.Program.Type("key U");
			Steps(130);
			Assert.Equal(new Vector3(4, 0, 0), GameObject.Find("TestDOPath").transform.position);
		}

		[Fact]
		public void ALeftClickSendsTempTestToTheGroundUnderTheCursorAndATapTurnsItToItsTarget()
		{
			Load("TempTest");
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(400, 300, 0));
			// Intersects the ray with the plane y=0: t is origin.y divided by -direction.y, so a
			// ray from height 10 going down at 0.5 per unit reaches the ground at t=20.
			Vector3 point = ray.origin + ray.direction * (ray.origin.y / -ray.direction.y);

			Host.Program.Type("mouse 0 400,300");
			Steps(240);
			Transform tempTest = GameObject.Find("TempTest").transform;
			Assert.True(Vector3.Distance(point, tempTest.position) < 0.01f);

			// Tapped twice, it faces its target; a click beside the ground sends it nowhere.
			for (int i = 0; i < 2; i++)
			{
				// Typing the object's name taps it; after each of the two taps it faces Target.
				Host.Program.Type("TempTest");
				Assert.True(Vector3.Angle(GameObject.Find("Target").transform.position - point, tempTest.forward) < 0.1f);
			}
			Host.Program.Type("mouse 0 0,0");
			Steps(60);
			Assert.True(Vector3.Distance(point, tempTest.position) < 0.01f);
		}

		[Fact]
		public void AUIElementDraggedOffItselfFollowsThePointer()
		{
			Load("XZcheshi");
			// Drags the UI element to the world point (2,1,0) and expects it there.
			Host.Program.Type("drag XZcheshi 2,1,0");
			Assert.True(Vector3.Distance(new Vector3(2, 1, 0), GameObject.Find("XZcheshi").transform.position) < 0.01f);
		}

		[Fact]
		public void TheVideoTestsPlayTheSecondClipAndOnAndroidTheVideoInThePackage()
		{
			Load("VideoTest");
			Steps(200);
			UnityEngine.Video.VideoPlayer video = GameObject.Find("VideoTest").GetComponent<UnityEngine.Video.VideoPlayer>();
			Assert.Equal("section2", video.clip.name);
			Assert.True(video.isPlaying);

			// The platform is static, so the finally block restores it after forcing Android.
			RuntimePlatform platform = Application.platform;
			try
			{
				Application.platform = RuntimePlatform.Android;
				Player.LoadScene("VideoTest2");
				Steps(2);
				Assert.Equal("jar:file://" + Application.dataPath + "!/assets/3.ogv", GameObject.Find("VideoPlayer").GetComponent<UnityEngine.Video.VideoPlayer>().url);
			}
			finally
			{
				Application.platform = platform;
			}
		}

		[Fact]
		public void TheTestScenesBuildAndRun()
		{
			TestBoot.Boot();
			foreach (string scene in Host.Scenes.TestScenes)
			{
				Player.LoadScene(scene);
				Steps(3);
				// Each test scene must contain an object named like the scene, and no scene may
				// throw during its 3 frames.
				Assert.NotNull(GameObject.Find(scene));
			}
			Assert.False(TestBoot.Thrown());
		}
	}
}
