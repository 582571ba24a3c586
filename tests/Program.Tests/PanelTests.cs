/*
 * Tests the panel manager, the resource, atlas, pool and sound managers and the coin-reward ad
 * panels through the calls that Lua and the game make. Every test boots the game with
 * TestBoot.Boot. Time moves only when Player.Step is called, so Frames and the polling loops are
 * what let queued work, fades, downloads and delayed pool collection run. Views are opened, closed
 * and checked by type through the PanelManager, and button presses go through TouchScreen.Tap by
 * object name. The online-sprite test also serves a PNG from a local HttpListener on a background
 * thread.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using CoreSystem;
using ixteria;
using LuaFramework;
using LuaInterface;
using SyleRel.Notifications;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Player = UnityEngine.Player;

namespace Program.Tests
{
    /// <summary>Panels, resources, atlases, pools, sound and the ad panels (issue 9), called as Lua and the game call them.</summary>
    [Collection("Game")]
    public class PanelTests
    {
        /// <summary>
        /// Steps the game count frames; a count of zero or less steps nothing.
        /// </summary>
        static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Player.Step();
        }

        [Fact]
        public void ModalPanelOpensWithItsBackgroundAndAFullScreenPanelHidesIt()
        {
            TestBoot.Boot();
            PanelManager panels = LuaHelper.GetPanelManager();

            HintCPanel hint = panels.OpenView<HintCPanel>();
            Assert.Equal("Canvas", hint.transform.parent.name);
            Assert.Equal("ViewModelBG", hint.transform.GetChild(0).name);
            // A modal panel goes under the Canvas at sorting order 2000, with ViewModelBG as its
            // first child.
            Assert.Equal(2000, hint.SortingOrder);

            // A full-screen panel opened above the modal gets order 2020 and deactivates the modal
            // beneath it.
            GameUpdatePanel update = panels.OpenView<GameUpdatePanel>();
            Assert.Equal(2020, update.SortingOrder);
            Assert.False(hint.gameObject.activeSelf);
            // The update panel shows the UPDATE_EXTRACT argument 40 as the text "40%".
            AppFacade.Instance.SendMessageCommand(NotiConst.UPDATE_EXTRACT, 40);
            Assert.Equal("40%", update.tips_txt.text);

            // Closing the full-screen panel reactivates the hidden modal, and only the closed
            // panel leaves the manager's registry.
            panels.CloseView<GameUpdatePanel>();
            Assert.True(hint.gameObject.activeSelf);
            Assert.False(panels.CheckView<GameUpdatePanel>());
            Assert.True(panels.CheckView<HintCPanel>());
        }

        [Fact]
        public void ClosingALowerPanelKeepsTheOrdersAbove()
        {
            TestBoot.Boot();
            PanelManager panels = LuaHelper.GetPanelManager();
            panels.OpenView<HintCPanel>();
            WaitCPanel wait = panels.OpenView<WaitCPanel>();
            GameUpdatePanel update = panels.OpenView<GameUpdatePanel>();

            // The first-opened panel is closed while two others stay open, and the orders of those
            // two are then checked.
            panels.CloseView<HintCPanel>();

            Assert.Equal(2000, wait.SortingOrder);
            Assert.Equal(2020, update.SortingOrder);
        }

        [Fact]
        public void HiddenPanelsComeBackAndARestartClearsTheCanvas()
        {
            TestBoot.Boot();
            PanelManager panels = LuaHelper.GetPanelManager();
            WaitCPanel wait = panels.OpenView<WaitCPanel>();
            // This object is created by name only, not through OpenView, so HideAllPanels hides
            // the opened wait panel but leaves this one active.
            GameObject loose = panels.CreateViewInCanvas("GameUpdatePanel");

            panels.HideAllPanels();
            Assert.False(wait.gameObject.activeSelf);
            Assert.True(loose.activeSelf);
            panels.ShowAllPanels();
            Assert.True(wait.gameObject.activeSelf);

            // RestartManager destroys what is under the canvas, but Unity destroys objects only at
            // the end of a frame, so one frame must pass before the == null checks can see them
            // gone.
            panels.RestartManager();
            Frames(1);
            Assert.True(loose == null && wait == null);
            Assert.False(panels.CheckView<WaitCPanel>());
        }

        [Fact]
        public void AllocObjectInstantiatesAPrefabOfTheBundle()
        {
            TestBoot.Boot();
            ResourceManager res = LuaHelper.GetResManager();
            Assert.NotNull(LuaHelper.GetGameManager());

            // The bundle-and-name form instantiates the prefab; the path forms also take a parent
            // transform, or a position and rotation.
            GameObject wait = res.AllocObject("Panels", "WaitCPanel");
            GameObject bg = res.AllocObject("Panels/ViewModelBG", wait.transform);
            GameObject placed = res.AllocObject("Panels/ViewModelBG", new Vector3(1, 2, 3), Quaternion.identity);

            Assert.NotNull(wait.GetComponent<WaitCPanel>());
            Assert.Same(wait.transform, bg.transform.parent);
            Assert.Equal(new Vector3(1, 2, 3), placed.transform.position);
            // An unknown path gives null rather than throwing.
            Assert.Null(res.AllocObject("Panels/NoSuchPanel"));
        }

        [Fact]
        public void SpritesAndMaterialsComeFromTheAtlases()
        {
            TestBoot.Boot();
            AtlasManager atlases = LuaHelper.GetAtlasManager();

            Sprite sprite = atlases.GetSprite("CombatPanel", "skill_hint");

            Assert.Equal("skill_hint", sprite.name);
            // The atlas-and-name pair, the combined "atlas/name" path and GetNewSprite all return
            // the same sprite instance.
            Assert.Same(sprite, atlases.GetSprite("CombatPanel/skill_hint"));
            Assert.Same(sprite, atlases.GetNewSprite("CombatPanel", "skill_hint"));
            Assert.NotNull(atlases.GetMaterial("UIColor"));
        }

        /// <summary>
        /// Requests a sprite by URL, then steps frames with a 2 ms sleep between them, so the
        /// download has real time to finish, until the callback fires or 2000 tries pass; a timeout
        /// returns null.
        /// </summary>
        static Sprite LoadOnline(string url)
        {
            Sprite got = null;
            LuaHelper.GetAtlasManager().LoadOnlineSprite(url, s => got = s);
            for (int i = 0; i < 2000 && got == null; i++)
            {
                Player.Step();
                Thread.Sleep(2);
            }
            return got;
        }

        [Fact]
        public void AnOnlineSpriteIsDownloadedOnceThenServedFromTheCache()
        {
            // Port 0 lets the OS pick a free port, and the probe is stopped at once so that the
            // HttpListener can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/avatar.png";
            // The PNG is 2 wide and 3 high, so its width and height show that the served image was
            // the one loaded.
            byte[] image = new Texture2D(2, 3).EncodeToPNG();
            int requests = 0;
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // The background thread answers every request with the same PNG and counts it; once
            // server.Stop runs, GetContext throws HttpListenerException and the loop returns.
            new Thread(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    try { context = server.GetContext(); } catch (HttpListenerException) { return; }
                    Interlocked.Increment(ref requests);
                    context.Response.OutputStream.Write(image, 0, image.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            try
            {
                // Boot returns the save folder, and the second Boot(save) reuses it, so the image
                // cached by the first boot is still there for the second.
                string save = TestBoot.Boot();
                Assert.Equal(3, LoadOnline(url).texture.height);

                TestBoot.Boot(save);
                Sprite cached = LoadOnline(url);

                Assert.Equal(2, cached.texture.width);
                // A single request in total shows that the second load came from the ImageCache
                // file named after the md5 of the URL, not from the network.
                Assert.Equal(1, requests);
                Assert.True(System.IO.File.Exists(save + "/ImageCache/" + Util.md5(url) + ".png"));
            }
            finally
            {
                // Stopping in finally ends the listener thread even when an assertion fails.
                server.Stop();
            }
        }

        [Fact]
        public void AReleasedPooledObjectIsHandedOutAgain()
        {
            TestBoot.Boot();
            ObjectPoolManager pools = LuaHelper.GetObjectPoolManager();

            // The returned pool name is the key for Get, Release and DestroyPool.
            string name = pools.CreatePoolByPath("ef_", "Panels/ViewModelBG");
            GameObject first = pools.Get(name);
            // Release deactivates the object, and the next Get hands back that same object, active
            // again.
            pools.Release(name, first);
            Assert.False(first.activeSelf);
            Assert.Same(first, pools.Get(name));
            Assert.True(first.activeSelf);
            pools.DestroyPool(name);
            // Once the pool is destroyed, Get on its name gives null.
            Assert.Null(pools.Get(name));
            // The form with counts (1, 5) is expected to park one object under the pool manager,
            // which the first Get takes out again, so the child count is measured before and
            // after.
            int parked = pools.transform.childCount;
            string bullets = pools.CreatePoolByPath("Panels/ViewModelBG", 1, 5);
            Assert.Equal(parked + 1, pools.transform.childCount);
            pools.Get(bullets);
            Assert.Equal(parked, pools.transform.childCount);

            GameObject prefab = Resources.Load<GameObject>("Panels/ViewModelBG");
            GameObject hud = Common.ObjPool.Instance.CreateObject("hud", prefab);
            // The object is collected after a 0.1 s delay; ten frames are about 0.17 s at the 60
            // steps a second that SkillTests' Frames uses, so it is inactive and reused by the
            // next CreateObject.
            Common.ObjPool.Instance.CollectObject(hud, 0.1f);
            Frames(10);
            Assert.False(hud.activeSelf);
            Assert.Same(hud, Common.ObjPool.Instance.CreateObject("hud", prefab));
        }

        [Fact]
        public void PlayBacksoundReturnsTheClipLength()
        {
            TestBoot.Boot();
            SoundManager sound = LuaHelper.GetSoundManager();

            // The clip's length comes back, compared to three decimals; a missing clip returns 0
            // instead of failing.
            Assert.Equal(1.5f, sound.PlayBacksound("Sounds/combatBgm1"), 3);
            Assert.Equal("combatBgm1", sound.GetComponent<AudioSource>().clip.name);
            Assert.Equal(0f, sound.PlayBacksound("Sounds/none"));

            AudioSource source = new GameObject("Alarm").AddComponent<AudioSource>();
            // Play3DSound puts the clip on the given source and loops it, while the one-shot call
            // leaves that same clip recorded as the source's lastOneShot.
            sound.Play3DSound("Sounds/combatBgm1", source);
            sound.Play3DSoundOneShot("Sounds/combatBgm1", source);
            Assert.True(source.loop);
            Assert.Same(source.clip, source.lastOneShot);
        }

        [Fact]
        public void TheStartScreenFadesOutAfterTheVersionCheck()
        {
            TestBoot.Boot();
            Text tip = StartPanel.Instance.startBG.transform.Find("UnpackTip").GetComponent<Text>();
            // The player's Language chooses the tip: "cn" selects the Chinese line and any other
            // value selects the English one.
            Assert.Equal(PrirorioDic.player.Language == "cn" ? "解压过程不消耗网络流量！" : "Unpacking process does not consume network traffic!...", tip.text);
            // The fade starts once the version check has answered (a refused connection, in real time).
            for (int i = 0; i < 3000 && StartPanel.Instance.startBG.gameObject.activeSelf; i++)
            {
                Player.Step();
                Thread.Sleep(1);
            }

            Assert.False(StartPanel.Instance.startBG.gameObject.activeSelf);
            Assert.False(StartPanel.Instance.prompt_txt.gameObject.activeSelf);
        }

        [Fact]
        public void TheHintCallbackGetsYes()
        {
            TestBoot.Boot();
            bool yes = false, no = false;
            LuaHelper.GetPanelManager().OpenView<HintCPanel>().ShowHint("?", () => yes = true, () => no = true);
            // One frame passes after the hint is shown, before its Confirm button is tapped.
            Frames(1);

            Assert.True(TouchScreen.Tap("Confirm"));

            Assert.True(yes);
            Assert.False(no);
            // Confirming calls only the yes callback and also closes the hint panel.
            Assert.False(LuaHelper.GetPanelManager().CheckView<HintCPanel>());
        }

        [Fact]
        public void GameOverCoinsAreDoubledOnlyWhenTheVideoPlaysThrough()
        {
            TestBoot.Boot();
            OverPanel over = Object.Instantiate(Resources.Load<GameObject>("Panels/OverPanel")).GetComponent<OverPanel>();
            int coins = PrirorioDic.player.Coin;

            // GameOverAdd is posted twice with 40, but the coins rise by 40 only once, so a
            // repeated post adds nothing more.
            NotificationCenter.instance.PostNotification("GameOverAdd", null, 40);
            NotificationCenter.instance.PostNotification("GameOverAdd", null, 40);
            Assert.Equal(coins + 40, PrirorioDic.player.Coin);

            // Without the test flag the video does not play through: the wait panel shows while
            // the ad runs, is gone two frames later, and no coins are added.
            TouchScreen.Tap("Double");
            Frames(1);
            TouchScreen.Tap("Confirm");
            Assert.True(LuaHelper.GetPanelManager().CheckView<WaitCPanel>());
            Frames(2);
            Assert.False(LuaHelper.GetPanelManager().CheckView<WaitCPanel>());
            Assert.Equal(coins + 40, PrirorioDic.player.Coin);

            // With TestPlayNextVideo set the video completes, the 40 is added a second time (80 in
            // all), the double button hides, and the flag drops back to false after that one use.
            UpltvHelper.TestPlayNextVideo = true;
            TouchScreen.Tap("Double");
            Frames(1);
            TouchScreen.Tap("Confirm");
            Frames(2);
            Assert.Equal(coins + 80, PrirorioDic.player.Coin);
            Assert.False(over.btn.gameObject.activeSelf);
            Assert.False(LuaHelper.GetPanelManager().CheckView<WaitCPanel>());
            Assert.False(UpltvHelper.TestPlayNextVideo);
        }

        [Fact]
        public void LookAdGrants300CoinsAndTellsLuaWhenRewarded()
        {
            TestBoot.Boot();
            LuaManager lua = AppFacade.Instance.GetManager<LuaManager>(ManagerName.Lua);
            // Lua's load compiles the chunk; calling the result yields the handler, which is
            // registered as SendMsgToLua so that messages from C# print "lua got" and the message
            // text.
            LuaFunction make = (LuaFunction)lua.CallFunction("load", "return function(msg) print('lua got ' .. msg) end")[0];
            ForLuaHelper.AddLuaFuncForC((LuaFunction)make.Call()[0], "SendMsgToLua");
            Object.Instantiate(Resources.Load<GameObject>("Panels/LookAd"));
            int coins = PrirorioDic.player.Coin;

            UpltvHelper.TestPlayNextVideo = true;
            TouchScreen.Tap("AdIcon");
            Frames(1);
            TouchScreen.Tap("Confirm");
            Frames(2);

            Assert.Equal(coins + 300, PrirorioDic.player.Coin);
            // A rewarded ad sends UpdateCoin to Lua, and the test sees it through the handler's
            // print in the log.
            Assert.True(TestBoot.Logged("lua got UpdateCoin"));
            Assert.False(LuaHelper.GetPanelManager().CheckView<WaitCPanel>());
        }

        [Fact]
        public void ARecycledItemIsPlacedByItsIndexAndInitialized()
        {
            TestBoot.Boot();
            UIWarpContent content = new GameObject("List").AddComponent<UIWarpContent>();
            // With maxPerLine 2, index 3 falls in row 1, column 1; the expected (100, -100) is one
            // cell step of 100 along x to the right and along y downward.
            content.maxPerLine = 2;
            int initialized = -1;
            content.onInitializeItem = (go, index) => initialized = index;
            UIWarpContentItem item = new GameObject("Item").AddComponent<UIWarpContentItem>();
            item.WarpContent = content;

            item.Index = 3;

            Assert.Equal(new Vector3(100, -100, 0), item.transform.localPosition);
            // The item is renamed to its index with two digits and reported to onInitializeItem.
            Assert.Equal("03", item.name);
            Assert.Equal(3, initialized);
        }
    }
}
