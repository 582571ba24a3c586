using System.Collections.Generic;
using System.IO;
using CoreSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using PRIRORIO.Battle;
using Player = UnityEngine.Player;

namespace Program.Tests
{
    /// <summary>
    /// Boots the game as the host does, on a fresh world and a save folder of the test's own.
    /// </summary>
    public static class TestBoot
    {
        static bool registered;
        /// <summary>Every line logged since the last boot began.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>
        /// Loads the boot scene on a new save folder (or saveDir, for a second boot on the same
        /// save), taps YES when the game asks to extract, and runs frames until the Lua init script
        /// ran. Returns the save folder.
        /// </summary>
        public static string Boot(string saveDir = null)
        {
            if (!registered)
            {
                string root = System.AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(root, "Program.sln"))) root = Path.GetDirectoryName(root);
                Application.dataPath = Path.Combine(root, "Assets");
                Host.Scenes.ApplySettings();
                Host.Scenes.Register();
                Application.logMessageReceived += (text, trace, type) => { lock (Log) Log.Add(text); };
                registered = true;
            }
            Player.Reset();
            lock (Log) Log.Clear();
            saveDir = saveDir ?? Directory.CreateTempSubdirectory("program-save").FullName;
            Application.persistentDataPath = saveDir;
            PathManager.encryptPath = saveDir + "//encrypt.txt";
            PathManager.statisticsPath = saveDir + "//statistics.txt";
            // A new boot is a new process for the game's statics: the facade and the tables.
            typeof(AppFacade).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            PrirorioDic.dic.Clear();
            PrirorioDic.invariant.Clear();
            PrirorioDic.statisticsDic.Clear();
            typeof(AtEquip).GetField("allTag", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new List<string>());
            VersionHelper.Reset();
            // What the game caches from the Lua state of an earlier boot.
            ForLuaHelper.luaFuncList.Clear();
            foreach (var cached in new[] { (typeof(ForLuaHelper), "sendMsgToLua"), (typeof(ForLuaHelper), "refreshMap"), (typeof(SocketCommand), "dispatch_"), (typeof(TextBinder), "luaStringBinder"), (typeof(ixteria.MyIAP), "m_StoreController") })
            {
                cached.Item1.GetField(cached.Item2, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            }

            Player.LoadScene(Host.Scenes.Boot);
            for (int frame = 0; frame < 3000 && !Logged("init.lua: Lua started"); frame++)
            {
                GameObject yes = GameObject.Find("YES");
                if (yes != null && Logged("需要解压资源"))
                {
                    TouchScreen.Tap("YES");
                }
                Player.Step();
            }
            return saveDir;
        }

        /// <summary>
        /// Boots, then enters the map's battle as the README's lua lines do (the map id on the player,
        /// then the battle scene), and runs frames.
        /// </summary>
        public static BattleManager EnterBattle(int map = 1, int frames = 3)
        {
            Boot();
            PrirorioDic.player.MapId = map;
            LuaToCHelper.LoadScene(Host.Scenes.Battle);
            LuaToCHelper.StartScene();
            for (int i = 0; i < frames; i++) Player.Step();
            return BattleManager.Instance;
        }

        public static Unit Unit(int team, int index)
        {
            return BattleManager.Instance.Container.GetBattle().teams[team].units[index];
        }

        public static bool Thrown()
        {
            return Logged("Exception");
        }

        public static bool Logged(string part)
        {
            lock (Log) return Log.Exists(line => line.Contains(part));
        }
    }
}
