/*
 * Checks the boot through TestBoot.Boot, which returns the save directory; passing that directory
 * back boots again over the same save. The tests read the log through TestBoot.Logged and check
 * extracted files, loaded tables, the no-network start panel and right-click logging. The last
 * test needs no boot and exercises FileControl's mixing directly.
 */
using System.IO;
using CoreSystem;
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Player = UnityEngine.Player;

namespace Program.Tests
{
    [Collection("Game")]
    public class BootTests
    {
        [Fact]
        public void FirstBootLoadsTablesExtractsOnYesAndRunsInit()
        {
            // On a first boot the test expects the extraction message, the extracted Lua bundle
            // under moc, the zipDone marker and the start of init.lua.
            string save = TestBoot.Boot();

            Assert.True(TestBoot.Logged("需要解压资源"));
            Assert.True(TestBoot.Logged("init.lua: Lua started"));
            Assert.True(File.Exists(save + "/moc/zipDone"));
            Assert.True(File.Exists(save + "/moc/lua/lua.unity3d/init.lua.bytes"));
            Assert.Equal("player", PrirorioDic.player.Name);
            Assert.NotNull(PrirorioDic.GetInvariantData("monster", "monster1"));
            Assert.NotNull(PrirorioDic.GetData("chapter", "chapter1"));
        }

        [Fact]
        public void SecondBootSkipsExtraction()
        {
            string save = TestBoot.Boot();
            // The marker file placed in moc must still be there after the second boot, and the
            // extraction message must not appear.
            File.WriteAllText(save + "/moc/marker", "kept");

            TestBoot.Boot(save);

            Assert.False(TestBoot.Logged("需要解压资源"));
            Assert.True(TestBoot.Logged("init.lua: Lua started"));
            Assert.True(File.Exists(save + "/moc/marker"));
        }

        [Fact]
        public void ARightClickOnTheBootScreenLogsTheColliderUnderTheCursor()
        {
            TestBoot.Boot();
            // Presses mouse button 1 at (400,300) with no collider in the scene; three frames must
            // pass without throwing.
            Host.Program.Type("mouse 1 400,300");
            for (int i = 0; i < 3; i++) Player.Step();
            Assert.False(TestBoot.Thrown());

            // A wide box collider at z=10; the next right-click is expected to log its name, Wall,
            // followed by the fixed suffix.
            GameObject wall = new GameObject("Wall");
            wall.transform.position = new Vector3(0, 0, 10);
            wall.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
            Host.Program.Type("mouse 1 400,300");
            for (int i = 0; i < 3; i++) Player.Step();
            Assert.True(TestBoot.Logged("Wall射线检测名字"));
        }

        [Fact]
        public void WithoutNetworkTheStartPanelAsksForItAndNoQuits()
        {
            // Reachability is static, so the finally block restores it for later tests.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                TestBoot.Boot();
                // Without network the boot loops instead of starting Lua, and tapping NO requests
                // a quit.
                Assert.True(TestBoot.Logged("LOOP......."));
                Assert.False(TestBoot.Logged("init.lua: Lua started"));
                Assert.Equal("Please open WIFI or communication network!", GameObject.Find("Content").GetComponent<Text>().text);

                Assert.True(TouchScreen.Tap("NO"));
                Assert.True(Player.QuitRequested);
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        [Fact]
        public void FileControlMixingRoundTripsAndIsNotIdentity()
        {
            // SetMix and GetUnMix round-trip an int, a numeric string and a float to 3 decimal
            // places, and the mixed int differs from the plain value.
            Assert.Equal(100, FileControl.GetUnMix(FileControl.SetMix(100)));
            Assert.Equal(100, FileControl.GetUnMix(FileControl.SetMix("100").ToString()));
            Assert.Equal(2.5f, FileControl.GetUnMix(FileControl.SetMix(2.5f)), 3);
            Assert.NotEqual(100, FileControl.SetMix(100));
        }
    }
}
