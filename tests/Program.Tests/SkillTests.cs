/*
 * Plays battle skills, items and map hazards on map 1 through the messages that Lua sends to C#
 * with ForLuaHelper.SendMessageToC, and checks hit points, speeds, attack points and spawned
 * objects as frames pass. Enter starts the battle and can quiet the heroes and stun every monster,
 * so that only the skill under test deals damage. ToLua makes Lua collect the messages C# sends
 * it, and Got reads them back. Frames counts 60 steps to a second. Aimed skills get their target
 * from a tap or from an OnGetReleasePos notification posted on the hero, and most tests end by
 * checking that nothing threw.
 */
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
		/// <summary>Enters map 1's battle as BattleTests.Enter does (the README's lua lines). Quiet heroes shoot
		/// no enemy unordered; stunned monsters neither see, walk nor shoot, so draw no return fire.</summary>
		static BattleManager Enter(int frames = 3, bool quiet = false, bool stun = false)
		{
			// The faint lasts a mixed 600 s, far longer than any test here, and a final step lets
			// the settings take effect before the test starts.
			TestBoot.EnterBattle(1, frames);
			LuaToCHelper.SetAllHeroActive(true);
			if (quiet) Host.Program.Lua("ForLuaHelper.SendMessageToC('SetAllHeroQuietness', true)");
			if (stun) foreach (Unit m in Monsters()) LuaToCHelper.AddFaint(m.UnitView, 600f.SetMix());
			Player.Step();
			return BattleManager.Instance;
		}

		static void Frames(float seconds)
		{
			// The loop runs while i < seconds * 60, so 5.5 s is 330 steps and a product with a
			// fractional part rounds up.
			for (int i = 0; i < seconds * 60; i++) Player.Step();
		}

		/// <summary>Lua keeps the messages C# sends it in the global got.</summary>
		static void ToLua()
		{
			// Each message is appended to got as "msg=arg;", so tests can search the string with
			// Contains.
			Host.Program.Lua("ForLuaHelper.AddLuaFuncForC(function(msg, arg) got = (got or '') .. msg .. '=' .. tostring(arg) .. ';' end, 'SendMsgToLua')");
		}

		static string Got() { return Host.Program.Lua("return got"); }

		/// <summary>
		/// Team 1 holds the monsters.
		/// </summary>
		static Unit[] Monsters() { return BattleManager.Instance.Container.GetBattle().teams[1].units.ToArray(); }

		[Fact]
		public void SkillsFromLuaHealSpeedUpAndSwitchSniperMode()
		{
			Enter();
			ToLua();
			var heroes = HeroView.heroViews.ToList();
			// Taking 60 off every hero leaves room below full health for agentia1's +50 heal.
			foreach (var h in heroes) h.Unit.CurHp -= 60;
			int[] hp = heroes.Select(h => h.Unit.CurHp).ToArray();
			Assert.Equal("lua: True", Host.Program.Lua("return ForLuaHelper.SendMessageToC('OnPlayerUseProp', 'agentia1')"));
			Player.Step();
			Assert.Equal(hp.Select(v => v + 50), heroes.Select(h => h.Unit.CurHp));
			Assert.Contains("ReleasedSkill=agentia1", Got());

			var agent = BattleGroundView.Instance.curHeroView.GetComponent<UnityEngine.AI.NavMeshAgent>();
			float speed = agent.speed;
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill6')");
			// skill6 adds 1.5 to the NavMeshAgent's speed and turns on GhostShadow, and after 5.5
			// s both are back as they were.
			Assert.Equal(speed + 1.5f, agent.speed, 3);
			Assert.True(agent.GetComponent<GhostShadow>().enabled);
			Frames(5.5f);
			Assert.Equal(speed, agent.speed, 3);
			Assert.False(agent.GetComponent<GhostShadow>().enabled);

			var sn = (sniper)heroes[1].Hero;
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill14')");
			Assert.True(sn.isSniping);
			// In sniping mode the sniper's attack points equal the sniping weapon's damage.
			Assert.Equal(MixControl.GetMix(AtEquip.GetSniperWeaponData(true).Damage), sn.AttackPoints);

			// The drone rises and flies off; fire suppression is posted; an aimed skill waits for its target until cancelled.
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill13')");
			Frames(3.1f);
			Assert.True(GameObject.Find("p_uav(Clone)").transform.position.y > 5.9f);
			Frames(4.1f);
			Assert.Null(GameObject.Find("p_uav(Clone)"));
			object suppressed = null;
			System.Action<object, object> seen = (sender, arg) => suppressed = arg;
			NotificationCenter.instance.AddObserver(seen, "FireSuppression");
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill19')");
			NotificationCenter.instance.RemoveObserver(seen, "FireSuppression");
			// skill19 posts FireSuppression with 7 as its argument, caught while the observer is
			// attached.
			Assert.Equal(7, suppressed);
			HeroView hero = BattleGroundView.Instance.curHeroView;
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill7')");
			Assert.True(hero.Unit.IsUsingSkill);
			Assert.Equal(SkillTarAlliance.Ground, hero.skillTarType);
			// Cancelling takes the hero out of aiming and sets its target type back to None.
			Host.Program.Lua("ForLuaHelper.SendMessageToC('CancelReleaseSkill', 0)");
			Assert.False(hero.Unit.IsUsingSkill);
			Assert.Equal(SkillTarAlliance.None, hero.skillTarType);
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void LandMineHurtsTheMonsterInRangeAndSparesTheOthers()
		{
			Enter(quiet: true, stun: true);
			ToLua();
			Unit[] monsters = Monsters();
			Vector3 spot = monsters[2].UnitView.transform.position;
			HeroView hero = BattleGroundView.Instance.curHeroView;
			// The hero stands 6 behind monster 2 along z, and the tap at the monster's position
			// places skill7 there.
			hero.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(spot + new Vector3(0, 0, -6));
			int[] hp = monsters.Select(m => m.CurHp).ToArray();
			Host.Program.Type(hero.name);
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill7')");
			Host.Program.Type("tap " + spot.x + "," + spot.y + "," + spot.z);
			Frames(3);
			Assert.Contains("ReleasedSkill=skill7", Got());
			// The mine costs monster 2 exactly 100, and monster 0 keeps its hp.
			Assert.Equal(hp[2] - 100, monsters[2].CurHp);
			Assert.Equal(hp[0], monsters[0].CurHp);
			Assert.False(TestBoot.Thrown());
		}

		/// <summary>
		/// True when any MonoBehaviour on the object has a type named buff.
		/// </summary>
		static bool Has(Component on, string buff) { return on.gameObject.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name == buff); }

		/// <summary>The current hero, put at spot + (0, 0, from), uses a skill or item (use) aimed at spot + (0, 0, to).</summary>
		static HeroView ThrowAt(string use, string name, Vector3 spot, float from, float to)
		{
			HeroView hero = BattleGroundView.Instance.curHeroView;
			hero.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(spot + new Vector3(0, 0, from));
			ForLuaHelper.SendMessageToC(use, name);
			// The aim point arrives as the OnGetReleasePos notification on the hero.
			hero.gameObject.PostNotification("OnGetReleasePos", spot + new Vector3(0, 0, to));
			return hero;
		}

		[Fact]
		public void FlamethrowerBurnsAMonsterOverTimeAndASecondOneEndsTheFirst()
		{
			Enter(quiet: true, stun: true);
			Unit monster = Monsters()[2];
			Vector3 spot = monster.UnitView.transform.position;
			// The hero stands 7 along z from the monster and aims 2 from it; after 3.5 s hp is
			// sampled four times, 0.6 s apart, and must fall every time.
			HeroView hero = ThrowAt("OnPlayerUseSkill", "skill9", spot, 7, 2);
			Frames(3.5f);
			var hp = new List<int>();
			for (int i = 0; i < 4; i++) { hp.Add(monster.CurHp); Frames(0.6f); }
			Assert.True(hp[0] > hp[1] && hp[1] > hp[2] && hp[2] > hp[3]);
			// Three seconds later the burn is over, so one more second leaves hp unchanged.
			Frames(3);
			int end = monster.CurHp;
			Frames(1);
			Assert.Equal(end, monster.CurHp);

			// A second one placed while the first burns ends the first, not itself.
			ForLuaHelper.SendMessageToC("OnPlayerUseSkill", "skill9");
			hero.gameObject.PostNotification("OnGetReleasePos", spot + new Vector3(0, 0, 2));
			Frames(1.5f);
			// Flamethrower is looked up by name in the game's assembly, since the test never
			// refers to the type directly.
			System.Type flamethrower = typeof(HeroView).Assembly.GetType("Flamethrower");
			Object first = Object.FindObjectOfType(flamethrower);
			ForLuaHelper.SendMessageToC("OnPlayerUseSkill", "skill9");
			hero.gameObject.PostNotification("OnGetReleasePos", spot + new Vector3(2, 0, 2));
			Frames(0.6f); // the throw's event comes 0.5 s after its trigger
			// Unity's == null is true once the first flamethrower has been destroyed.
			Assert.True(first == null);
			Assert.NotNull(Object.FindObjectOfType(flamethrower));
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void DaggerHitsThenBleedsAndStunsUntilTheirTimeEnds()
		{
			Enter(quiet: true);
			ToLua();
			// Weaponless, the hero does not return the fire of the monster once it wakes.
			Host.Program.Lua("ForLuaHelper.SendMessageToC('CanAttackChanged', 0)");
			UnitView monster = Monsters()[0].UnitView;
			HeroView hero = BattleGroundView.Instance.curHeroView;
			hero.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(monster.transform.position + new Vector3(0, 0, -14));
			int hp = monster.Unit.CurHp;
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill1')");
			Assert.True(UnityEngine.EventSystems.TouchScreen.Tap(monster.name));
			// Out of the dagger's range, the hero walks into it first.
			for (int i = 0; i < 600 && monster.Unit.CurHp == hp; i++) Player.Step();
			// The dagger hits for 20 and stuns, which shows as the monster's UnitAgent being
			// disabled.
			Assert.Equal(hp - 20, monster.Unit.CurHp);
			Assert.False(monster.GetComponent<UnitAgent>().enabled);
			// After 2.2 s the agent is back and no Faint component remains.
			Frames(2.2f);
			Assert.True(monster.GetComponent<UnitAgent>().enabled);
			Assert.False(Has(monster, "Faint"));
			Frames(2);
			// The bleed costs 15 more over the next 2 s (35 in all) and then ends, so 1.5 s later
			// hp has not moved.
			Assert.Equal(hp - 35, monster.Unit.CurHp);
			Assert.False(Has(monster, "Bleed"));
			Frames(1.5f);
			Assert.Equal(hp - 35, monster.Unit.CurHp);
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void TimelineFromLuaFiresItsUnitsInOrderAndCallsTheHit()
		{
			Enter();
			// BattlePerformSystemLua is added from Lua by its full type name, and one step passes
			// before the first cast.
			Assert.Equal("lua done", Host.Program.Lua(@"ps = UnityEngine.GameObject.New('PerformSystem'):AddComponent('ixteria.BattlePerformSystemLua')"));
			Player.Step();
			// src and tars are found by the object names '3' and '0', and hitFunc counts hits in
			// the Lua global hit.
			Assert.Equal("lua done", Host.Program.Lua(@"hit = nil; ps:DoCastLua({src = UnityEngine.GameObject.Find('3'), tars = {UnityEngine.GameObject.Find('0')}, hitFunc = function() hit = (hit or 0) + 1 end}, 'strike')"));
			var seen = new List<string>();
			// Each step records the first time the effect appears, the first time hit is set and
			// the first time the effect is gone, so the order must be effect, hit, effect gone
			// within 60 steps.
			for (int i = 0; i < 60; i++)
			{
				Player.Step();
				GameObject effect = GameObject.Find("ef_e_strike");
				if (effect != null && !seen.Contains("effect")) seen.Add("effect");
				if (effect == null && seen.Contains("effect") && !seen.Contains("effect gone")) seen.Add("effect gone");
				if (Host.Program.Lua("return hit ~= nil") == "lua: True" && !seen.Contains("hit")) seen.Add("hit");
			}
			Assert.Equal(new[] { "effect", "hit", "effect gone" }, seen);
			Assert.Equal("lua: 1", Host.Program.Lua("return hit"));

			// At the battle's end the pools go; a later cast makes them again.
			Host.Program.Lua(@"ps:ReleasePool(false); ps:DoCastLua({src = UnityEngine.GameObject.Find('3'), tars = {}, hitFunc = function() hit = hit + 1 end}, 'strike')");
			Frames(0.3f);
			Assert.NotNull(GameObject.Find("ef_e_strike"));
			Frames(0.6f);
			Assert.Equal("lua: 2", Host.Program.Lua("return hit"));
			Assert.False(TestBoot.Thrown());
		}
	
		[Fact]
		public void QuietFocusAndAttackBoostFromLuaEndOnTime()
		{
			Enter();
			var heroes = HeroView.heroViews.ToList();
			var agent = heroes[0].GetComponent<UnityEngine.AI.NavMeshAgent>();
			float speed = agent.speed;
			// Quiet heroes move at wsp instead of msp, so the agent's speed becomes speed + wsp -
			// msp.
			Host.Program.Lua("ForLuaHelper.SendMessageToC('SetAllHeroQuietness', true)");
			Assert.All(heroes, h => Assert.True(h.Hero.IsQuiet));
			Assert.Equal(speed + heroes[0].Unit.wsp - heroes[0].Unit.msp, agent.speed, 3);
			// SetCurHeroQuietness changes only the current hero.
			Host.Program.Lua("ForLuaHelper.SendMessageToC('SetCurHeroQuietness', false)");
			Assert.False(BattleGroundView.Instance.curHeroView.Hero.IsQuiet);

			int[] attack = heroes.Select(h => h.Hero.AttackPoints).ToArray();
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseProp', 'agentia4')");
			// agentia4 adds 30% of attack, truncated: 25 would become 25 + 7 = 32. The bonus is
			// gone 10.5 s later.
			Assert.Equal(attack.Select(a => a + (int)(0.3f * a)), heroes.Select(h => h.Hero.AttackPoints));
			Frames(10.5f);
			Assert.Equal(attack, heroes.Select(h => h.Hero.AttackPoints));

			// Focus cast twice gives one bonus, taken off when its time ends.
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerSelectedByUI', 2)");
			Assert.Same(heroes[1], BattleGroundView.Instance.curHeroView);
			// Cast twice, 1 s apart, skill15 gives one 50% bonus (20 would become 30, not 40), and
			// 5.5 s later the bonus is gone.
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill15')");
			Frames(1);
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill15')");
			Assert.Equal(attack[1] + (int)(0.5f * attack[1]), heroes[1].Hero.AttackPoints);
			Frames(5.5f);
			Assert.Equal(attack[1], heroes[1].Hero.AttackPoints);
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void FocusEndsAndSniperModeSwitchesWhileAnotherHeroIsSelected()
		{
			Enter(quiet: true, stun: true);
			var sn = (sniper)HeroView.heroViews[1].Hero;
			int attack = sn.AttackPoints;
			// UI slot 2 selects the sniper (heroes[1]); the focus is cast, then slot 1 is
			// selected, and the focus still ends on time while the other hero is current.
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerSelectedByUI', 2); ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill15'); ForLuaHelper.SendMessageToC('OnPlayerSelectedByUI', 1)");
			Frames(5.5f);
			Assert.Equal(attack, sn.AttackPoints);

			// Switched from another hero, the sniper's focus ends first; with no sniper left the switch does nothing.
			Host.Program.Lua("ForLuaHelper.SendMessageToC('OnPlayerSelectedByUI', 2); ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill15'); ForLuaHelper.SendMessageToC('OnPlayerSelectedByUI', 1)");
			// skill14 cast by the current hero switches the sniper into sniping, ending its focus,
			// so its attack becomes the sniping weapon's damage.
			Assert.Equal("lua: True", Host.Program.Lua("return ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill14')"));
			Assert.True(sn.isSniping);
			Assert.False(sn.isFocuse);
			Assert.Equal(MixControl.GetMix(AtEquip.GetSniperWeaponData(true).Damage), sn.AttackPoints);
			// With MissRate 0, a hit equal to the sniper's full hp kills it; skill14 then still
			// returns true with no sniper left.
			sn.MissRate = 0;
			LuaToCHelper.DamageAction(Monsters()[0], sn, sn.CurHp);
			Frames(0.1f);
			Assert.Equal("lua: True", Host.Program.Lua("return ForLuaHelper.SendMessageToC('OnPlayerUseSkill', 'skill14')"));
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void TimeBombFromLuaAndSpiderMineDamageInTheThrowersName()
		{
			Enter(quiet: true, stun: true);
			Unit[] monsters = Monsters();
			HeroView hero = BattleGroundView.Instance.curHeroView;
			var sources = new List<Unit>();
			// Every DamageAction performed is seen through its perform notification, and its
			// source is recorded.
			System.Action<object, object> seen = (s, a) => sources.Add(((DamageAction)a).source);
			NotificationCenter.instance.AddObserver(seen, ActionHelper.PerformNotification<DamageAction>());
			Vector3 spot = monsters[2].UnitView.transform.position;
			hero.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(spot + new Vector3(0, 0, 7));
			// skill11 places the time bomb at monster 2, and SetTimeBombExplode from Lua blows it
			// for 80, with the hero as the only damage source.
			ForLuaHelper.SendMessageToC("OnPlayerUseSkill", "skill11");
			hero.gameObject.PostNotification("OnGetReleasePos", spot);
			Frames(1.5f);
			int hp = monsters[2].CurHp;
			Assert.Equal("lua done", Host.Program.Lua("ForLuaHelper.SendMessageToC('SetTimeBombExplode', 0)"));
			Assert.Equal(hp - 80, monsters[2].CurHp);
			Assert.Equal(new[] { hero.Unit }, sources);

			sources.Clear();
			spot = monsters[2].UnitView.transform.position;
			hero.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(spot + new Vector3(0, 0, 6));
			hp = monsters[2].CurHp;
			// prop1 is aimed 2.5 from monster 2, which it reaches and hurts for 40, again in the
			// hero's name; the loop waits up to 600 steps for the first damage.
			ForLuaHelper.SendMessageToC("OnPlayerUseProp", "prop1");
			hero.gameObject.PostNotification("OnGetReleasePos", spot + new Vector3(0, 0, 2.5f));
			for (int i = 0; i < 600 && sources.Count == 0; i++) Player.Step();
			NotificationCenter.instance.RemoveObserver(seen, ActionHelper.PerformNotification<DamageAction>());
			Assert.Equal(hp - 40, monsters[2].CurHp);
			Assert.Equal(new[] { hero.Unit }, sources);
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void ASpiderMineWhoseTargetDiesInItsJumpStaysWhereItIs()
		{
			Enter(quiet: true, stun: true);
			Unit monster = Monsters()[2];
			HeroView hero = ThrowAt("OnPlayerUseProp", "prop1", monster.UnitView.transform.position, 8, 4.5f);
			GameObject mine = null;
			// Up to 120 steps, the loop waits for the mine to exist and to have lost its
			// ParabolaPathByTwoPoints, which is when it has landed.
			for (int i = 0; i < 120 && (mine == null || mine.GetComponent<ParabolaPathByTwoPoints>() != null); i++) { Player.Step(); mine = GameObject.Find("p_spiderMine(Clone)"); }
			// Landed: it looks for its target 2 s later, jumps, and 0.8 s on runs at it.
			Frames(2.4f);
			// Damage equal to its hp kills the target during the jump; the mine must then stay
			// where it is for 1.5 s.
			LuaToCHelper.DamageAction(hero.Unit, monster, monster.CurHp);
			Vector3 at = mine.transform.position;
			Frames(1.5f);
			Assert.Equal(at, mine.transform.position);
			Assert.False(TestBoot.Thrown());
		}

		[Fact]
		public void AThrownObjectFollowsItsArcInTheWorldWhateverItsTurnAndHeight()
		{
			TestBoot.Boot();
			var go = new GameObject("thrown");
			go.AddComponent<Animator>();
			// The object is turned 90° about y, so a path computed in local space would go off
			// along z instead of x.
			go.transform.rotation = Quaternion.Euler(0, 90, 0);
			bool ended = false;
			System.Action<object, object> end = (s, a) => ended = true;
			NotificationCenter.instance.AddObserver(end, "OnParabolaFlyEnd", go);
			// Init's first point is where the flight ends, here (4, 1, 0), and the flight starts
			// at (0, 1, 0).
			go.AddComponent<ParabolaPathByTwoPoints>().Init(new Vector3(4, 1, 0), new Vector3(0, 1, 0));
			Frames(0.4f);
			// After 0.4 s the object is near the middle in x, still at z 0, above the line's
			// height of 1 and not yet finished; by 1 s it sits on the end point and
			// OnParabolaFlyEnd has been posted.
			Assert.InRange(go.transform.position.x, 1.5f, 2.5f);
			Assert.Equal(0, go.transform.position.z, 3);
			Assert.True(go.transform.position.y > 1.5f && !ended);
			Frames(0.6f);
			NotificationCenter.instance.RemoveObserver(end, "OnParabolaFlyEnd", go);
			Assert.True(ended);
			Assert.Equal(new Vector3(4, 1, 0), go.transform.position);
		}
	
		[Fact]
		public void SavedTimelineReadsBackAndTheEditorScenePreviewsItFromItsButtons()
		{
			TestBoot.Boot();
			var data = new PerformData();
			// The strike timeline is read from the real data, saved into the temp folder and read
			// back, so its name, unit types, start times and second unit's effect path must
			// survive.
			data.ReadFromXML("strike");
			string real = Application.dataPath;
			string temp = System.IO.Directory.CreateTempSubdirectory("program-data").FullName;
			System.IO.Directory.CreateDirectory(temp + "/Resources/skillData");
			var copy = new PerformData();
			try
			{
				Application.dataPath = temp;
				Assert.True(data.SaveToXML("copy"));
				copy.ReadFromXML("copy");
			}
			finally { Application.dataPath = real; }
			Assert.Equal("copy", copy.name);
			Assert.Equal(data.unitList.Select(u => u.GetType()), copy.unitList.Select(u => u.GetType()));
			Assert.Equal(data.unitList.Select(u => u.startTime), copy.unitList.Select(u => u.startTime));
			Assert.Equal("Effects/e_strike", ((EffectUnit)copy.unitList[1]).effectPath);

			// The editor scene: a unit under hero_pos_1 and hero_pos_2; the editor panel hands in the timeline it edits.
			Player.LoadScene("BattlePerformEditor");
			Player.Step();
			GameObject caster = GameObject.Find("hero_pos_1").transform.GetChild(0).gameObject;
			Animator[] animators = caster.GetComponentsInChildren<Animator>();
			// The editor's static performData is replaced with a single linear move to x 4 over
			// 0.5 s.
			BattlePerformEditor.performData = new PerformData { unitList = { new MoveUnit { Position = new Vector3(4, 0, 0), duration = 0.5f, MoveType = MoveType.MOVE_LINEAR } } };
			Host.Program.Type("gui 刷新单位");
			Player.Step();
			Host.Program.Type("gui 预览技能");
			Frames(0.25f);
			var ha = caster.GetComponent<ixteria.HeroAnimator>();
			// PauseAll sets every Animator under the caster to speed 0 and also holds the move, so
			// x does not change over 0.5 s.
			ha.PauseAll();
			Assert.All(animators, a => Assert.Equal(0, a.speed));
			float x = caster.transform.localPosition.x;
			Frames(0.5f);
			Assert.Equal(x, caster.transform.localPosition.x);
			// After ResumeAll the move continues and ends at x 4, and the reset button brings the
			// caster back to its local origin.
			ha.ResumeAll();
			Frames(0.1f);
			Assert.True(caster.transform.localPosition.x > x);
			Frames(0.5f);
			Assert.Equal(4, caster.transform.localPosition.x, 3);
			Host.Program.Type("gui 重置场景");
			Player.Step();
			Assert.Equal(Vector3.zero, caster.transform.localPosition);
			Assert.False(TestBoot.Thrown());
		}
	
		/// <summary>
		/// Instantiates Resources/Prefabs/view at the given point and renames it to the bare name,
		/// so that Find and Tap can reach it.
		/// </summary>
		static GameObject Place(string view, Vector3 at)
		{
			var go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/" + view));
			go.name = view;
			go.transform.position = at;
			return go;
		}

		[Fact]
		public void MapHazardsBurnExplodeAndAnswerACloseTap()
		{
			Enter(quiet: true, stun: true);
			ToLua();
			Unit[] monsters = Monsters();
			// Standing in the fire bleeds 10 a second; after leaving it, 5 a second for 5 s.
			GameObject fire = Place("p_bonfire", monsters[2].UnitView.transform.position);
			int hp = monsters[2].CurHp;
			Frames(2.5f);
			// 2.5 s in the fire costs 20, two ticks of 10; moved far away, the bleed adds 5 a
			// second for 5 s, 45 in all.
			Assert.Equal(hp - 20, monsters[2].CurHp);
			fire.transform.position = new Vector3(0, -50, 0);
			Frames(6.5f);
			Assert.Equal(hp - 45, monsters[2].CurHp);
			Assert.False(Has(monsters[2].UnitView, "Bleed"));

			// The oil drum shows its bar on a hit and explodes at 0, hurting the units in range.
			GameObject drum = Place("p_oilDrum", monsters[2].UnitView.transform.position + new Vector3(3, 0, 0));
			Player.Step();
			var view = drum.GetComponent<ExplosiveView>();
			hp = monsters[2].CurHp;
			// After a first hit of 5 the bar shows 5, and a second hit of 5 brings it to 0 and
			// explodes the drum, costing monster 2, 3 away, 100 and swapping the intact model for
			// the damaged one.
			BattleManager.Instance.Perform(new DamageAction(monsters[1], view.Unit, 5));
			Assert.True(view.hpBar.gameObject.activeSelf);
			Assert.Equal(5, view.hpBar.value);
			BattleManager.Instance.Perform(new DamageAction(monsters[1], view.Unit, 5));
			Assert.Equal(hp - 100, monsters[2].CurHp);
			Assert.False(view.intact.activeSelf);
			Assert.True(view.damaged.activeSelf);
			Assert.False(view.hpBar.gameObject.activeSelf);

			// A trap's icon scales with the listener's distance; only a close tap reaches Lua. OpenTrap hides a trap by name.
			GameObject listener = new GameObject("AudioListener");
			// At 5 from the trap the icon scales to 0.75 and the tap does not reach Lua; at 1 from
			// it the tap does.
			listener.transform.position = new Vector3(0, 0, -45);
			Place("p_trap", new Vector3(0, 0, -50));
			Player.Step();
			Assert.Equal(0.75f, GameObject.Find("click").transform.localScale.x, 3);
			Assert.True(UnityEngine.EventSystems.TouchScreen.Tap("p_trap"));
			Assert.DoesNotContain("TrapOnClick", Got());
			listener.transform.position = new Vector3(0, 0, -49);
			Player.Step();
			UnityEngine.EventSystems.TouchScreen.Tap("p_trap");
			Assert.Contains("TrapOnClick=p_trap", Got());
			new GameObject("AllTrap");
			new GameObject("door").transform.SetParent(GameObject.Find("AllTrap").transform);
			new GameObject("switch").AddComponent<OpenTrap>().trapName = "door";
			// With isOpen false, Find no longer returns door; Find also misses inactive objects,
			// so a hidden door and a destroyed one both pass this check.
			GameObject.Find("switch").GetComponent<OpenTrap>().isOpen = false;
			Player.Step();
			Assert.Null(GameObject.Find("door"));
			Assert.False(TestBoot.Thrown());
		}
	
		[Fact]
		public void DaggerStopsAtAWall()
		{
			Enter();
			UnitView monster = Monsters()[0].UnitView;
			HeroView hero = BattleGroundView.Instance.curHeroView;
			hero.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(monster.transform.position + new Vector3(0, 0, -6));
			// The wall, on the Wall layer and 6 wide, stands halfway between hero and monster, so
			// after 2 s the monster has lost nothing and no dagger is left.
			var wall = new GameObject("wall");
			wall.layer = Layers.Wall.ToInt();
			wall.transform.position = monster.transform.position + new Vector3(0, 1, -3);
			wall.AddComponent<BoxCollider>().size = new Vector3(6, 3, 1);
			int hp = monster.Unit.CurHp;
			ForLuaHelper.SendMessageToC("OnPlayerUseSkill", "skill1");
			UnityEngine.EventSystems.TouchScreen.Tap(monster.name);
			Frames(2);
			Assert.Equal(hp, monster.Unit.CurHp);
			Assert.Null(GameObject.Find("p_dagger(Clone)"));
			Assert.False(TestBoot.Thrown());
		}
	}
}
