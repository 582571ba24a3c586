// The start: plays the Unity player's part. It registers the game's scenes, loads the boot scene
// and runs frames until Application.Quit or the frame count given on the command line. A line typed
// on standard input names an active object, and the touch screen taps it; "drag A B" or "drag A x,y,z"
// drags object A onto object B or onto a point of the ground; "tap x,y,z" taps the ground there;
// "key K", "mouse N x,y [x,y]" and "touch x,y x,y" play a key, a mouse button and a finger on the
// screen; "gui Text" presses an OnGUI button; a line `lua <chunk>` runs the chunk in the game's Lua state.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using LuaFramework;

namespace Host
{
    /// <summary>
    /// The scenes of the game: a scene is the list of root objects and components it holds.
    /// </summary>
    public static class Scenes
    {
        public const string Boot = "Main";
        public const string Battle = "Battle";
        public const string Map = "Map";
        /// <summary>The scenes that try out single scripts, each named by its script.</summary>
        public static readonly string[] TestScenes = { "TempTest", "TestDOPath", "TestUpde", "HeroMoveTest", "VideoTest", "VideoTest2", "XZcheshi", "WordPos", "TransformPos", "ElbenexText", "PlayerMoves", "TestScrollTest", "BattlePerformEditor", "Pay" };

        /// <summary>
        /// Reads the settings from the environment: PROGRAM_DATA_PATH (Application.dataPath),
        /// PROGRAM_SAVE_PATH (Application.persistentDataPath), PROGRAM_CHECK_URL, PROGRAM_WEB_URL,
        /// PROGRAM_STREAM_URL, PROGRAM_CDK_URL and PROGRAM_PAY_URL (the servers of AppConst; by default a loopback port).
        /// </summary>
        public static void ApplySettings()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string value = Environment.GetEnvironmentVariable("PROGRAM_DATA_PATH");
            if (!string.IsNullOrEmpty(value)) Application.dataPath = value;
            value = Environment.GetEnvironmentVariable("PROGRAM_SAVE_PATH");
            if (!string.IsNullOrEmpty(value)) Application.persistentDataPath = value;
            AppConst.CheckUrl = Setting("PROGRAM_CHECK_URL", "http://127.0.0.1:8091/moc/version/");
            AppConst.WebUrl = Setting("PROGRAM_WEB_URL", "http://127.0.0.1:8091/moc/patch/");
            AppConst.StreamingAssetsUrl = Setting("PROGRAM_STREAM_URL", "http://127.0.0.1:8091/moc/stream/");
            AppConst.CdkUrl = Setting("PROGRAM_CDK_URL", "http://127.0.0.1:8092/moc/cdk/");
            AppConst.PayUrl = Setting("PROGRAM_PAY_URL", "http://127.0.0.1:8092/index.php/Home/");
        }

        static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static void Register()
        {
            Player.RegisterScene(Boot, delegate
            {
                new GameObject("Boot Camera").AddComponent<Camera>().tag = "MainCamera";
                GameObject gameManager = new GameObject("GameManager");
                gameManager.AddComponent<Main>();
                gameManager.AddComponent<CDKStartCoroutine>();
                GameObject startPanel = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Panels/StartPanel"));
                startPanel.name = "StartPanel";
            });
            Player.RegisterScene(Battle, delegate
            {
                // The camera above the ground, looking down (orthographic, as CameraController's pan reckons), and the Cinemachine objects that BattleGroundView looks up by name.
                GameObject camera = new GameObject("Main Camera");
                camera.tag = "MainCamera";
                camera.transform.position = new Vector3(0, 10, 0);
                camera.transform.eulerAngles = new Vector3(90, 0, 0);
                camera.AddComponent<Camera>().orthographic = true;
                camera.AddComponent<CameraController>();
                new GameObject("CMvcam1").AddComponent<Cinemachine.CinemachineVirtualCamera>();
                new GameObject("cameraCenter").AddComponent<Cinemachine.CinemachineTargetGroup>();
                // The map's ground, where a drag or a terrain tap finds its point (PlayerIdleState tests its layer).
                GameObject ground = new GameObject("Ground");
                ground.layer = 8;
                BoxCollider groundBox = ground.AddComponent<BoxCollider>();
                groundBox.center = new Vector3(0, -0.5f, 0);
                groundBox.size = new Vector3(1000, 1, 1000);
                // BattleGroundView sits on the BattleManager's object (BattleManagerExtensions.GetAllUnitView).
                GameObject battle = new GameObject("BattleManager");
                battle.AddComponent<BattleManager>();
                battle.AddComponent<BattleGroundView>();
            });
            Player.RegisterScene(Map, BuildMap);
            foreach (string name in TestScenes)
            {
                string scene = name;
                Player.RegisterScene(scene, delegate { BuildTestScene(scene); });
            }
        }

        static T Add<T>(string name, Transform parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return SyleRel.Extensions.TransformExtensions.GetOrAddComponent<T>(go.transform);
        }

        /// <summary>Points named name0, name1... under a new object of that name, at the given positions.</summary>
        static Transform Path(string name, params Vector3[] points)
        {
            Transform parent = new GameObject(name).transform;
            for (int i = 0; i < points.Length; i++) Add<Transform>(name + i, parent).position = points[i];
            return parent;
        }

        static Transform[] Children(Transform parent)
        {
            Transform[] children = new Transform[parent.childCount];
            for (int i = 0; i < children.Length; i++) children[i] = parent.GetChild(i);
            return children;
        }

        /// <summary>A hero walking its path on the map (HeroDoPath): the model with its Animator is its first child.</summary>
        static HeroDoPath MapHero(string name, Vector3 from)
        {
            HeroDoPath hero = Add<HeroDoPath>(name);
            Add<Animator>("model", hero.transform);
            hero.pathParent = Path(name + "Path", Vector3.zero, new Vector3(2, 0, 1), new Vector3(4, 0, 0));
            hero.pathParent.position = from;
            hero.moveTime = 1f;
            hero.maxWaitTime = 1f;
            hero.animTriggerName = HeroDoPath.AnimTriggerName.table;
            return hero;
        }

        /// <summary>
        /// The world map: the camera rig between the globe and the chapter view (MapCameraMove on the button
        /// "MapButton", TsfDoPath on the rig), the minimap (MapText, which finds "0" and "AudioListener"), the hero
        /// carousel "Wheel" of five portraits, a hero walking its path, the turning hero models and a chapter mark.
        /// </summary>
        static void BuildMap()
        {
            Add<EventSystem>("EventSystem");
            TsfDoPath rig = Add<TsfDoPath>("CameraRig");
            rig.allTsf = Children(Path("GlobePath", new Vector3(0, 0, -30), new Vector3(0, 5, -20), new Vector3(0, 10, -10)));
            rig.allTsfTwo = Children(Path("ChapterPath", new Vector3(0, 0, -30), new Vector3(0, 5, -20), new Vector3(0, 10, -10)));
            Camera mainCamera = Add<Camera>("Main Camera", rig.transform);
            mainCamera.tag = "MainCamera";
            Add<Transform>("AudioListener", mainCamera.transform);
            MapCameraMove cameraMove = Add<MapCameraMove>("MapButton");
            cameraMove.uiButton = cameraMove.gameObject.AddComponent<UnityEngine.UI.Button>();
            cameraMove.tsfDoPath = rig;
            cameraMove.moveTime = 1f;
            cameraMove.mainCamera = mainCamera;
            cameraMove.targetCamera = Add<Camera>("ChapterCamera");
            cameraMove.targetCamera.fieldOfView = 30f;
            cameraMove.targetCamera.enabled = false;
            cameraMove.targetRotate = Add<Transform>("ChapterView");
            cameraMove.targetRotate.localEulerAngles = new Vector3(30, 0, 0);

            Add<Transform>("0").position = new Vector3(2, 0, -3);
            MapText miniMap = Add<MapText>("MiniMap");
            miniMap.typeIcon = Add<RectTransform>("Icon", miniMap.transform);
            miniMap.map = Add<RectTransform>("Map", miniMap.transform);
            miniMap.cameraClampX = miniMap.cameraClampY = new Vector2(-10, 10);

            Wheel wheel = Add<Wheel>("Wheel");
            wheel.childSize = new Vector2(100, 100);
            for (int i = 1; i <= 5; i++)
            {
                Add<UnityEngine.UI.Image>("hero" + i, wheel.transform).sprite = Resources.Load<Sprite>("Atlases/CombatPanel/skill_hint");
            }

            MapHero("MapHero", new Vector3(-5, 0, 0));
            Transform globe = Add<Transform>("Globe");
            Add<HeroMouseRotate>("HeroShow");
            Add<WerRao>("HeroOrbit").prt = globe;
            MapChapterOnClick chapter = Add<MapChapterOnClick>("Chapter1");
            chapter.tsf1 = mainCamera.transform;
            chapter.tsf2 = globe;
        }

        /// <summary>
        /// A test scene: the object carrying its script (named by it), the fields a scene would set, and the
        /// objects the script looks up by name.
        /// </summary>
        static void BuildTestScene(string name)
        {
            Add<EventSystem>("EventSystem");
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            switch (name)
            {
                case "TempTest":
                    // Looking down on a ground, where a left click sends the object's NavMeshAgent; the screen's edges are beside it.
                    Camera.main.transform.position = new Vector3(0, 10, 0);
                    Camera.main.transform.eulerAngles = new Vector3(90, 0, 0);
                    Add<BoxCollider>("Ground").size = new Vector3(16, 0, 16);
                    TempTest tempTest = Add<TempTest>(name);
                    tempTest.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
                    tempTest.target = Add<Transform>("Target");
                    tempTest.target.position = new Vector3(4, 0, 4);
                    break;
                case "TestDOPath":
                    Add<TestDOPath>(name).allTsf = Children(Path("Path", new Vector3(0, 0, 0), new Vector3(2, 0, 2), new Vector3(4, 0, 0)));
                    break;
                case "TestUpde":
                    Add<TestUpde>(name);
                    Add<UnityEngine.UI.Image>("atHero_img");
                    foreach (string hero in new[] { "hero4", "hero5" })
                    {
                        Add<UnityEngine.UI.Image>("portrait", Add<RectTransform>("frame", Add<RectTransform>(hero))).sprite = Resources.Load<Sprite>("Atlases/CombatPanel/skill_hint");
                    }
                    break;
                case "HeroMoveTest":
                    HeroMoveTest heroMove = Add<HeroMoveTest>(name);
                    heroMove.button = heroMove.gameObject.AddComponent<UnityEngine.UI.Button>();
                    heroMove.allHeroDoPath = new[] { MapHero("hero1", new Vector3(0, 0, 0)), MapHero("hero2", new Vector3(0, 0, 3)) };
                    break;
                case "VideoTest":
                    VideoTest video = Add<VideoTest>(name);
                    video.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
                    video.movPath = "Videos";
                    video.movName1 = "section1";
                    video.movName2 = "section2";
                    break;
                case "VideoTest2":
                    Add<VideoTest2>(name).videoPlayer = Add<UnityEngine.Video.VideoPlayer>("VideoPlayer");
                    break;
                case "XZcheshi":
                    // A UI element on a canvas in the camera's space, 10 in front of it.
                    Camera.main.transform.position = new Vector3(0, 0, -10);
                    Add<XZcheshi>(name).gameObject.AddComponent<RectTransform>();
                    break;
                case "WordPos":
                case "TransformPos":
                    Transform parent = Add<Transform>("Parent");
                    parent.position = new Vector3(1, 2, 3);
                    GameObject child = new GameObject(name);
                    child.transform.SetParent(parent, false);
                    if (name == "WordPos") child.AddComponent<WordPos>();
                    else child.AddComponent<TransformPos>().tram = parent;
                    break;
                case "ElbenexText":
                    // The sit-down button, its auto-play button the first child.
                    Add<UnityEngine.UI.Button>("AutoPlay", Add<UnityEngine.UI.Button>("SitDown").transform);
                    Add<UnityEngine.UI.Scrollbar>(name).gameObject.AddComponent<ElbenexText>();
                    break;
                case "PlayerMoves":
                    PlayerMoves moves = Add<PlayerMoves>(name);
                    moves.collider = moves.gameObject.AddComponent<BoxCollider2D>();
                    break;
                case "TestScrollTest":
                    Add<TestScrollTest>(name).bar = Add<UnityEngine.UI.Scrollbar>("Scrollbar");
                    break;
                case "BattlePerformEditor":
                    // A unit (a model with its Animator) at each position; the editor panel hands in the skill it edits.
                    foreach (string pos in new[] { "hero_pos_1", "hero_pos_2" }) Add<Animator>("model", Add<Transform>("unit", Add<Transform>(pos)));
                    BattlePerformEditor.performData = new PerformData();
                    BattlePerformEditor.performData.ReadFromXML("strike");
                    Add<BattlePerformEditor>(name);
                    break;
                case "Pay":
                    new GameObject(name).AddComponent(System.Type.GetType("Facebook.Unity.Example.Pay, Program"));
                    break;
            }
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 1 && args[0] == "payment-server")
            {
                StandIns.PaymentServer server = StandIns.PaymentServer.Start(int.Parse(args[1], CultureInfo.InvariantCulture), args.Length > 2 ? args[2] : ".");
                Console.WriteLine("payment server: " + server.PayUrl + " and " + server.CdkUrl);
                Thread.Sleep(Timeout.Infinite);
            }
            if (args.Length == 3 && args[0] == "update-server")
            {
                StandIns.UpdateServer server = StandIns.UpdateServer.Start(int.Parse(args[1], CultureInfo.InvariantCulture), args[2]);
                Console.WriteLine("update server on " + server.Url + " serving " + args[2]);
                Thread.Sleep(Timeout.Infinite);
            }
            if (args.Length > 1 && args[0] == "socket-server")
            {
                Console.WriteLine("socket server on 127.0.0.1:" + StandIns.SocketServer.Start(int.Parse(args[1], CultureInfo.InvariantCulture)).Port);
                Thread.Sleep(Timeout.Infinite);
            }
            int frames = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : int.MaxValue;
            Scenes.ApplySettings();
            Scenes.Register();
            ConcurrentQueue<string> taps = new ConcurrentQueue<string>();
            Thread reader = new Thread(delegate ()
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0) taps.Enqueue(line.Trim());
                }
            });
            reader.IsBackground = true;
            reader.Start();

            Player.LoadScene(Scenes.Boot);
            Stopwatch clock = Stopwatch.StartNew();
            for (int frame = 0; frame < frames && !Player.QuitRequested; frame++)
            {
                string line;
                while (taps.TryDequeue(out line))
                {
                    Console.WriteLine(Type(line));
                }
                Player.Step();
                // The frames keep the player's pace, one every Player.FrameSeconds.
                int ahead = (int)((frame + 1) * Player.FrameSeconds * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0) Thread.Sleep(ahead);
            }
            Console.WriteLine(Player.QuitRequested ? "quit" : "stopped after " + frames + " frames");
            return 0;
        }

        static Vector3 Point(string xyz)
        {
            string[] v = xyz.Split(',');
            return new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), v.Length > 2 ? float.Parse(v[2], CultureInfo.InvariantCulture) : 0f);
        }

        /// <summary>
        /// Plays one typed line as the player's device and the Lua UI would, and says what came of it. Gestures
        /// over frames (keys, mouse, touch) are played by the frames that follow.
        /// </summary>
        public static string Type(string line)
        {
            if (line.StartsWith("lua "))
            {
                return Lua(line.Substring(4));
            }
            string[] words = line.Split(' ');
            if (words.Length == 3 && words[0] == "drag")
            {
                // "drag A B" drags object A onto object B, "drag A x,y,z" onto that point of the ground.
                bool taken = words[2].Contains(',') ? TouchScreen.Drag(words[1], Point(words[2])) : TouchScreen.Drag(words[1], words[2]);
                return taken ? "dragged " + words[1] : "nothing to drag named " + words[1];
            }
            if (words.Length == 2 && words[0] == "tap" && words[1].Contains(','))
            {
                // The Lua UI's ground touch: a tap on that point of the ground, posted on the battle.
                ForLuaHelper.SendMessageToC("TerrainClick", TouchScreen.At(Point(words[1])));
                return "tapped the ground at " + words[1];
            }
            if (words.Length == 2 && words[0] == "key")
            {
                KeyCode key;
                if (!Enum.TryParse(words[1], out key)) return "no key named " + words[1];
                Input.Play(delegate { Input.SetKey(key, true); }, delegate { Input.SetKey(key, false); });
                return "pressed " + key;
            }
            if (words.Length >= 3 && words[0] == "mouse")
            {
                // "mouse N x,y [x,y]": button N goes down at that screen point, moves to the second one, and is released.
                KeyCode button = KeyCode.Mouse0 + int.Parse(words[1], CultureInfo.InvariantCulture);
                Vector3 from = Point(words[2]), to = words.Length > 3 ? Point(words[3]) : from;
                Input.Play(delegate { Input.mousePosition = from; Input.SetKey(button, true); }, delegate { Input.mousePosition = to; }, delegate { Input.SetKey(button, false); });
                return "mouse " + words[1] + " from " + words[2];
            }
            if (words.Length == 3 && words[0] == "touch")
            {
                // "touch x,y x,y": one finger goes down at the first screen point, moves to the second, and lifts.
                Vector2 from = Point(words[1]), to = Point(words[2]);
                Input.Play(delegate { Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began }); },
                    delegate { Input.SetTouches(new Touch { position = to, phase = TouchPhase.Moved }); },
                    delegate { Input.SetTouches(); });
                return "touched " + words[1];
            }
            if (line.StartsWith("gui "))
            {
                GUILayout.Press(line.Substring(4));
                return "pressed " + line.Substring(4);
            }
            return TouchScreen.Tap(line) ? "tapped " + line : "nothing to tap named " + line;
        }

        /// <summary>
        /// Runs the chunk in the game's Lua state: its results, or the Lua error; the game goes on.
        /// </summary>
        public static string Lua(string chunk)
        {
            LuaManager lua = AppFacade.Instance.GetManager<LuaManager>(ManagerName.Lua);
            try
            {
                object[] loaded = lua.CallFunction("load", chunk, "=lua");
                LuaInterface.LuaFunction main = loaded[0] as LuaInterface.LuaFunction;
                if (main == null) return "lua error: " + loaded[1];
                object[] results = main.Call();
                main.Dispose();
                return results == null ? "lua done" : "lua: " + string.Join("\t", results);
            }
            catch (LuaInterface.LuaException e)
            {
                return "lua error: " + e.Message;
            }
            catch (NullReferenceException)
            {
                return "Lua has not started yet";
            }
        }
    }
}
