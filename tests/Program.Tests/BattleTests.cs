/*
 * Drives battles through TestBoot and Player.Step, then checks units, views and the notifications
 * the game posts. Most tests enter map 1 through Enter, while one enters map 3. Each test acts
 * either directly, through LuaToCHelper or BattleManager.Perform, or through simulated input from
 * TouchScreen and Host.Program.Type, then steps frames and asserts. Heard attaches a list to one
 * notification so that a test can inspect the posts that follow. Observers added that way are
 * declared in this test assembly, and LeavingTheBattleUnregistersItsObservers relies on that to
 * tell them apart from the game's own. Units are addressed as TestBoot.Unit(team, index).
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using CoreSystem;
using PRIRORIO.Battle;
using UnityEngine;
using Xunit;
using Player = UnityEngine.Player;
using System.Reflection;
using SyleRel.Notifications;
using UnityEngine.EventSystems;

namespace Program.Tests
{
	/// <summary>
	/// The "Game" collection disables parallel runs, so these tests never overlap with others that
	/// touch the same static game state.
	/// </summary>
	[Collection("Game")]
	public class BattleTests
	{
		/// <summary>
		/// Passes map 1 and the frame count to TestBoot.EnterBattle; 3 frames is the default most
		/// tests here use.
		/// </summary>
		static BattleManager Enter(int frames = 3)
		{
			return TestBoot.EnterBattle(1, frames);
		}

		[Fact]
		public void SetupBuildsTeamsWithTheirViewsAndRunsFrames()
		{
			// Steps 300 frames before checking, so the asserts see settled state and the final
			// Thrown check covers all those frames.
			BattleManager battle = Enter(300);

			List<Team> teams = battle.Container.GetBattle().teams;
			// The cast to Hero requires every team 0 unit to be a hero; the jobs must come in this
			// slot order.
			Assert.Equal(new[] { "commando", "sniper", "volunteer" }, teams[0].units.Select(u => ((PRIRORIO.Battle.Hero)u).job));
			Assert.Equal(3, teams[1].units.Count);
			// Enemy behaviours by slot: a guard at index 0, a patrol at 1 and a point guard at 2.
			Assert.NotNull(teams[1].units[0].GetAspect<Guard>());
			Assert.NotNull(teams[1].units[1].GetAspect<Patrol>());
			Assert.NotNull(teams[1].units[2].GetAspect<PointGuard>());
			Assert.IsType<SniperView>(teams[0].units[1].UnitView);
			Assert.IsType<VolunteerView>(teams[0].units[2].UnitView);
			Assert.IsType<MonsterView>(teams[1].units[0].UnitView);
			foreach (Unit unit in teams[0].units.Concat(teams[1].units))
			{
				// View objects are named by unit id, which is how taps find them: "3" and "4" are
				// Unit(0,0) and Unit(0,1), while "0" and "1" are Unit(1,0) and Unit(1,1).
				Assert.Equal(unit.Id.ToString(), unit.UnitView.name);
				Assert.NotNull(unit.UnitView.LifeBarView);
			}
			// Three camera targets, as many as team 0 has units.
			Assert.Equal(3, GameObject.Find("cameraCenter").GetComponent<CinemachineTargetGroup>().m_Targets.Length);
			Assert.NotNull(BattleGroundView.objPoolMgr.Get("ObjPacks/Weapons/Weapon1/o_w_weapon1_bullet").GetComponent<BulletView>());
			Assert.NotNull(BattleGroundView.Instance.heroSelectedCircleTrans);
			// Thrown reports whether anything threw during the run.
			Assert.False(TestBoot.Thrown());
		}

		/// <summary>Records the arguments of every post of a notification from now on.</summary>
		static List<object> Heard(string notification)
		{
			// Appends each post's argument in arrival order; the observer is never removed, so the
			// list keeps growing until the test ends.
			List<object> heard = new List<object>();
			NotificationCenter.instance.AddObserver((sender, e) => heard.Add(e), notification);
			return heard;
		}

		[Fact]
		public void LeavingTheBattleUnregistersItsObservers()
		{
			Enter(60);
			// Confirms game time passed 0.9 s over the 60 frames, so the battle really ran before
			// it is left.
			Assert.True(GameTime.instance.gameTime > 0.9f);

			// Loading the boot scene and stepping once leaves the battle; from here on only
			// observers added by tests may remain.
			Player.LoadScene(Host.Scenes.Boot);
			Player.Step();

			// The game's observers left in the notification center (not those of these tests).
			var table = (System.Collections.IDictionary)typeof(NotificationCenter).GetField("table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NotificationCenter.instance);
			foreach (string name in new[] { "OnUnitClick", "PlayerUnitDragDone", "TerrainClick", "UnitMoveStatusChange", "UnitRealMove", "OnGameWin", ActionHelper.PerformNotification<DamageAction>(), ActionHelper.ValidateNotification<AttackAction>() })
			{
				// A name with no entry yields an empty loop and counts as clean.
				foreach (object observer in table.Contains(name) ? (System.Collections.IList)table[name] : new object[0])
				{
					System.Delegate handler = (System.Delegate)observer.GetType().GetField("handler").GetValue(observer);
					// A remaining handler passes only if it is declared in this assembly, for
					// example a Heard lambda; a game handler fails and reports its notification
					// and method name.
					Assert.True(handler.Method.DeclaringType.Assembly == typeof(BattleTests).Assembly, name + " " + handler.Method.Name);
				}
			}
		}

		[Fact]
		public void ALethalDamageRunsTheDeathInTheSameSequence()
		{
			Enter();
			Unit enemy = TestBoot.Unit(1, 0);
			List<object> order = new List<object>();
			// Records begin and end of sequence, completion, and the damage and death performs,
			// keeping only posts whose argument is a DamageAction or DeathAction.
			foreach (string name in new[] { ActionSystem.beginSequenceNotification, ActionHelper.PerformNotification<DamageAction>(), ActionHelper.PerformNotification<DeathAction>(), ActionSystem.endSequenceNotification, ActionSystem.completeNotification })
			{
				string n = name;
				NotificationCenter.instance.AddObserver((sender, e) => { if (e is DamageAction || e is DeathAction) order.Add(n + " " + e.GetType().Name); }, name);
			}

			// Damage equal to the current HP is lethal.
			LuaToCHelper.DamageAction(TestBoot.Unit(0, 0), enemy, enemy.CurHp);
			Player.Step();

			// The DeathAction's begin, perform and end all fall inside the DamageAction's
			// sequence, and completion is posted once, for the damage.
			Assert.Equal(new object[] {
				"ActionSystem.beginSequenceNotification DamageAction", "DamageAction.PerformNotification DamageAction",
				"ActionSystem.beginSequenceNotification DeathAction", "DeathAction.PerformNotification DeathAction",
				"ActionSystem.endSequenceNotification DeathAction", "ActionSystem.endSequenceNotification DamageAction",
				"ActionSystem.completeNotification DamageAction" }, order);
		}

		[Fact]
		public void DamageLowersHpAndKillsAtZero()
		{
			Enter();
			Unit enemy = TestBoot.Unit(1, 0);
			// HP is read first so the checks are relative: with 10 HP, 1 damage leaves 9, and 10
			// more is lethal.
			int hp = enemy.CurHp;

			LuaToCHelper.DamageAction(TestBoot.Unit(0, 0), enemy, 1);
			Assert.Equal(hp - 1, enemy.CurHp);
			Assert.False(enemy.IsDead);

			LuaToCHelper.DamageAction(TestBoot.Unit(0, 0), enemy, hp);
			// Death is checked before any frame is stepped, so it happens inside the DamageAction
			// call.
			Assert.True(enemy.IsDead);
			Assert.Equal(UnitStatus.Die, enemy.UnitStatus);
			// A dead monster's view leaves the static monsterViews list.
			Assert.DoesNotContain((MonsterView)enemy.UnitView, MonsterView.monsterViews);
			// Steps one frame after the death to check that no frame throws on the dead unit.
			Player.Step();
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void AHeroDodgesByItsMissRateAndAHealStopsAtMaxHp()
		{
			Enter();
			PRIRORIO.Battle.Hero hero = (PRIRORIO.Battle.Hero)TestBoot.Unit(0, 0);
			List<object> dodged = Heard("OnDodge");
			// A miss rate of 1, set in mixed form through MixControl, makes the hero dodge;
			// OnDodge carries the damage amount, 10.
			hero.MissRate = MixControl.SetMix(1f);

			LuaToCHelper.DamageAction(TestBoot.Unit(1, 0), hero, 10);
			Assert.Equal(new object[] { 10 }, dodged);
			Assert.Equal(hero.MaxHp, hero.CurHp);

			// With no miss rate, 10 damage leaves MaxHp-10, and -25 heals 25; that would overshoot
			// by 15, but HP stops at MaxHp.
			hero.MissRate = 0;
			LuaToCHelper.DamageAction(TestBoot.Unit(1, 0), hero, 10);
			LuaToCHelper.DamageAction(TestBoot.Unit(1, 0), hero, -25);
			Assert.Equal(hero.MaxHp, hero.CurHp);
		}

		[Fact]
		public void AnAttackIsRefusedOnCooldownAndMakesNoise()
		{
			Enter();
			Unit hero = TestBoot.Unit(0, 0);
			List<object> noises = Heard(ActionHelper.PerformNotification<NoiseAction>());
			List<object> cancelled = Heard(typeof(AttackAction).CancelNotification());
			// The first attack is accepted: nothing is cancelled and AttackCD is set to
			// AttackFreq.
			BattleManager.Instance.Perform(new AttackAction(hero, TestBoot.Unit(1, 0)));
			Assert.Empty(cancelled);
			Assert.Equal(((ICombatable)hero).AttackFreq, ((ICombatable)hero).AttackCD);
			// The noise is posted only after a frame step.
			Player.Step();
			Assert.Single(noises);

			// A second attack while the cooldown runs is cancelled and makes no second noise.
			BattleManager.Instance.Perform(new AttackAction(hero, TestBoot.Unit(1, 0)));
			Player.Step();
			Assert.Single(cancelled);
			Assert.Single(noises);
		}

		[Fact]
		public void AQuietHeroMovesWithoutNoise()
		{
			Enter();
			PRIRORIO.Battle.Hero hero = (PRIRORIO.Battle.Hero)TestBoot.Unit(0, 0);
			List<object> noises = Heard(ActionHelper.PerformNotification<NoiseAction>());
			List<object> stops = Heard(ActionHelper.PerformNotification<MoveStopAction>());
			hero.IsQuiet = true;

			// A move of 0.2 units ends within the 12 stepped frames; the stop is matched by source
			// because other units post stops too.
			BattleManager.Instance.Perform(new MoveStartAction(hero, new Vector3(0, 0, 0.2f)));
			Assert.True(hero.IsMoving);
			for (int i = 0; i < 12; i++) Player.Step();
			Assert.Empty(noises);
			Assert.Single(stops, s => ((MoveStopAction)s).source == hero);
			Assert.False(hero.IsMoving);
		}

		[Fact]
		public void ATapSelectsAHeroAndADragOntoTheGroundMovesIt()
		{
			Enter();
			// Activates the heroes and steps a frame before any input, as every input test here
			// does.
			LuaToCHelper.SetAllHeroActive(true);
			Player.Step();
			List<object> moves = Heard(ActionHelper.PerformNotification<MoveStartAction>());

			Assert.True(TouchScreen.Tap("4"));
			// Dragging hero 4 onto the ground point (6,0,6) makes that point the destination of
			// its move.
			Assert.True(TouchScreen.Drag("4", new Vector3(6, 0, 6)));
			for (int i = 0; i < 10; i++) Player.Step();

			// The enemies' own routes post moves too: the hero's is the one ordered.
			MoveStartAction move = Assert.Single(moves.Cast<MoveStartAction>(), m => m.source == TestBoot.Unit(0, 1));
			Assert.Equal(new Vector3(6, 0, 6), move.des);
		}

		[Fact]
		public void ADragOntoAnEnemyAndATapOnItOrderAttacks()
		{
			Enter();
			LuaToCHelper.SetAllHeroActive(true);
			Player.Step();
			List<object> orders = Heard("UnitSetAttackTar");

			// Dragging hero "3" onto enemy "0" orders an attack on Unit(1,0). Tapping "3"
			// reselects it, then tapping enemy "1" orders an attack on Unit(1,1). UnitSetAttackTar
			// carries each target.
			Assert.True(TouchScreen.Drag("3", "0"));
			TouchScreen.Tap("3");
			Assert.True(TouchScreen.Tap("1"));

			Assert.Equal(new object[] { TestBoot.Unit(1, 0), TestBoot.Unit(1, 1) }, orders);
		}

		/// <summary>Shows the heroes and taps hero 4; returns the moves started from then on.</summary>
		static List<object> SelectHero4()
		{
			Enter();
			LuaToCHelper.SetAllHeroActive(true);
			Player.Step();
			List<object> moves = Heard(ActionHelper.PerformNotification<MoveStartAction>());
			// Typing an object's name taps it; here that selects hero 4, which is Unit(0,1).
			Host.Program.Type("4");
			return moves;
		}

		[Fact]
		public void AGroundTapMovesTheSelectedHeroUnlessItSnipes()
		{
			List<object> moves = SelectHero4();

			((sniper)TestBoot.Unit(0, 1)).isSniping = true;
			Host.Program.Type("tap -5,0,5");
			for (int i = 0; i < 20; i++) Player.Step();
			Assert.DoesNotContain(moves.Cast<MoveStartAction>(), m => m.source == TestBoot.Unit(0, 1));

			((sniper)TestBoot.Unit(0, 1)).isSniping = false;
			Host.Program.Type("tap -5,0,5");
			for (int i = 0; i < 10; i++) Player.Step();
			Assert.Equal(new Vector3(-5, 0, 5), Assert.Single(moves.Cast<MoveStartAction>(), m => m.source == TestBoot.Unit(0, 1)).des);
		}

		[Fact]
		public void ADoubleGroundTapSendsTheOtherHeroesToTheRallyPointsFlanks()
		{
			List<object> moves = SelectHero4();
			// The hero's position is read before the taps because the rally midpoint is computed
			// from it.
			Vector3 hero = TestBoot.Unit(0, 1).UnitView.transform.position;

			Host.Program.Type("tap -3,0,-6");
			Host.Program.Type("tap -3,0,-6");
			for (int i = 0; i < 10; i++) Player.Step();

			Vector3 tap = new Vector3(-3, 0, -6);
			// The midpoint lies 1.5 units back from the tap toward the hero. With the hero at
			// (-3,0,0), tap minus hero is (0,0,-6), which normalises to (0,0,-1), so the midpoint
			// is (-3,0,-4.5).
			Vector3 midpoint = tap - 1.5f * (tap - hero).normalized;
			// Units can post several moves, so each unit's last destination is the one compared.
			Dictionary<Unit, Vector3> des = moves.Cast<MoveStartAction>().GroupBy(m => m.source).ToDictionary(g => g.Key, g => g.Last().des);
			Assert.Equal(tap, des[TestBoot.Unit(0, 1)]);
			// The flank offset is 1.5 times GetVerticalDir(midpoint); Unit(0,0) goes to the minus
			// side and Unit(0,2) to the plus side.
			Vector3 flank = 1.5f * PlayerIdleState.GetVerticalDir(midpoint);
			Assert.Equal(midpoint - flank, des[TestBoot.Unit(0, 0)]);
			Assert.Equal(midpoint + flank, des[TestBoot.Unit(0, 2)]);
		}

		[Fact]
		public void APatrolWithoutALoopStaysOnceAtItsEndPoint()
		{
			Enter();
			Unit patrol = TestBoot.Unit(1, 1);
			patrol.GetAspect<Patrol>().isLoop = false;
			List<object> starts = Heard(ActionHelper.PerformNotification<MoveStartAction>());
			// Reports whether the patrol has ever been sent to the given point.
			System.Func<Vector3, bool> sent = des => starts.Exists(m => ((MoveStartAction)m).source == patrol && ((MoveStartAction)m).des == des);
			// Waits up to 300 frames for the patrol to head to (10,0,10), then puts it 2 units
			// short of that point to shorten the walk.
			for (int i = 0; i < 300 && !sent(new Vector3(10, 0, 10)); i++) Player.Step();
			patrol.UnitView.transform.position = new Vector3(8, 0, 10);
			float arrived = 0;
			for (int i = 0; i < 600 && !sent(new Vector3(-10, 0, 10)); i++)
			{
				Player.Step();
				Vector3 at = patrol.UnitView.transform.position;
				// Arrival is the first frame within 0.5 of (10,10) on the xz plane, with height
				// ignored.
				if (arrived == 0 && new Vector2(at.x - 10, at.z - 10).magnitude < 0.5f) arrived = GameTime.instance.gameTime;
			}
			// It stays its 1 s at the end point once, then turns back (the tree's steps take about 1 s more, as on a loop).
			Assert.True(arrived > 0 && sent(new Vector3(-10, 0, 10)));
			Assert.InRange(GameTime.instance.gameTime - arrived, 1f, 3f);
		}

		[Fact]
		public void MachinePatrolsJoinOnceWithTheStayTimesOfTheMachines()
		{
			// Map 3: two cameras without an alarm; the first to see a hero calls the machine patrols.
			BattleManager battle = TestBoot.EnterBattle(3);
			LuaToCHelper.SetAllHeroActive(true);
			Unit hero = TestBoot.Unit(0, 0);
			((PRIRORIO.Battle.Hero)hero).IsQuiet = true;
			hero.UnitView.transform.position = new Vector3(10, 0, 5);
			// A quiet hero at (10,0,5) is expected to be seen by a camera, which calls the machine
			// patrol; the wait is up to 240 frames.
			for (int i = 0; i < 240 && battle.machinePatrolsList.Count == 0; i++) Player.Step();

			// Exactly one patrol joins, and it is team 1's first unit.
			Unit patrol = Assert.Single(battle.machinePatrolsList);
			Assert.Same(patrol, TestBoot.Unit(1, 0));
			Assert.IsType<MonsterView>(patrol.UnitView);
			Patrol route = patrol.GetAspect<Patrol>();
			// The route and its stay times, 2 s then 3 s, come from the machines.
			Assert.Equal(new[] { new Vector3(10, 0, 10), new Vector3(-10, 0, 20) }, route.patrolPoints);
			Assert.Equal(new[] { 2f, 3f }, route.pointStayTimes);

			// Out of the camera's sight and back: it calls again, and the patrol is sent there instead of a second one.
			UnitHearExer ear = patrol.UnitView.GetComponent<UnitHearExer>();
			// Waits for the patrol's hearing to pick up a noise, then takes the hero out of sight
			// for 60 frames and brings it back to (8,0,6).
			for (int i = 0; i < 60 && !ear.HasNoise; i++) Player.Step();
			hero.UnitView.transform.position = new Vector3(-30, 0, -30);
			for (int i = 0; i < 60; i++) Player.Step();
			hero.UnitView.transform.position = new Vector3(8, 0, 6);
			// The second call is shown when the heard position moves to within 1 unit of the
			// hero's new spot.
			for (int i = 0; i < 240 && Vector3.Distance(ear.NoisyPos, new Vector3(8, 0, 6)) > 1; i++) Player.Step();
			Assert.InRange(Vector3.Distance(ear.NoisyPos, new Vector3(8, 0, 6)), 0, 1);
			// Team 1 still has one unit, so the second call redirected the patrol instead of
			// adding another.
			Assert.Single(battle.Container.GetBattle().teams[1].units);

			// Killing the patrol removes it from the list at once, without stepping a frame.
			LuaToCHelper.DamageAction(TestBoot.Unit(0, 0), patrol, patrol.CurHp);
			Assert.Empty(battle.machinePatrolsList);
		}

		[Fact]
		public void TheBossCallsGuardsToItsAttackerAtHalfHp()
		{
			Enter();
			Unit boss = TestBoot.Unit(1, 2);
			Unit hero = TestBoot.Unit(0, 0);

			// Half the HP plus one, using integer division, drops the boss below half: 101 HP
			// takes 51 damage and is left with 50, which is under 50.5.
			BattleManager.Instance.Perform(new DamageAction(hero, boss, boss.CurHp / 2 + 1));
			Player.Step();

			// Setup had three enemies, so index 3 is a guard added by the call; its guard point is
			// the attacker's position.
			Guard guard = TestBoot.Unit(1, 3).GetAspect<Guard>();
			Assert.Equal(hero.position, guard.guardPoint);
			Assert.IsType<MonsterView>(TestBoot.Unit(1, 3).UnitView);
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void AWinFromLuaShowsTheWaitPanelUntilTheAdAnswersWithoutReward()
		{
			Enter();
			// Coins are read before the win so that the check below can prove no reward was paid.
			int coins = PrirorioDic.player.Coin;

			// Lua receives true, and the wait panel is up straight away.
			Assert.Equal("lua: True", Host.Program.Lua("return ForLuaHelper.SendMessageToC('OnGameWin', 1)"));
			Assert.True(LuaFramework.LuaHelper.GetPanelManager().CheckView<WaitCPanel>());
			// Two frames later the panel is gone and the coin count is unchanged.
			for (int i = 0; i < 2; i++) Player.Step();

			Assert.False(LuaFramework.LuaHelper.GetPanelManager().CheckView<WaitCPanel>());
			Assert.Equal(coins, PrirorioDic.player.Coin);
		}
	}
}
