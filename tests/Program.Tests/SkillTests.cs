using System.Collections.Generic;
using System.Linq;
using CoreSystem;
using PRIRORIO.Battle;
using SyleRel.Notifications;
using UnityEngine;
using Xunit;
using Player = UnityEngine.Player;

namespace Program.Tests
{
	[Collection("Game")]
	public class SkillTests
	{
		/// <summary>Enters map 1's battle as BattleTests.Enter does (the README's lua lines).</summary>
		static BattleManager Enter(int frames = 3)
		{
			TestBoot.Boot();
			PrirorioDic.player.MapId = 1;
			LuaToCHelper.LoadScene(Host.Scenes.Battle);
			LuaToCHelper.StartScene();
			for (int i = 0; i < frames; i++) Player.Step();
			LuaToCHelper.SetAllHeroActive(true);
			Player.Step();
			return BattleManager.Instance;
		}

		static void Frames(float seconds)
		{
			for (int i = 0; i < seconds * 60; i++) Player.Step();
		}

		static List<string> ToLua()
		{
			var got = new List<string>();
			Host.Program.Lua("ForLuaHelper.AddLuaFuncForC(function(msg, arg) got = (got or '') .. msg .. '=' .. tostring(arg) .. ';' end, 'SendMsgToLua')");
			return got;
		}

		static string Got() { return Host.Program.Lua("return got"); }

		static bool Thrown()
		{
			lock (TestBoot.Log) return TestBoot.Log.Exists(line => line.Contains("Exception"));
		}

		static Unit[] Monsters() { return BattleManager.Instance.Container.GetBattle().teams[1].units.ToArray(); }

		[Fact]
		public void SkillsFromLuaHealSpeedUpAndSwitchSniperMode()
		{
			Enter();
			ToLua();
			var heroes = HeroView.heroViews.ToList();
			foreach (var h in heroes) h.Unit.CurHp -= 60;
			int[] hp = heroes.Select(h => h.Unit.CurHp).ToArray();
			Assert.Equal("lua: True", Host.Program.Lua("return ForLuaHelper.SendMessageToC('OnPlayerUseProp', 'agentia1')"));
			Player.Step();
			Assert.Equal(hp.Select(v => v + 50), heroes.Select(h => h.Unit.CurHp));
			Assert.Contains("ReleasedSkill=agentia1", Got());

			var agent = BattleGroundView.Instance.curHeroView.GetComponent<UnityEngine.AI.NavMeshAgent>();
			float speed = agent.speed;
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill6')");
			Assert.Equal(speed + 1.5f, agent.speed, 3);
			Frames(5.5f);
			Assert.Equal(speed, agent.speed, 3);

			var sn = (sniper)heroes[1].Hero;
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill14')");
			Assert.True(sn.isSniping);
			Assert.Equal(MixControl.GetMix(AtEquip.GetSniperWeaponData(true).Damage), sn.AttackPoints);
			Assert.False(Thrown());
		}

		[Fact]
		public void LandMineKillsTheMonsterInRangeAndSparesTheOther()
		{
			Enter();
			ToLua();
			Unit[] monsters = Monsters();
			Vector3 spot = monsters[0].UnitView.transform.position;
			HeroView hero = BattleGroundView.Instance.curHeroView;
			hero.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(spot + new Vector3(0, 0, -6));
			int[] hp = monsters.Select(m => m.CurHp).ToArray();
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill7')");
			hero.gameObject.PostNotification("OnGetReleasePos", spot);
			Frames(3);
			Assert.Contains("ReleasedSkill=skill7", Got());
			Assert.True(monsters[0].CurHp <= 0);
			Assert.Equal(hp[2], monsters[2].CurHp);
			Assert.False(Thrown());
		}
	
		static bool Has(Component on, string buff) { return on.gameObject.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name == buff); }

		static void Dump(string what)
		{
			System.Console.WriteLine(what);
			lock (TestBoot.Log) System.Console.WriteLine(string.Join("\n", TestBoot.Log.Where(l => l.Contains("Exception") || l.Contains("rror")).Take(10)));
		}

		[Fact]
		public void FlamethrowerBurnsAMonsterOverTimeAndASecondOneEndsTheFirst()
		{
			Enter();
			Unit monster = Monsters()[0];
			Vector3 spot = monster.UnitView.transform.position;
			HeroView hero = BattleGroundView.Instance.curHeroView;
			hero.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(spot + new Vector3(0, 0, 7));
			ForLuaHelper.SendMessageToC("OnPlayerUseSkill", "skill9");
			hero.gameObject.PostNotification("OnGetReleasePos", spot + new Vector3(0, 0, 2));
			Frames(3.5f);
			var hp = new List<int>();
			for (int i = 0; i < 4; i++) { hp.Add(monster.CurHp); Frames(0.4f); }
			Dump(string.Join(",", hp) + " " + monster.CurHp + " " + monster.UnitView.transform.position + " " + spot + " " + ((Component)Object.FindObjectOfType(typeof(HeroView).Assembly.GetType("Flamethrower")))?.transform.position);
			Assert.True(hp[0] > hp[1] && hp[1] > hp[2] && hp[2] > hp[3]);
			Frames(3);
			int end = monster.CurHp;
			Frames(1);
			Assert.Equal(end, monster.CurHp);

			// A second one placed while the first burns ends the first, not itself.
			ForLuaHelper.SendMessageToC("OnPlayerUseSkill", "skill9");
			hero.gameObject.PostNotification("OnGetReleasePos", spot + new Vector3(0, 0, 2));
			Frames(1.5f);
			System.Type flamethrower = typeof(HeroView).Assembly.GetType("Flamethrower");
			Object first = Object.FindObjectOfType(flamethrower);
			ForLuaHelper.SendMessageToC("OnPlayerUseSkill", "skill9");
			hero.gameObject.PostNotification("OnGetReleasePos", spot + new Vector3(2, 0, 2));
			Frames(0.5f);
			Assert.True(first == null);
			Assert.NotNull(Object.FindObjectOfType(flamethrower));
			Frames(3);
			Assert.True(monster.CurHp < end);
			Assert.False(Thrown());
		}

		[Fact]
		public void DaggerHitsThenBleedsAndStunsUntilTheirTimeEnds()
		{
			Enter();
			ToLua();
			UnitView monster = Monsters()[0].UnitView;
			HeroView hero = BattleGroundView.Instance.curHeroView;
			hero.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(monster.transform.position + new Vector3(0, 0, -6));
			int hp = monster.Unit.CurHp;
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill1')");
			Assert.True(UnityEngine.EventSystems.TouchScreen.Tap(monster.name));
			for (int i = 0; i < 120 && monster.Unit.CurHp == hp; i++) Player.Step();
			Dump(hp + " " + monster.Unit.CurHp + " " + Got());
			Assert.Equal(hp - 20, monster.Unit.CurHp);
			Assert.False(monster.GetComponent<UnitAgent>().enabled);
			Frames(2.2f);
			Assert.True(monster.GetComponent<UnitAgent>().enabled);
			Assert.False(Has(monster, "Faint"));
			Frames(2);
			Assert.Equal(hp - 35, monster.Unit.CurHp);
			Assert.False(Has(monster, "Bleed"));
			Frames(1.5f);
			Assert.Equal(hp - 35, monster.Unit.CurHp);
			Assert.False(Thrown());
		}

		[Fact]
		public void TimelineFromLuaFiresItsUnitsInOrderAndCallsTheHit()
		{
			Enter();
			Assert.Equal("lua done", Host.Program.Lua(@"ps = UnityEngine.GameObject.New('PerformSystem'):AddComponent('ixteria.BattlePerformSystemLua')"));
			Player.Step();
			Assert.Equal("lua done", Host.Program.Lua(@"hit = nil; ps:DoCastLua({src = UnityEngine.GameObject.Find('3'), tars = {UnityEngine.GameObject.Find('0')}, hitFunc = function() hit = (hit or 0) + 1 end}, 'strike')"));
			var seen = new List<string>();
			for (int i = 0; i < 60; i++)
			{
				Player.Step();
				GameObject effect = GameObject.Find("ef_e_strike");
				if (effect != null && !seen.Contains("effect")) seen.Add("effect");
				if (effect == null && seen.Contains("effect") && !seen.Contains("effect gone")) seen.Add("effect gone");
				if (Host.Program.Lua("return hit ~= nil") == "lua: True" && !seen.Contains("hit")) seen.Add("hit");
			}
			Dump(string.Join(",", seen));
			Assert.Equal(new[] { "effect", "hit", "effect gone" }, seen);
			Assert.Equal("lua: 1", Host.Program.Lua("return hit"));
			Assert.False(Thrown());
		}
	}
}
