/*
 * Runs the game's boot-time update flow end to end against an HTTP server started in-process,
 * which serves files from a temporary folder. The constructor points the check, patch and
 * streaming URLs at that server, both in AppConst and in the environment, gives the cache its own
 * temporary folder, warms the HTTP client and adds a millisecond to every frame; Dispose clears
 * those settings and stops the server. Each test writes the version answer with Answer, boots
 * through TestBoot, and then checks the save folder and the captured log. BootWithoutPackage and
 * Download reach into GameManager's private upgrade object by reflection to run its download
 * coroutine directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using LuaFramework;
using StandIns;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Player = UnityEngine.Player;

namespace Program.Tests
{
    /// <summary>The update flow (issue 13) against the update server stand-in, started in-process.</summary>
    [Collection("Game")]
    public class UpdateFlowTests : IDisposable
    {
        /// <summary>
        /// Folder the server serves from: version.txt here is the check answer, and tests drop
        /// patch zips and the package here.
        /// </summary>
        readonly string serve = Directory.CreateTempSubdirectory("update-serve").FullName;
        readonly UpdateServer server;

        public UpdateFlowTests()
        {
            // Started before the URLs are set, because all three are built from server.Url.
            server = UpdateServer.Start(0, serve);
            // The first boot of the process reads the settings, so they go into the environment too.
            Setting("PROGRAM_CHECK_URL", AppConst.CheckUrl = server.Url + "moc/version/");
            Setting("PROGRAM_WEB_URL", AppConst.WebUrl = server.Url + "moc/patch/");
            Setting("PROGRAM_STREAM_URL", AppConst.StreamingAssetsUrl = server.Url + "moc/stream/");
            // A fresh cache per test, so partial downloads under download/ never carry over from
            // one test to the next.
            Application.temporaryCachePath = Directory.CreateTempSubdirectory("update-cache").FullName;
            // The check gives up after 15 s of frames: the first request warms the client, and each
            // frame takes a millisecond, so that an answer is not late by frames alone.
            WWW warm = new WWW(server.Url);
            while (!warm.isDone) Thread.Sleep(1);
            Player.Updated += Pace;
        }

        static void Pace() { Thread.Sleep(1); }

        public void Dispose()
        {
            // PROGRAM_DATA_PATH is cleared here too, although only BootWithoutPackage sets it.
            foreach (string name in new[] { "PROGRAM_CHECK_URL", "PROGRAM_WEB_URL", "PROGRAM_STREAM_URL", "PROGRAM_DATA_PATH" })
                Setting(name, null);
            // Called after the variables are cleared, so it applies the cleared settings rather
            // than this test's server URLs.
            Host.Scenes.ApplySettings();
            Application.temporaryCachePath = null;
            Player.Updated -= Pace;
            server.Dispose();
        }

        static void Setting(string name, string value) { Environment.SetEnvironmentVariable(name, value); }

        /// <summary>
        /// A $ in the answer makes the client store it as version.bin. The number before the $
        /// selects the patch: with PatchIndex 0, an answer of 1$ fetches patch0-1.zip. Text after
        /// the $ is compared with the package md5.
        /// </summary>
        void Answer(string text) { File.WriteAllText(serve + "/version.txt", text); }

        static void RunUntil(string logged)
        {
            // Stops at 3000 frames, at least 3 s with Pace, and returns quietly on timeout, so the
            // caller's assertions report the failure.
            for (int frame = 0; frame < 3000 && !TestBoot.Logged(logged); frame++) Player.Step();
        }

        [Fact]
        public void AnswerWithDollarIsStoredAndAPlainAnswerDeletesIt()
        {
            Answer("0$abc");
            // Boot returns the save folder; passing it to a later Boot makes that call a second
            // launch on the same data.
            string save = TestBoot.Boot();
            Assert.Equal("0$abc", File.ReadAllText(save + "/version.bin"));
            Assert.True(TestBoot.Logged("init.lua: Lua started"));

            Answer("1.0");
            TestBoot.Boot(save);
            Assert.False(File.Exists(save + "/version.bin"));
            Assert.True(TestBoot.Logged("init.lua: Lua started"));
        }

        [Fact]
        public void FailedCheckIsRetriedMaxRetryCountTimesThenGoesOn()
        {
            TestBoot.Boot();

            // version.txt is never written here, so every check gets a 404. One first try plus
            // MaxRetryCount retries each log a start line: with MaxRetryCount 3, that is 4 lines.
            Assert.Equal(1 + AppConst.MaxRetryCount, TestBoot.Log.FindAll(line => line.StartsWith("Check version start")).Count);
            Assert.True(TestBoot.Logged("CheckPackageVersion [failed]404"));
            Assert.True(TestBoot.Logged("init.lua: Lua started"));
        }

        [Fact]
        public void ChangedResourceVersionAsksForExtractionAgain()
        {
            string save = TestBoot.Boot();
            // The CRLF is trimmed before comparing, as the logged "0.9 != 1.0" shows; 1.0 is the
            // packaged resource version.
            File.WriteAllText(save + "/moc/ResVersion.txt", "0.9\r\n");

            TestBoot.Boot(save);
            Assert.True(TestBoot.Logged("0.9 != 1.0"));
            // Extraction waits for the player's answer, so zipDone is not written yet.
            Assert.False(File.Exists(save + "/moc/zipDone"));

            Assert.True(TouchScreen.Tap("YES"));
            // The first Boot returned at the prompt, so frames are stepped here until Lua starts.
            RunUntil("init.lua: Lua started");
            Assert.True(File.Exists(save + "/moc/zipDone"));
            Assert.False(File.Exists(save + "/moc/ResVersion.txt"));
        }

        /// <summary>
        /// Records the body of every message sent to it, so the test can read the last progress
        /// text of the patch.
        /// </summary>
        class Messages : IView
        {
            public readonly List<object> Bodies = new List<object>();
            public void OnMessage(object sender, object message) { Bodies.Add(((IMessage)message).Body); }
        }

        [Fact]
        public void PatchAppliesDelNewAndModLines()
        {
            // An empty md5 after the $ only stores the answer, leaving PatchIndex at 0 for the
            // patch below.
            Answer("0$");
            string save = TestBoot.Boot(), data = save + "/moc/";
            File.WriteAllText(data + "gone.txt", "old");
            File.WriteAllText(data + "mod.txt", "abc");
            string patch = Directory.CreateTempSubdirectory("patch").FullName;
            File.WriteAllText(patch + "/PatchIndex.txt", "1");
            Directory.CreateDirectory(patch + "/sub");
            File.WriteAllText(patch + "/sub/added.txt", "new");
            using (BinaryWriter delta = new BinaryWriter(File.Create(patch + "/mod.txt.delta")))
            {
                // Delta ops: 'C' copies 3 bytes from offset 0 of the old file ("abc"), and 'D'
                // appends 3 literal bytes ("def"), giving "abcdef".
                delta.Write((byte)'C'); delta.Write(0L); delta.Write(3L);
                delta.Write((byte)'D'); delta.Write(3L); delta.Write("def".ToCharArray());
            }
            // The manifest has one line per change, as kind|path; a mod line also carries the md5
            // of the expected result.
            File.WriteAllLines(patch + "/update.manifest", new[] { "del|gone.txt", "new|PatchIndex.txt", "new|sub/added.txt", "mod|mod.txt|" + Util.md5("abcdef") });
            // Named from index 0 to 1, matching the stored index 0 and the answer 1$ written next.
            System.IO.Compression.ZipFile.CreateFromDirectory(patch, serve + "/patch0-1.zip");
            Answer("1$");
            Messages progress = new Messages();
            // Registered before boot so the progress messages sent during it are caught, and
            // removed after it so the shared Controller keeps no reference.
            Controller.Instance.RegisterViewCommand(progress, new[] { "UpdateDownload" });

            TestBoot.Boot(save);
            Controller.Instance.RemoveViewCommand(progress, new[] { "UpdateDownload" });

            Assert.False(File.Exists(data + "gone.txt"));
            Assert.Equal("1", File.ReadAllText(data + "PatchIndex.txt"));
            Assert.Equal("new", File.ReadAllText(data + "sub/added.txt"));
            Assert.Equal("abcdef", File.ReadAllText(data + "mod.txt"));
            Assert.Equal("开始安装补丁0-1完成！", progress.Bodies[progress.Bodies.Count - 1]);
            Assert.True(TestBoot.Logged("init.lua: Lua started"));
        }

        [Fact]
        public void PatchLineOutsideTheDataFolderIsRefused()
        {
            Answer("0$");
            string save = TestBoot.Boot();
            string patch = Directory.CreateTempSubdirectory("patch").FullName;
            // ../version.bin points one level above the data folder. The whole patch is refused,
            // so even the valid new line leaves PatchIndex at 0.
            File.WriteAllLines(patch + "/update.manifest", new[] { "del|../version.bin", "new|PatchIndex.txt" });
            File.WriteAllText(patch + "/PatchIndex.txt", "1");
            System.IO.Compression.ZipFile.CreateFromDirectory(patch, serve + "/patch0-1.zip");
            Answer("1$");

            TestBoot.Boot(save);

            Assert.True(File.Exists(save + "/version.bin"));
            Assert.Equal("0", File.ReadAllText(save + "/moc/PatchIndex.txt").Trim());
        }

        /// <summary>
        /// Boots on a data folder like Assets without StreamingAssets.zip in the package, with the
        /// package served (its md5 in the answer) and what `partial` gives for it left in the
        /// download folder as `1.0.zxt`; when it gives null, neither. Returns the package.
        /// </summary>
        byte[] BootWithoutPackage(Func<byte[], byte[]> partial)
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Program.sln"))) root = Path.GetDirectoryName(root);
            string assets = Directory.CreateTempSubdirectory("no-package").FullName;
            // Only Resources and LuaFramework are linked and StreamingAssets is left out, so the
            // package must come from the server.
            Directory.CreateSymbolicLink(assets + "/Resources", root + "/Assets/Resources");
            Directory.CreateSymbolicLink(assets + "/LuaFramework", root + "/Assets/LuaFramework");
            byte[] zip = File.ReadAllBytes(root + "/Assets/StreamingAssets/StreamingAssets.zip");
            string download = Application.temporaryCachePath + "/download/";
            Directory.CreateDirectory(download);
            // The full package is served only when a partial file is left, so a null result leaves
            // nothing to download.
            byte[] part = partial(zip);
            if (part != null)
            {
                File.WriteAllBytes(serve + "/StreamingAssets.zip", zip);
                File.WriteAllBytes(download + "1.0.zxt", part);
            }
            // The package md5 after the $ is what the finished download is checked against.
            Answer("0$" + Util.md5stream(new MemoryStream(zip)));
            Setting("PROGRAM_DATA_PATH", Application.dataPath = assets);
            try
            {
                TestBoot.Boot();
                return zip;
            }
            finally
            {
                // Only Application.dataPath is restored here; Dispose clears the environment
                // variable.
                Application.dataPath = root + "/Assets";
            }
        }

        /// <summary>Runs the download as extraction starts it, to its end or for at most 1000 steps.</summary>
        static bool Download(string url)
        {
            // Takes GameManager's private m_upgrade and starts its HttpDownload coroutine.
            // MoveNext is stepped directly, with no frames in between.
            object upgrade = typeof(GameManager).GetField("m_upgrade", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameObject.Find("GameManager").GetComponent<GameManager>());
            IEnumerator run = (IEnumerator)upgrade.GetType().GetMethod("HttpDownload", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(upgrade, new object[] { url });
            for (int step = 0; step < 1000; step++)
                if (!run.MoveNext()) return true;
            return false;
        }

        [Fact]
        public void DownloadResumesFromHalfAFileAndRefusesAWrongMd5()
        {
            // Half of the package is left as 1.0.zxt, so the download resumes there: for 1001
            // bytes, lStartPos=500.
            byte[] zip = BootWithoutPackage(bytes => bytes[..(bytes.Length / 2)]);
            string save = Application.persistentDataPath, download = Application.temporaryCachePath + "/download/";
            Assert.True(TestBoot.Logged("lStartPos=" + zip.Length / 2));
            Assert.True(TestBoot.Logged("init.lua: Lua started"));
            Assert.True(File.Exists(save + "/moc/files.txt"));

            // The download as extraction starts it, with another md5 in the stored answer.
            File.WriteAllText(save + "/version.bin", "0$0123");
            Assert.True(Download(AppConst.StreamingAssetsUrl + "StreamingAssets.zip"));
            Assert.Equal(3, TestBoot.Log.FindAll(line => line.StartsWith("Download error : md5 not match")).Count);
            Assert.False(File.Exists(download + "StreamingAssets.zip"));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void APartialDownloadAsLongAsThePackageOrLongerIsCheckedAndExtracted(int extra)
        {
            // The partial file is as long as the package, or one zero byte longer. The finished
            // StreamingAssets.zip still equals the package, and 1.0.zxt is gone.
            byte[] zip = BootWithoutPackage(bytes => [.. bytes, .. new byte[extra]]);
            string download = Application.temporaryCachePath + "/download/";
            Assert.True(TestBoot.Logged("lStartPos=" + (zip.Length + extra)));
            Assert.False(File.Exists(download + "1.0.zxt"));
            Assert.Equal(zip, File.ReadAllBytes(download + "StreamingAssets.zip"));
            Assert.True(File.Exists(Application.persistentDataPath + "/moc/files.txt"));
            Assert.True(TestBoot.Logged("init.lua: Lua started"));
            Assert.False(TestBoot.Thrown());
        }

        [Fact]
        public void ADroppedDownloadEndsItsTryAndTheNextResumes()
        {
            TestBoot.Boot();
            // A server that answers 1000 bytes and drops the connection after the first 100.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                        using (Socket client = listener.AcceptSocket())
                        {
                            byte[] request = new byte[4096];
                            // A HEAD request gets the headers alone. A GET gets 100 of the 1000
                            // promised bytes, and then the using block closes the socket.
                            bool head = Encoding.ASCII.GetString(request, 0, client.Receive(request)).StartsWith("HEAD");
                            client.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\nContent-Length: 1000\r\n\r\n" + (head ? "" : new string('x', 100))));
                        }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();

            bool ended = Download("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/StreamingAssets.zip");
            listener.Stop();
            Assert.True(ended);
            Assert.Equal(3, TestBoot.Log.FindAll(line => line.StartsWith("Download retry")).Count);
            // Each of the three tries resumes and adds its 100 bytes to 1.0.zxt, giving 300.
            Assert.Equal(300, new FileInfo(Application.temporaryCachePath + "/download/1.0.zxt").Length);
        }

        [Fact]
        public void AMissingPackageFailsTheExtractionOnTheMainThread()
        {
            // Neither a package nor a partial file exists, so extraction fails on a missing file
            // and Lua never starts.
            BootWithoutPackage(bytes => null);
            Assert.True(TestBoot.Logged("Could not find file"));
            Assert.False(File.Exists(Application.persistentDataPath + "/moc/zipDone"));
            Assert.False(TestBoot.Logged("init.lua: Lua started"));
        }

        [Fact]
        public void EditorAndAndroidExtractOnTheirOwnPaths()
        {
            RuntimePlatform platform = Application.platform;
            try
            {
                // Each platform boots with a fresh save folder, and platform is restored in
                // finally, even when an assertion fails.
                foreach (RuntimePlatform on in new[] { RuntimePlatform.WindowsEditor, RuntimePlatform.Android })
                {
                    Application.platform = on;
                    string save = TestBoot.Boot();
                    Assert.False(TestBoot.Logged("UnZip Other Platform"));
                    Assert.True(File.Exists(save + "/moc/lua/lua.unity3d/init.lua.bytes"));
                    Assert.True(TestBoot.Logged("init.lua: Lua started"));
                }
            }
            finally
            {
                Application.platform = platform;
            }
        }
    }
}
