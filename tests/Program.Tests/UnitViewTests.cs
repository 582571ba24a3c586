/*
 * Drives map 1's battle and checks what unit views and the battle camera do on screen. Each test
 * enters the battle, sometimes registers a Lua receiver that prints every message the game sends
 * to Lua, and then performs actions or feeds touches frame by frame. Assertions read unit state,
 * view transforms and layers, and count the printed lines in TestBoot.Log. The tests share the
 * game collection with the other game tests.
 */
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
			// EnterBattle boots, sets the map id and loads the scene; showing the heroes and
			// stepping one more frame makes their views visible before the tests touch them.
			TestBoot.EnterBattle(1, frames);
			LuaToCHelper.SetAllHeroActive(true);
			Player.Step();
			return BattleManager.Instance;
		}

		static void Steps(int frames)
		{
			for (int i = 0; i < frames; i++) Player.Step();
		}

		/// <summary>Lua's receiver of the game's messages prints each "msg key" it gets: bubbles by their key, others by their argument.</summary>
		static void LuaListens()
		{
			// The CombatBubble argument is printed by its bubbleMsg, so Told("CombatBubble Kill")
			// matches it; other arguments go through tostring, as in "toLua OnHeroDie 1".
			Host.Program.Lua("ForLuaHelper.AddLuaFuncForC(function(msg, arg) print('toLua ' .. msg .. ' ' .. (msg == 'CombatBubble' and arg.bubbleMsg or tostring(arg))) end, 'SendMsgToLua')");
		}

		static int Told(string line)
		{
			// Log is filled by the log callback under this same lock; counting matching lines lets
			// a test see a repeated message as 2 rather than 1.
			lock (TestBoot.Log) return TestBoot.Log.FindAll(l => l.Contains("toLua " + line)).Count;
		}

		[Fact]
		public void AValidatedAttackShootsABulletThatDamagesItsTarget()
		{
			Enter();
			Unit hero = TestBoot.Unit(0, 0), enemy = TestBoot.Unit(1, 0);
			// The units' AI is paused as Lua's OnPause does: no unit walks, answers the shot or fires on its own.
			BattleGroundView.Instance.OnPause(true);
			// Puts the hero 4 units behind the enemy along world z, close enough for a shot.
			hero.UnitView.transform.position = enemy.UnitView.transform.position + new Vector3(0, 0, -4);
			int hp = enemy.CurHp, ammo = hero.LeftBullet;

			BattleManager.Instance.Perform(new AttackAction(hero, enemy));
			Steps(10);
			// After 10 frames the bullet has left and one round is spent; 60 more frames let it
			// land, and the damage must equal AttackPoints exactly.
			Assert.Equal(ammo - 1, hero.LeftBullet);
			Steps(60);
			Assert.Equal(hp - ((ICombatable)hero).AttackPoints, enemy.CurHp);
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void AVolunteersGatlingShotFliesAPooledBullet()
		{
			Enter();
			Unit hero = TestBoot.Unit(0, 2), enemy = TestBoot.Unit(1, 0);
			BattleGroundView.Instance.OnPause(true);
			hero.UnitView.transform.position = enemy.UnitView.transform.position + new Vector3(0, 0, -4);
			int hp = enemy.CurHp;

			BattleManager.Instance.Perform(new AttackAction(hero, enemy));
			Steps(60);
			// Only checks that HP fell, not by how much.
			Assert.True(enemy.CurHp < hp);
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void AHerosKillBubbleComesOnTheLethalHitOnly()
		{
			Enter();
			LuaListens();
			PRIRORIO.Battle.Hero hero = (PRIRORIO.Battle.Hero)TestBoot.Unit(0, 0);
			// MissRate 0 makes both hits land: a hero with 100 HP takes 99 and keeps 1 with no
			// Kill bubble, and the next 1 damage is lethal.
			hero.MissRate = 0;

			BattleManager.Instance.Perform(new DamageAction(TestBoot.Unit(1, 0), hero, hero.CurHp - 1));
			Assert.Equal(0, Told("CombatBubble Kill"));
			BattleManager.Instance.Perform(new DamageAction(TestBoot.Unit(1, 0), hero, 1));
			Assert.Equal(1, Told("CombatBubble Kill"));
			// OnHeroDie reaches Lua only after this frame, while the Kill bubble came during the
			// Perform call itself.
			Player.Step();
			Assert.Equal(1, Told("OnHeroDie 1"));
		}

		[Fact]
		public void AWeakMonsterAloneFleesAndItsCorpseSinks()
		{
			Enter();
			LuaListens();
			Soldier enemy = (Soldier)TestBoot.Unit(1, 0);
			// Both escape rates and the help range are set to full, so a single point of damage is
			// enough to make the lone monster flee.
			enemy.EscapeHpLowerRate = enemy.EscapeOccurRate = MixControl.SetMix(1f);
			enemy.EscapeHelpRSqr = MixControl.SetMix(1f);

			BattleManager.Instance.Perform(new DamageAction(TestBoot.Unit(0, 0), enemy, 1));
			Assert.Equal(UnitStatus.Escape, enemy.UnitStatus);
			Assert.Equal(1, Told("CombatBubble Flee"));

			BattleManager.Instance.Perform(new DamageAction(TestBoot.Unit(0, 0), enemy, enemy.CurHp));
			Player.Step();
			Assert.Equal(Layers.Corpse.ToInt(), enemy.UnitView.gameObject.layer);
			float y = enemy.UnitView.transform.position.y;
			// Speeds time tenfold so the corpse sinks within 370 frames; 30 more frames let the
			// view be destroyed, and == null uses Unity's check for destroyed objects.
			Time.timeScale = 10;
			Steps(370);
			Assert.True(enemy.UnitView.transform.position.y < y - 0.1f);
			Steps(30);
			Assert.True(enemy.UnitView == null);
		}

		[Fact]
		public void AMonsterSeeingAHeroShowsTheExclamationMark()
		{
			Enter();
			LuaListens();
			Unit enemy = TestBoot.Unit(1, 0);
			Transform eye = enemy.UnitView.transform;
			// The guard looks about: the hero keeps standing in front of it.
			for (int i = 0; i < 10; i++)
			{
				// The hero is moved again every frame so it stays in front as the enemy turns.
				TestBoot.Unit(0, 0).UnitView.transform.position = eye.position + eye.forward * 2;
				Player.Step();
			}

			Assert.True(enemy.UnitView.LifeBarView.exclamationMark.activeSelf);
			Assert.Equal(1, Told("CombatBubble Find"));
		}

		[Fact]
		public void AOneFingerDragPansTheBattleCameraUpToItsBound()
		{
			Enter();
			Camera camera = Camera.main;
			CameraController controller = camera.GetComponent<CameraController>();
			// With isMove off the controller does not pan.
			controller.isMove = true;

			Host.Program.Type("touch 400,300 300,300");
			for (int i = 0; i < 3; i++) Player.Step();
			float x = camera.transform.position.x;
			Assert.True(x > 0);
			// A drag far past the bound must leave x clamped to exactly xMax.
			Host.Program.Type("touch 400,300 -300000,300");
			for (int i = 0; i < 3; i++) Player.Step();
			Assert.Equal(controller.xMax, camera.transform.position.x);
		}

		[Fact]
		public void TheBattleCameraNeitherJumpsAfterAPinchNorOnItsFirstDrag()
		{
			Enter();
			Camera camera = Camera.main;
			camera.GetComponent<CameraController>().isMove = true;
			Vector3 start = camera.transform.position;
			// Two fingers, then the first lifts and the second drags on.
			Input.Play(delegate { Input.SetTouches(new Touch { position = new Vector2(400, 300), phase = TouchPhase.Began }); },
				delegate { Input.SetTouches(new Touch { position = new Vector2(400, 300), phase = TouchPhase.Moved }, new Touch { position = new Vector2(600, 300), phase = TouchPhase.Began }); },
				delegate { Input.SetTouches(new Touch { position = new Vector2(600, 300), phase = TouchPhase.Moved }); },
				delegate { Input.SetTouches(); });
			// Five frames cover the four scripted touch frames plus one more.
			Steps(5);
			Assert.Equal(start, camera.transform.position);

			Host.Program.Type("touch 400,300 300,300");
			Steps(3);
			// The first one-finger drag after the pinch must pan along x and leave y unchanged.
			Assert.True(camera.transform.position.x > start.x);
			Assert.Equal(start.y, camera.transform.position.y);
		}
	}
}
