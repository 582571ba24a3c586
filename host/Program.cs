// The start: plays the Unity player's part. It registers the game's scenes, loads the boot scene
// and runs frames until Application.Quit or the frame count given on the command line. A line typed
// on standard input names an active object, and the touch screen taps it; "drag A B" or "drag A x,y,z"
// drags object A onto object B or onto a point of the ground; a line `lua <chunk>` runs the chunk in
// the game's Lua state.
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
                GameObject gameManager = new GameObject("GameManager");
                gameManager.AddComponent<Main>();
                gameManager.AddComponent<CDKStartCoroutine>();
                GameObject startPanel = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Panels/StartPanel"));
                startPanel.name = "StartPanel";
            });
            Player.RegisterScene(Battle, delegate
            {
                // The camera and the Cinemachine objects that BattleGroundView looks up by name.
                GameObject camera = new GameObject("Main Camera");
                camera.tag = "MainCamera";
                camera.AddComponent<Camera>();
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
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "payment-server")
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
                string tap;
                while (taps.TryDequeue(out tap))
                {
                    if (tap.StartsWith("lua "))
                    {
                        Console.WriteLine(Lua(tap.Substring(4)));
                        continue;
                    }
                    string[] drag = tap.Split(' ');
                    if (drag.Length == 3 && drag[0] == "drag")
                    {
                        // "drag A B" drags object A onto object B, "drag A x,y,z" onto that point of the ground.
                        string[] xyz = drag[2].Split(',');
                        bool taken = xyz.Length == 3
                            ? TouchScreen.Drag(drag[1], new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture)))
                            : TouchScreen.Drag(drag[1], drag[2]);
                        Console.WriteLine(taken ? "dragged " + drag[1] : "nothing to drag named " + drag[1]);
                        continue;
                    }
                    Console.WriteLine(TouchScreen.Tap(tap) ? "tapped " + tap : "nothing to tap named " + tap);
                }
                Player.Step();
                // The frames keep the player's pace, one every Player.FrameSeconds.
                int ahead = (int)((frame + 1) * Player.FrameSeconds * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0) Thread.Sleep(ahead);
            }
            Console.WriteLine(Player.QuitRequested ? "quit" : "stopped after " + frames + " frames");
            return 0;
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
