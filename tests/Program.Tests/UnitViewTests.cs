using System.Collections.Generic;
using CoreSystem;
using PRIRORIO.Battle;
using UnityEngine;
using Xunit;
using Player = UnityEngine.Player;

namespace Program.Tests
{
	[Collection("Game")]
	public class UnitViewTests
	{
		/// <summary>Enters map 1's battle as BattleTests.Enter does (copied): the map id, the scene, frames; the heroes shown.</summary>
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

		static Unit Unit(int team, int index)
		{
			return BattleManager.Instance.Container.GetBattle().teams[team].units[index];
		}

		static void Steps(int frames)
		{
			for (int i = 0; i < frames; i++) Player.Step();
		}

		/// <summary>Lua's receiver of the game's messages prints each "msg key" it gets: bubbles by their key, others by their argument.</summary>
		static void LuaListens()
		{
			Host.Program.Lua("ForLuaHelper.AddLuaFuncForC(function(msg, arg) print('toLua ' .. msg .. ' ' .. (msg == 'CombatBubble' and arg.bubbleMsg or tostring(arg))) end, 'SendMsgToLua')");
		}

		static int Told(string line)
		{
			lock (TestBoot.Log) return TestBoot.Log.FindAll(l => l.Contains("toLua " + line)).Count;
		}

		static bool Thrown()
		{
			lock (TestBoot.Log) return TestBoot.Log.Exists(line => line.Contains("Exception"));
		}

		[Fact]
		public void AValidatedAttackShootsABulletThatDamagesItsTarget()
		{
			Enter();
			Unit hero = Unit(0, 0), enemy = Unit(1, 0);
			hero.UnitView.transform.position = enemy.UnitView.transform.position + new Vector3(0, 0, -4);
			int hp = enemy.CurHp, ammo = hero.LeftBullet;

			BattleManager.Instance.Perform(new AttackAction(hero, enemy));
			Steps(10);
			Assert.Equal(ammo - 1, hero.LeftBullet);
			Steps(60);
			Assert.Equal(hp - ((ICombatable)hero).AttackPoints, enemy.CurHp);
			Assert.False(Thrown());
		}
	}
}
