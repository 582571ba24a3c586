/*
 * Runs the battle AI frame by frame against real game scenes. Each test enters a map through
 * Enter, records performed game actions with Performed (an observer on the action's perform
 * notification that fills a list), and then advances frames with Until, which steps until a
 * condition holds or a frame budget runs out. Assertions check ground-plane distances from Flat,
 * unit statuses, notifications and the recorded actions. Place moves a hero and orders it to hold
 * that point, and Slot reads an attacker's slot position. All tests share the xUnit "Game"
 * collection, so xUnit runs them one at a time rather than in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreSystem;
using PRIRORIO.Battle;
using SyleRel.Notifications;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Player = UnityEngine.Player;

namespace Program.Tests
{
	/// <summary>The battle's AI: the units' trees, routes, hearing, sight, slots, cameras, towers and alarms.</summary>
	[Collection("Game")]
	public class BattleAiTests
	{
		/// <summary>Enters a map's battle as BattleTests.Enter does (map 2 holds the camera, the alarm and the watchtower) and shows the heroes as Lua does.</summary>
		static void Enter(int map = 1)
		{
			TestBoot.EnterBattle(map, 3);
			LuaToCHelper.SetAllHeroActive(true);
			// One frame is stepped after the heroes are activated, so each test starts with that
			// frame already run.
			Player.Step();
		}

		[Fact]
		public void APatrolStaysAtItsPointThenWalksToTheNextAndBack()
		{
			Enter();
			// The heroes keep quiet as Lua makes them: none fires at the patrol passing in range.
			ForLuaHelper.SendMessageToC("SetAllHeroQuietness", true);
			Unit patrol = TestBoot.Unit(1, 1);
			// The observer is added before any frame is stepped, so every later move start is
			// recorded; route keeps only the patrol's destinations, in the order they were
			// performed.
			List<MoveStartAction> starts = Performed<MoveStartAction>();
			Func<Vector3[]> route = () => starts.Where(a => a.source == patrol).Select(a => a.des).ToArray();

			// The first start must come after more than two seconds of game time, which shows the
			// patrol waited at its point before walking.
			Assert.True(Until(() => route().Length == 1, 200));
			Assert.True(GameTime.instance.gameTime > 2f);
			Assert.Equal(new Vector3(10, 0, 10), route()[0]);
			// Moving the patrol two units short of (10,0,10) lets it arrive quickly. The next
			// start must then head to (-10,0,10) while the patrol is still within 0.5 of the first
			// point, so it rested there before leaving.
			patrol.UnitView.transform.position = new Vector3(8, 0, 10);
			Assert.True(Until(() => route().Length == 2, 400));
			Assert.Equal(new Vector3(-10, 0, 10), route()[1]);
			Assert.True(Flat(patrol, new Vector3(10, 0, 10)) < 0.5f);
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void AGuardWandersWithinItsRadiusAndRests()
		{
			Enter();
			Unit guard = TestBoot.Unit(1, 0);
			Vector3 point = guard.GetAspect<Guard>().guardPoint;
			List<MoveStartAction> starts = Performed<MoveStartAction>();
			float farthest = 0, stopped = 0, rest = 0;
			NotificationCenter.instance.AddObserver((sender, e) => { if (((MoveStopAction)e).source == guard) stopped = GameTime.instance.gameTime; }, ActionHelper.PerformNotification<MoveStopAction>());

			// Each frame the lambda records the guard's farthest distance from its point and the
			// time since its last stop. The loop ends on the guard's second move start, so rest is
			// the pause before that start.
			Assert.True(Until(() => { farthest = Mathf.Max(farthest, Flat(guard, point)); rest = GameTime.instance.gameTime - stopped; return starts.Count(a => a.source == guard) >= 2; }, 900));
			Assert.True(farthest <= 6.01f);
			Assert.InRange(rest, 1.9f, 2.2f);
			// Every wander target lies between about 1 and 6 units from the guard point, never on
			// the point itself.
			Assert.All(starts.Where(a => a.source == guard), a => Assert.InRange((a.des - point).magnitude, 0.99f, 6.01f));
		}

		[Fact]
		public void ANoiseIsHeardAndWalkedTo()
		{
			Enter();
			Unit guard = TestBoot.Unit(1, 2);
			Vector3 noise = new Vector3(0, 0, 25);
			UnitHearExer ear = guard.UnitView.GetComponent<UnitHearExer>();

			// No frame is stepped before the asserts, so the ear must register the noise during
			// Perform itself.
			BattleManager.Instance.Perform(new NoiseAction(null, noise, 1f));
			Assert.True(ear.HasNoise);
			Assert.Equal(noise, ear.NoisyPos);
			Assert.True(Until(() => Flat(guard, noise) < 3.2f, 400));
			Assert.False(TestBoot.Unit(1, 0).UnitView.GetComponent<UnitHearExer>().HasNoise);
		}

		[Fact]
		public void AHeroInViewIsSeenAndAttacked()
		{
			Enter();
			Unit guard = TestBoot.Unit(1, 2), hero = TestBoot.Unit(0, 0);
			List<AttackAction> attacks = Performed<AttackAction>();
			List<object> seen = new List<object>();
			NotificationCenter.instance.AddObserver((sender, e) => seen.Add(e), "UnitSeeTargetChage", guard.UnitView.gameObject);
			// With its PointGuard disabled and the hero quiet, the guard stops and the hero does
			// not shoot first. The guard's NavMeshAgent must come to rest so that eye.forward is
			// settled before the hero is placed four units ahead.
			guard.GetAspect<PointGuard>().Disabled = true;
			((PRIRORIO.Battle.Hero)hero).IsQuiet = true;
			Transform eye = guard.UnitView.transform;
			for (int i = 0; i < 90; i++) Player.Step();
			Assert.True(Until(() => eye.GetComponent<UnityEngine.AI.NavMeshAgent>().velocity == Vector3.zero, 120));

			Place(hero, eye.position + eye.forward * 4);
			Assert.True(Until(() => attacks.Any(a => a.source == guard), 120));
			// The first see-target notification posted on the guard's object carries the hero's
			// view.
			Assert.Same(hero.UnitView, seen[0]);
			Assert.Same(hero, attacks.First(a => a.source == guard).target);
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void ACorpseInViewIsFound()
		{
			Enter();
			Unit guard = TestBoot.Unit(1, 2), patrol = TestBoot.Unit(1, 1);
			MonsterView finder = (MonsterView)guard.UnitView;
			guard.GetAspect<PointGuard>().Disabled = true;
			for (int i = 0; i < 90; i++) Player.Step();
			Assert.True(Until(() => finder.GetComponent<UnityEngine.AI.NavMeshAgent>().velocity == Vector3.zero, 120));

			// Damage equal to the patrol's current HP kills it. The corpse is then put 4 units
			// ahead of the finder and 0.85 to its side, rotated into the finder's own frame, so it
			// lies off the centre line, and it must be found within 10 frames.
			LuaToCHelper.DamageAction(TestBoot.Unit(0, 0), patrol, patrol.CurHp, "gun");
			Player.Step();
			patrol.UnitView.transform.position = finder.transform.position + finder.transform.forward * 4 + finder.transform.rotation * new Vector3(0.85f, 0, 0);
			Assert.True(Until(() => finder.sawCorpseIds.Contains(patrol.Id), 10));
			Assert.Equal(patrol.UnitView.transform.position, finder.corpsPos);
		}

		[Fact]
		public void AFleeingSoldierRunsToItsNearestAlly()
		{
			Enter();
			Unit soldier = TestBoot.Unit(1, 2), ally = TestBoot.Unit(1, 0);

			// Setting Escape starts the flight. The soldier must leave Escape within 600 frames
			// and end in Move, within 2 units of the ally.
			soldier.UnitStatus = UnitStatus.Escape;
			Assert.True(Until(() => soldier.UnitStatus != UnitStatus.Escape, 600));
			Assert.True(Flat(soldier, ally.UnitView.transform.position) <= 2);
			Assert.Equal(UnitStatus.Move, soldier.UnitStatus);
		}

		[Fact]
		public void AHeroOrderedToAttackChasesItsTarget()
		{
			Enter();
			Unit hero = TestBoot.Unit(0, 0), patrol = TestBoot.Unit(1, 1);
			List<MoveStartAction> starts = Performed<MoveStartAction>();
			List<AttackAction> attacks = Performed<AttackAction>();
			((PRIRORIO.Battle.Hero)hero).IsQuiet = true;

			// Tapping the hero and then the patrol by their id strings gives the attack order.
			Assert.True(TouchScreen.Tap(hero.Id.ToString()));
			Assert.True(TouchScreen.Tap(patrol.Id.ToString()));
			Assert.True(Until(() => attacks.Any(a => a.source == hero), 600));
			Assert.Contains(starts, a => a.source == hero);
			Assert.Same(patrol, attacks.First(a => a.source == hero).target);
			// In range counts to the target's collider, half a unit short of its centre.
			Assert.InRange(Flat(hero, patrol.UnitView.transform.position), ((ICombatable)hero).AttackRange - 0.5f, ((ICombatable)hero).AttackRange + 0.75f);
		}

		[Fact]
		public void AHeroFiresAtTheNearestEnemyInRangeUnlessQuiet()
		{
			Enter();
			Unit hero = TestBoot.Unit(0, 0), patrol = TestBoot.Unit(1, 1);
			HeroAgent agent = hero.UnitView.GetComponent<HeroAgent>();
			List<AttackAction> attacks = Performed<AttackAction>();
			((PRIRORIO.Battle.Hero)hero).IsQuiet = true;
			// The hero stands 4 units from the patrol. While the hero is quiet, 30 frames must
			// pass without it firing.
			Place(hero, patrol.UnitView.transform.position + new Vector3(0, 0, -4));
			for (int i = 0; i < 30; i++) Player.Step();
			Assert.DoesNotContain(attacks, a => a.source == hero);

			// A direct call still fires while quiet: the first call gives success and exactly one
			// attack on the patrol, and an immediate second call gives running. Once quiet is
			// cleared, the hero's own tree fires the second shot.
			Assert.Equal(behaviac.EBTStatus.BT_SUCCESS, agent.AttackEnemyInRange());
			Assert.Same(patrol, Assert.Single(attacks, a => a.source == hero).target);
			Assert.Equal(behaviac.EBTStatus.BT_RUNNING, agent.AttackEnemyInRange());
			((PRIRORIO.Battle.Hero)hero).IsQuiet = false;
			Assert.True(Until(() => attacks.Count(a => a.source == hero) == 2, 200));
		}

		[Fact]
		public void TwoAttackersTakeDifferentSlotsAroundTheirTarget()
		{
			Enter();
			Unit hero = TestBoot.Unit(0, 0), guard = TestBoot.Unit(1, 0), patrol = TestBoot.Unit(1, 1);
			((PRIRORIO.Battle.Hero)hero).IsQuiet = true;
			// One point of damage from the hero to each monster turns both on the hero, and after
			// 10 frames their nav destinations are their slots.
			LuaToCHelper.DamageAction(hero, guard, 1, "gun");
			LuaToCHelper.DamageAction(hero, patrol, 1, "gun");
			for (int i = 0; i < 10; i++) Player.Step();

			Vector3 a = guard.UnitView.GetComponent<UnityEngine.AI.NavMeshAgent>().destination;
			Vector3 b = patrol.UnitView.GetComponent<UnityEngine.AI.NavMeshAgent>().destination;
			Vector3 center = hero.UnitView.transform.position;
			// Slots lie on a ring one unit inside each attacker's range, checked to two decimal
			// places. For example, with a range of 8 the slot is 7 from the hero. The two slots
			// must be over a unit apart.
			Assert.Equal(((ICombatable)guard).AttackRange - 1, (a - center).magnitude, 2);
			Assert.Equal(((ICombatable)patrol).AttackRange - 1, (b - center).magnitude, 2);
			Assert.True((a - b).magnitude > 1);
			Assert.Equal(guard.msp, guard.UnitView.GetComponent<UnityEngine.AI.NavMeshAgent>().speed);
		}

		[Fact]
		public void AQueuedCorpseCheckIsWalkedToAndDropped()
		{
			Enter();
			MonsterView monster = (MonsterView)TestBoot.Unit(1, 2).UnitView;
			EnemyAgent agent = monster.GetComponent<EnemyAgent>();
			// corpsPos is set before the check event is queued. The event is pending at once, and
			// it must clear within 600 frames with the monster within 4 units of the corpse.
			monster.corpsPos = new Vector3(0, 0, 22);

			monster.AddCheckCorpsEvent(monster.corpsPos);
			Assert.True(agent.IsHaveEventToDo());
			Assert.True(Until(() => !agent.IsHaveEventToDo(), 600));
			Assert.True(Flat(monster.Unit, monster.corpsPos) < 4);
		}

		[Fact]
		public void TheCameraRaisesItsAlarmAndTheAlarmCallsAMonster()
		{
			Enter(2);
			Unit hero = TestBoot.Unit(0, 0), soldier = TestBoot.Unit(1, 0);
			Vector3 camera = TestBoot.Unit(2, 0).UnitView.transform.position;
			Alertor alarm = BattleManager.Instance.alertorDic["alarm1"];
			UnitHearExer ear = soldier.UnitView.GetComponent<UnitHearExer>();
			((PRIRORIO.Battle.Hero)hero).IsQuiet = true;
			Assert.False(alarm.rotateLightObj.activeSelf);

			// The hero is put 5 units from the camera. The alarm light must come on and play its
			// clip, and soldier (1,0) must hear a noise at the camera's position within 5 frames.
			Place(hero, camera + new Vector3(0, 0, -5));
			Assert.True(Until(() => alarm.rotateLightObj.activeSelf, 240));
			Assert.Equal("s_alarm", alarm.audioSource.clip.name);
			Assert.True(Until(() => ear.HasNoise, 5));
			Assert.Equal(camera, ear.NoisyPos);
			// The timer starts once the noise is heard. The light must go off 8 to 10.1 seconds
			// later, after the soldier has come within 8 units of the camera.
			float start = GameTime.instance.gameTime;
			Assert.True(Until(() => Flat(soldier, camera) < 8, 300));
			Assert.True(Until(() => !alarm.rotateLightObj.activeSelf, 600));
			Assert.InRange(GameTime.instance.gameTime - start, 8f, 10.1f);
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void TheCameraDoesNotLockOnASoldierInFrontOfIt()
		{
			Enter(2);
			Unit soldier = TestBoot.Unit(1, 0);
			List<object> alerts = new List<object>();
			NotificationCenter.instance.AddObserver((sender, e) => alerts.Add(e), "OnAlerting");
			// Setting guardPoint and the position together puts the soldier at (10,0,6) and keeps
			// it there. Over 240 frames no OnAlerting notification may be posted.
			soldier.GetAspect<PointGuard>().guardPoint = soldier.UnitView.transform.position = new Vector3(10, 0, 6);

			for (int i = 0; i < 240; i++) Player.Step();
			Assert.Empty(alerts);
		}

		[Fact]
		public void AWatchtowerSetsNearbyMonstersOnAHeroInRange()
		{
			Enter(2);
			Unit hero = TestBoot.Unit(0, 0), soldier = TestBoot.Unit(1, 1);
			WatchTower tower = (WatchTower)TestBoot.Unit(2, 1).UnitView;
			List<AttackAction> attacks = Performed<AttackAction>();
			List<object> targets = new List<object>();
			// This observer listens only for notifications posted on the soldier's game object.
			NotificationCenter.instance.AddObserver((sender, e) => targets.Add(e), "UnitSetAttackTar", soldier.UnitView.gameObject);
			((PRIRORIO.Battle.Hero)hero).IsQuiet = true;

			// One frame is enough for a hero 7 units from the tower to set the tower alerting and
			// give the soldier the hero as its target.
			Place(hero, tower.transform.position + new Vector3(0, 0, -7));
			Player.Step();
			Assert.True(tower.isAlerting);
			Assert.Same(hero, targets[0]);
			Assert.True(Until(() => attacks.Any(a => a.source == soldier && a.target == hero), 600));
		}

		[Fact]
		public void LeavingTheBattleRemovesTheAgentsObservers()
		{
			Enter(2);
			// Loading the Boot scene and stepping a frame leaves the battle, so its components are
			// torn down.
			Player.LoadScene(Host.Scenes.Boot);
			Player.Step();

			// Reflection reads NotificationCenter's private table, which maps each notification
			// name to a list of observer entries, each with a public handler field. None of the
			// three notifications may keep a handler whose target is a component.
			var table = (System.Collections.IDictionary)typeof(NotificationCenter).GetField("table", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(NotificationCenter.instance);
			foreach (string name in new[] { "UnitSeeTargetChage", "UnitSeeChage", "UnitSetAttackTar" })
			{
				// The game's own observers only: handlers of components.
				foreach (object observer in (System.Collections.IList)table[name])
					Assert.False(((Delegate)observer.GetType().GetField("handler").GetValue(observer)).Target is Component, name);
			}
		}

		/// <summary>Steps frames until done holds (at most frames); says whether it held.</summary>
		static bool Until(Func<bool> done, int frames)
		{
			// done is checked before each step and once more at the end. A condition already true
			// costs no frame, and one met on the last allowed step still counts.
			for (int i = 0; i < frames && !done(); i++) Player.Step();
			return done();
		}

		static List<T> Performed<T>() where T : GameAction
		{
			// The returned list stays live: the observer appends every later perform of T for the
			// rest of the run.
			List<T> heard = new List<T>();
			NotificationCenter.instance.AddObserver((sender, e) => heard.Add((T)e), ActionHelper.PerformNotification<T>());
			return heard;
		}

		/// <summary>Puts a hero at a point and orders it to stay there, as Lua's HeroMovePos does.</summary>
		static void Place(Unit hero, Vector3 pos)
		{
			// The transform is set first so the hero is at the point at once; the move order then
			// targets that same point.
			hero.UnitView.transform.position = pos;
			LuaToCHelper.HeroMovePos(hero.UnitView.transform, pos);
		}

		static float Flat(Unit unit, Vector3 pos)
		{
			// Height is dropped, so (3,2,4) against the origin gives 5.
			Vector3 d = unit.UnitView.transform.position - pos;
			d.y = 0;
			return d.magnitude;
		}

		[Fact]
		public void AnAttackerSwitchingTargetsKeepsToItsOwnSlots()
		{
			Enter();
			// Pausing keeps every unit still while slots are queried. Both heroes are at x = ±5,
			// and both monsters are at (0,0,40).
			BattleGroundView.Instance.OnPause(true);
			Unit a = TestBoot.Unit(0, 0), b = TestBoot.Unit(0, 1), guard = TestBoot.Unit(1, 0), patrol = TestBoot.Unit(1, 1);
			a.UnitView.transform.position = new Vector3(-5, 0, 0);
			b.UnitView.transform.position = new Vector3(5, 0, 0);
			guard.UnitView.transform.position = patrol.UnitView.transform.position = new Vector3(0, 0, 40);

			// Both attackers face their targets from the same side, so they want the same slot index.
			Vector3 held = Slot(patrol, b), onA = Slot(guard, a);
			// The patrol still holds its slot for b. After releasing the guard's slot, the guard
			// must take a slot for b over a unit away from the patrol's.
			guard.UnitView.GetComponent<SlotAttack>().ReleaseSlot();
			Vector3 onB = Slot(guard, b);
			Assert.True((onB - held).magnitude > 1);
			// Asking again for either target must give the same slot as before.
			Assert.Equal(onA, Slot(guard, a));
			Assert.Equal(onB, Slot(guard, b));
		}

		[Fact]
		public void ASlotIsInSightOfItsTarget()
		{
			Enter();
			BattleGroundView.Instance.OnPause(true);
			Unit hero = TestBoot.Unit(0, 0), guard = TestBoot.Unit(1, 0);
			hero.UnitView.transform.position = new Vector3(-5, 0, 0);
			guard.UnitView.transform.position = new Vector3(-5, 0, 40);
			// A wall just in front of the hero, between it and the slots on the attacker's side.
			GameObject wall = new GameObject("Wall");
			wall.layer = 9;
			// The wall is 20 wide and 0.2 thick, at z = 1.5 between the hero at z = 0 and the
			// guard at z = 40. A slot in sight of the hero must therefore lie on the hero's side,
			// below z = 1.5.
			wall.AddComponent<BoxCollider>().size = new Vector3(20, 4, 0.2f);
			wall.transform.position = new Vector3(-5, 0, 1.5f);

			Assert.True(Slot(guard, hero).z < 1.5f);
		}

		static Vector3 Slot(Unit attacker, Unit target)
		{
			// Only the out position is used; the call's return value is ignored.
			attacker.UnitView.GetComponent<SlotAttack>().GetSlotPosition(target.UnitView.gameObject, out Vector3 pos);
			return pos;
		}

		[Fact]
		public void ACameraKeepsFacingItsTargetThroughAPauseAndALateSweep()
		{
			Enter(2);
			Unit hero = TestBoot.Unit(0, 0);
			Transform head = TestBoot.Unit(2, 0).UnitView.transform.GetChild(0);
			Vector3 front = head.position + new Vector3(0, 0, -5);
			((PRIRORIO.Battle.Hero)hero).IsQuiet = true;
			// off is the angle in degrees between the head's forward direction and the direction
			// to the hero, both flattened onto the ground plane.
			Func<float> off = () => { Vector3 to = hero.UnitView.transform.position - head.position; return Vector3.Angle(new Vector3(head.forward.x, 0, head.forward.z), new Vector3(to.x, 0, to.z)); };

			Place(hero, front);
			Assert.True(Until(() => off() < 2, 240));
			// One frame paused and 30 frames after resuming must leave the head still within 2
			// degrees of the hero.
			BattleGroundView.Instance.OnPause(true);
			Player.Step();
			BattleGroundView.Instance.OnPause(false);
			for (int i = 0; i < 30; i++) Player.Step();
			Assert.True(off() < 2);

			// Lost from sight, then seen again before the sweep is due three seconds after the loss.
			Place(hero, front + new Vector3(0, 0, -60));
			// After 90 frames out of sight, the hero comes back. After 240 more frames, the head
			// must face it again.
			for (int i = 0; i < 90; i++) Player.Step();
			Place(hero, front);
			for (int i = 0; i < 240; i++) Player.Step();
			Assert.True(off() < 2);
		}

		[Fact]
		public void AWatchtowerSeesAVisibleHeroBesideAnInvisibleOne()
		{
			Enter(2);
			WatchTower tower = (WatchTower)TestBoot.Unit(2, 1).UnitView;
			HeroView hidden = HeroView.heroViews[0], seen = HeroView.heroViews[1];
			// The invisible hero stands 7 units in front of the tower and the visible one a unit
			// beside it. One frame must set the tower alerting.
			hidden.Invisibility(10);
			Place(hidden.Unit, tower.transform.position + new Vector3(0, 0, -7));
			Place(seen.Unit, tower.transform.position + new Vector3(1, 0, -7));

			Player.Step();
			Assert.True(tower.isAlerting);
		}

		[Fact]
		public void AGuardGoingToANoiseTurnsToANearerOne()
		{
			Enter();
			Unit guard = TestBoot.Unit(1, 2);
			Transform body = guard.UnitView.transform;
			// A first noise close by is gone to and looked around at.
			BattleManager.Instance.Perform(new NoiseAction(null, body.position + new Vector3(0, 0, -3), 1f));
			for (int i = 0; i < 400; i++) Player.Step();

			Vector3 at = body.position;
			// The louder noise 12 units away must first move the guard more than half a unit.
			BattleManager.Instance.Perform(new NoiseAction(null, at + new Vector3(0, 0, -12), 10f));
			Assert.True(Until(() => Flat(guard, at) > 0.5f, 120));
			Vector3 near = body.position + new Vector3(-5, 0, 0);
			// A nearer noise heard on the way must then draw the guard to within 3.2 units of it.
			BattleManager.Instance.Perform(new NoiseAction(null, near, 10f));
			Assert.True(Until(() => Flat(guard, near) < 3.2f, 300));
		}

		[Theory]
		[InlineData(0, 2)]
		[InlineData(2, 0)]
		public void AnAllyToldOfACorpseByAFleeingSoldierChecksItAndIsDone(int fleeing, int to)
		{
			Enter();
			MonsterView soldier = (MonsterView)TestBoot.Unit(1, fleeing).UnitView, ally = (MonsterView)TestBoot.Unit(1, to).UnitView;
			EnemyAgent agent = ally.GetComponent<EnemyAgent>();
			// The fleeing soldier starts 3 units beside the ally, and the corpse lies 6 units
			// ahead of the ally.
			soldier.transform.position = ally.transform.position + new Vector3(3, 0, 0);
			soldier.corpsPos = ally.transform.position + new Vector3(0, 0, 6);

			// On arrival the ally hears of the corpse; within the fleeing soldier's help radius (5 for
			// soldier 0, none for soldier 2) it hears of it again in the call for help.
			soldier.Unit.UnitStatus = UnitStatus.Escape;
			// The ally must get a pending event within 1800 frames and then clear it within 600,
			// so repeated word of the same corpse still ends with nothing left to do.
			Assert.True(Until(() => agent.IsHaveEventToDo(), 1800));
			Assert.True(Until(() => !agent.IsHaveEventToDo(), 600));
		}
	}
}
