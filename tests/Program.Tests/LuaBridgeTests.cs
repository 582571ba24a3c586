/*
 * Exercises calls between C# and Lua by running chunks through Host.Program.Lua and checking the
 * returned string. A chunk returning nothing gives "lua done", returned values give "lua: "
 * followed by the values separated by tabs, and a failure gives "lua error: " followed by the
 * message. Most tests boot first. LoadBound builds a Lua-bound prefab whose table t counts Update
 * calls in t.n, and Frames steps the game so that Updates, binders and scene loads can run.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Player = UnityEngine.Player;

namespace Program.Tests
{
    /// <summary>
    /// The Lua bridge: each job from a Lua chunk run in the booted game's Lua state, as the host's
    /// `lua` line runs it.
    /// </summary>
    [Collection("Game")]
    public class LuaBridgeTests
    {
        static string Lua(string chunk) { return Host.Program.Lua(chunk); }

        static void Frames(int n) { for (int i = 0; i < n; i++) Player.Step(); }

        // Instantiates the Lua-bound view (inactive), binds the table t to its LuaBehaviour and
        // activates it.
        const string LoadBound = "go = UnityEngine.GameObject.Instantiate(UnityEngine.Resources.Load('Prefabs/LuaBound')); " +
            "t = {n = 0}; function t:Update(dt) self.n = self.n + 1 end; go:GetComponent('LuaFramework.LuaBehaviour'):Initiate(t); go:SetActive(true)";

        [Fact]
        public void SetTextColorColoursTheTextAndAWrongArgumentCountIsALuaError()
        {
            TestBoot.Boot();
            // A Lua expression for the start panel's Prompt text, reused by the calls below.
            const string text = "UnityEngine.GameObject.Find('StartPanel').transform:Find('Prompt'):GetComponent('UnityEngine.UI.Text')";

            // The four byte arguments become r, g, b and a; reading back as Color32 compares exact
            // bytes.
            Assert.Equal("lua done", Lua("ButtonPressed.SetTextColor(" + text + ", 10, 20, 30, 40)"));
            Color32 c = GameObject.Find("Prompt").GetComponent<Text>().color;
            Assert.Equal(new byte[] { 10, 20, 30, 40 }, new[] { c.r, c.g, c.b, c.a });
            // One colour argument leaves two in all, which matches no overload and gives a Lua
            // error; passing a table to Find fails the same way.
            Assert.StartsWith("lua error: no overload for method takes '2' arguments", Lua("ButtonPressed.SetTextColor(" + text + ", 10)"));
            Assert.StartsWith("lua error: no overload of GameObject.Find", Lua("UnityEngine.GameObject.Find({})"));
        }

        [Fact]
        public void ARegisteredLuaTableGetsTheMessageUntilUnregistered()
        {
            TestBoot.Boot();

            // The handler stores name:x, giving "Hi:5". After unregistering, the send with x=6
            // leaves m.got nil, which shows up as True.
            Assert.Equal("lua: Hi:5\tTrue", Lua("m = {}; function m:On(name, tb) self.got = name .. ':' .. tb.x end; " +
                "LuaFramework.LuaMessageHelper.RegisterMessage('Hi', m, m.On); LuaFramework.LuaMessageHelper.SendMessage('Hi', 1, {x = 5}); " +
                "local got = m.got; m.got = nil; LuaFramework.LuaMessageHelper.UnregisterMessage('Hi'); " +
                "LuaFramework.LuaMessageHelper.SendMessage('Hi', 1, {x = 6}); return got, m.got == nil"));
        }

        [Fact]
        public void ALuaFunctionAddedForCReceivesSendMsgToLuaAndANewOneReplacesIt()
        {
            TestBoot.Boot();

            // If the first function were kept, 'b' would also reach it; got[1] staying "a 1" shows
            // that it was replaced. math.tointeger makes the number print as 1.
            Assert.Equal("lua: a 1\tb 2", Lua("local got = {}; ForLuaHelper.AddLuaFuncForC(function(msg, arg) got[1] = msg .. ' ' .. math.tointeger(arg) end, 'SendMsgToLua'); " +
                "ForLuaHelper.SendMsgToLua('a', 1); ForLuaHelper.AddLuaFuncForC(function(msg, arg) got[2] = msg .. ' ' .. math.tointeger(arg) end, 'SendMsgToLua'); " +
                "ForLuaHelper.SendMsgToLua('b', 2); return got[1], got[2]"));
        }

        [Fact]
        public void ABoundPrefabsLuaUpdateRunsEachFrame()
        {
            TestBoot.Boot();

            Assert.Equal("lua done", Lua(LoadBound));
            Frames(3);
            // Three frames give three Update calls, and t.body is bound to the child named Body.
            Assert.Equal("lua: 3\tBody", Lua("return t.n, t.body.name"));
        }

        [Fact]
        public void ASecondCombineKeepsItsRendererAndAPanelWithoutMessagesBinds()
        {
            TestBoot.Boot();
            const string combine = "go:GetComponent('LuaFramework.LuaBehaviour'):CombineToMesh(go.transform:Find('Body').gameObject)";

            // Combines once, steps a frame, then combines again on the same Body.
            Lua(LoadBound + "; " + combine);
            Frames(1);
            Lua(combine);
            Frames(1);

            // Body keeps its SkinnedMeshRenderer after the second combine, and Body/Arm no longer
            // exists.
            Assert.Equal("lua: True\tTrue", Lua("local body = go.transform:Find('Body'); return body ~= nil and body:GetComponent('UnityEngine.SkinnedMeshRenderer') ~= nil, go.transform:Find('Body/Arm') == nil"));
            // Initiating the LuaPanel fills the table with a field for its Label.
            Assert.Equal("lua: Label", Lua("local pt = {}; go.transform:Find('Panel'):GetComponent('LuaFramework.LuaPanel'):Initiate(pt); return pt.Label.name"));
        }

        [Fact]
        public void TestObjectClassPrintsItsFields()
        {
            Assert.Equal("name=a value1=1 = value2=2", string.Format("{0}", new LuaFramework.TestObjectClass("a", 1, 2f)));
        }

        [Fact]
        public void TextBinderShowsTheLuaText()
        {
            TestBoot.Boot();

            // The string is set in the binder's table before the prefab is loaded, so the Label
            // shows it after one frame.
            Lua("require('util.LuaStringBinder').strings.hello = 'Hello from Lua'; " + LoadBound);
            Frames(1);

            Assert.Equal("Hello from Lua", GameObject.Find("Label").GetComponent<Text>().text);
        }

        [Fact]
        public void ASceneLoadedFromLuaBuildsItsObjectsOnlyAfterStartScene()
        {
            TestBoot.Boot();

            Lua("CoreSystem.PrirorioDic.player.MapId = 1; LuaToCHelper.LoadScene('Battle')");
            Frames(3);
            // After the load ends, BattleManager does not exist yet; it appears only one frame
            // after StartScene.
            Assert.Equal("lua: True\tTrue", Lua("return LuaToCHelper.IsLoadEnd(), UnityEngine.GameObject.Find('BattleManager') == nil"));
            Lua("LuaToCHelper.StartScene()");
            Frames(1);
            Assert.NotNull(GameObject.Find("BattleManager"));
        }

        [Fact]
        public void AnAsyncLoadGivesLuaItsProgressAndItsEnd()
        {
            TestBoot.Boot();

            // The progress callback appends each value; the first must be below 1 and the last
            // exactly 1.
            Lua("CoreSystem.PrirorioDic.player.MapId = 1; got = {}; LuaFramework.LuaHelper.GetGameManager():GetComponent('LuaFramework.SceneManager'):LoadSceneAsync('Battle', function(p) got[#got + 1] = p end)");
            Frames(3);

            Assert.Equal("lua: True\tTrue", Lua("return got[1] < 1, got[#got] == 1"));
        }

        [Fact]
        public void NearEnemiesAreListedByTheirIds()
        {
            TestBoot.EnterBattle();

            // GetNearEnemies fills t and returns true; the listed ids 0, 1 and 2 are those of the
            // battle's three enemies.
            Assert.Equal("lua: True\t0\t1\t2", Lua("local t = {}; return ForLuaHelper.GetNearEnemies(0, 1000, t), table.unpack(t)"));
        }

        [Fact]
        public void TheDailyCheckTellsTodayFromTheSameDayAMonthAgo()
        {
            TestBoot.Boot();
            // The length of the past month in days: on 15 March in a non-leap year, 15 February is
            // 28 days back.
            int span = (DateTime.Now.Date - DateTime.Now.Date.AddMonths(-1)).Days;

            // Only today's GetDay value counts as today, while the same day a month back and a
            // plain day of the month are expected not to.
            Assert.Equal("lua: True\tFalse\tFalse", Lua("local today = LuaToCHelper.GetDay(); return LuaToCHelper.IsTodayTimeBySpan(today), " +
                "LuaToCHelper.IsTodayTimeBySpan(today - " + span + "), LuaToCHelper.IsTodayTimeBySpan(" + DateTime.Now.Day + ")"));
        }

        [Fact]
        public void ARestartRunsLuasStartAgain()
        {
            TestBoot.Boot();

            Lua("marker = 1; LuaFramework.LuaHelper.GetGameManager():RestartGame()");
            Frames(3);

            // Two start lines are expected, one from the boot and one from the restart.
            lock (TestBoot.Log) Assert.Equal(2, TestBoot.Log.FindAll(line => line.Contains("init.lua: Lua started")).Count);
            // The global marker is nil again, so globals do not survive the restart.
            Assert.Equal("lua: True", Lua("return marker == nil"));
        }
    }
}
