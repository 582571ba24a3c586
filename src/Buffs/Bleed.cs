/*
 * Deals damage over time to one unit. LateUpdate performs a DamageAction every intervalTime
 * seconds of real time, with the target as both source and victim. It destroys itself and its
 * effect object once the limit passes or the target dies. Init must run before the first
 * LateUpdate, which reads _target.
 */
using PRIRORIO.Battle;
using UnityEngine;

namespace Buffs
{
	internal class Bleed : MonoBehaviour
	{
		private float damage;

		private float limitTime;

		private float lastTime;

		private float recordTime;

		private float intervalTime = 1f;

		public string atkType = "noneAttacker";

		private GameObject effects;

		private UnitView _target;

		public void InitEffects(string gameObjPath, Transform parent = null)
		{
			// The effect is allocated only once; later calls keep the first object, whatever path
			// or parent they pass.
			if (effects != null)
			{
				return;
			}
			if (parent == null)
			{
				effects = LuaFramework.LuaHelper.GetResManager().AllocObject(gameObjPath);
				return;
			}
			effects = LuaFramework.LuaHelper.GetResManager().AllocObject(gameObjPath, parent);
			// A parented effect is snapped to its parent's origin; an unparented one keeps where
			// the allocator put it.
			effects.transform.localPosition = Vector3.zero;
		}

		public void Init(float damage, float time, UnitView target, float intervalTime = 1f)
		{
			this.damage = damage;
			limitTime = time;
			this.intervalTime = intervalTime;
			_target = target;
			recordTime = Time.realtimeSinceStartup;
			lastTime = Time.realtimeSinceStartup;
		}

		private void LateUpdate()
		{
			// Destroy takes effect at frame end, so the tick below is skipped once the target died.
			if (_target.Unit.IsDead)
			{
				if (effects != null)
				{
					Object.Destroy(effects);
				}
				Object.Destroy(this);
				return;
			}
			// Real time ignores Time.timeScale. The first tick lands one interval after Init.
			if (Time.realtimeSinceStartup - lastTime >= intervalTime)
			{
				lastTime = Time.realtimeSinceStartup;
				BattleManager.Instance.Perform(new DamageAction(_target.Unit, _target.Unit, (int)MixControl.GetMix(damage), atkType));
				// Expiry is checked only after a tick, so the last tick lands at or just past the
				// limit; e.g. interval 1 and a GetMix limit of 3 give about three ticks.
				if (!(lastTime - recordTime >= MixControl.GetMix(limitTime)))
				{
					return;
				}
				if (effects != null)
				{
					Object.Destroy(effects);
				}
				Object.Destroy(this);
			}
		}
	}
}
