/*
 * Runs the game's socket client against a local SocketServer and checks the order of event codes,
 * and sometimes the buffers, that reach Lua's network dispatch. Connect boots the game and
 * replaces the Lua dispatch with one that appends each key and buffer to a table. It then starts a
 * server and has Lua connect. Codes steps frames until that table holds enough entries, and
 * Dispose closes the client before stopping whichever server is current.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using LuaFramework;
using LuaInterface;
using StandIns;
using Xunit;
using Player = UnityEngine.Player;

namespace Program.Tests
{
    [Collection("Game")]
    public class SocketTests : IDisposable
    {
        /// <summary>
        /// One test replaces this with a second server, so Dispose stops the latest one.
        /// </summary>
        SocketServer server;
        LuaTable got;

        /// <summary>
        /// Boots the game, has Lua's dispatch keep each code and buffer it gets, and connects to a
        /// new server with a new secret, as Lua does.
        /// </summary>
        void Connect()
        {
            TestBoot.Boot();
            LuaManager lua = AppFacade.Instance.GetManager<LuaManager>(ManagerName.Lua);
            // load compiles the chunk and Call runs it; the table it returns is the one the new
            // dispatch appends to, so C# sees each event as it arrives.
            LuaFunction record = (LuaFunction)lua.CallFunction("load", "local got = {} require('wrap.network.network').dispatch = function(key, buffer) got[#got + 1] = {key, buffer} end return got")[0];
            got = (LuaTable)record.Call()[0];
            server = SocketServer.Start(0);
            Assert.Equal("lua done", Host.Program.Lua("LuaFramework.AppConst.SocketAddress = '127.0.0.1' LuaFramework.AppConst.SocketPort = " + server.Port + " LuaFramework.NetworkManager.SendConnect(true)"));
        }

        /// <summary>Runs frames until Lua got count events; their codes.</summary>
        string Codes(int count)
        {
            // Stops after 1000 frames of about 5 ms each and returns whatever arrived, so a
            // missing event shows up as a shorter list in the assertion instead of a hang.
            for (int i = 0; i < 1000 && got.Length < count; i++)
            {
                Player.Step();
                Thread.Sleep(5);
            }
            // Lua tables are 1-based: entry i is {key, buffer}, and [1] takes the key, so three
            // events give a string such as "101,104,101".
            return string.Join(",", Enumerable.Range(1, got.Length).Select(i => ((LuaTable)got[i])[1]));
        }

        ByteBuffer Buffer(int index)
        {
            return (ByteBuffer)((LuaTable)got[index])[2];
        }

        public void Dispose()
        {
            NetworkManager.Close();
            // server is still null if Connect failed before Start.
            if (server != null) server.Stop();
        }

        [Fact]
        public void ConnectingWithANewSecretAuthenticates()
        {
            Connect();
            Assert.Equal("101", Codes(1));
        }

        [Fact]
        public void AMessageComesBackDecryptedToLua()
        {
            Connect();
            Codes(1);
            NetworkManager.SendMessage("你好 hello");
            Assert.Equal("101,0", Codes(2));
            Assert.Equal("你好 hello", Buffer(2).ReadString());
        }

        [Fact]
        public void ReusingTheSessionResendsWhatTheServerMissed()
        {
            Connect();
            Codes(1);
            server.Drop();
            Codes(2);
            NetworkManager.SendMessage("missed");
            NetworkManager.SendConnect(false);
            // Codes(2) waits for the 104 that follows Drop; the message sent while disconnected
            // must arrive as the fourth event, after the reconnect.
            Assert.Equal("101,104,101,0", Codes(4));
            Assert.Equal("missed", Buffer(4).ReadString());
        }

        [Fact]
        public void ConnectingAgainWhileConnectedKeepsTheNewConnection()
        {
            Connect();
            Codes(1);
            NetworkManager.SendConnect(false);
            Codes(2);
            NetworkManager.SendMessage("again");
            Assert.Equal("101,101,0", Codes(3));
        }

        [Fact]
        public void DroppedRefusedAndUnknownSessionReachLuaWithTheirCodes()
        {
            Connect();
            Codes(1);
            // The expected sequence is 104 after this stop, 102 for the reconnect with nothing
            // listening, and 105 once the new server is reached.
            server.Stop();
            Codes(2);
            NetworkManager.SendConnect(false);
            Codes(3);
            server = SocketServer.Start(0);
            // Lua reads the port from AppConst, so the new port must be set before SendConnect.
            AppConst.SocketPort = server.Port;
            NetworkManager.SendConnect(false);
            Assert.Equal("101,104,102,105", Codes(4));
        }

        [Fact]
        public void MoreUnsentThanTheSendBufferHoldsFailsTheReuse()
        {
            Connect();
            Codes(1);
            server.Drop();
            Codes(2);
            // Queues nine 1000-character messages while disconnected; the reconnect is then
            // expected to give 105 with no resent message.
            for (int i = 0; i < 9; i++) NetworkManager.SendMessage(new string('x', 1000));
            NetworkManager.SendConnect(false);
            Assert.Equal("101,104,105", Codes(3));
        }
    }
}
