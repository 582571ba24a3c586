using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using CoreSystem;
using PRIRORIO.Battle;
using UnityEngine;
using Xunit;
using Player = UnityEngine.Player;

namespace Program.Tests
{
	[Collection("Game")]
	public class BattleTests
	{
		/// <summary>Enters map 1's battle after a boot as the README's lua lines do: the map id on the player, then the battle scene.</summary>
		static BattleManager Enter(int frames = 3)
		{
			TestBoot.Boot();
			PrirorioDic.player.MapId = 1;
			LuaToCHelper.LoadScene(Host.Scenes.Battle);
			LuaToCHelper.StartScene();
			for (int i = 0; i < frames; i++) Player.Step();
			return BattleManager.Instance;
		}

		static bool Thrown()
		{
			lock (TestBoot.Log) return TestBoot.Log.Exists(line => line.Contains("Exception"));
		}

		[Fact]
		public void SetupBuildsTeamsWithTheirViewsAndRunsFrames()
		{
			BattleManager battle = Enter(300);

			List<Team> teams = battle.Container.GetBattle().teams;
			Assert.Equal(new[] { "commando", "sniper", "volunteer" }, teams[0].units.Select(u => ((PRIRORIO.Battle.Hero)u).job));
			Assert.Equal(3, teams[1].units.Count);
			Assert.NotNull(teams[1].units[0].GetAspect<Guard>());
			Assert.NotNull(teams[1].units[1].GetAspect<Patrol>());
			Assert.NotNull(teams[1].units[2].GetAspect<PointGuard>());
			Assert.IsType<SniperView>(teams[0].units[1].UnitView);
			Assert.IsType<VolunteerView>(teams[0].units[2].UnitView);
			Assert.IsType<MonsterView>(teams[1].units[0].UnitView);
			foreach (Unit unit in teams[0].units.Concat(teams[1].units))
			{
				Assert.Equal(unit.Id.ToString(), unit.UnitView.name);
				Assert.NotNull(unit.UnitView.LifeBarView);
			}
			Assert.Equal(3, GameObject.Find("cameraCenter").GetComponent<CinemachineTargetGroup>().m_Targets.Length);
			Assert.NotNull(BattleGroundView.objPoolMgr.Get("ObjPacks/Weapons/Weapon1/o_w_weapon1_bullet").GetComponent<BulletView>());
			Assert.NotNull(BattleGroundView.Instance.heroSelectedCircleTrans);
			Assert.False(Thrown());
		}
	}
}
