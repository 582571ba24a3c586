/*
 * Applies performed DamageAction results to the target's hit points, letting a hero with a nonzero
 * MissRate dodge positive damage by chance.
 */
using SyleRel.AspectContainer;
using SyleRel.Notifications;
using SyleRel.Extensions;
using UnityEngine;

namespace PRIRORIO.Battle
{
	public class DamageSystem : Aspect, IObserve, IAwake, IDestroy 
	{
        public DamageSystem() 
		{}
		
		public void Awake() 
		{
			this.AddObserver(OnPerformDamage, ActionHelper.PerformNotification<DamageAction>(), Container);
		}
		
		public void Destroy() 
		{	
			this.RemoveObserver(OnPerformDamage, ActionHelper.PerformNotification<DamageAction>(), Container);
        }
		
		protected void OnPerformDamage(object sender, object msg) 
		{
			DamageAction action = msg as DamageAction;
			Unit unit = action.target;

            Hero hero = unit as Hero;
            if (action.amount > 0 && hero != null&& hero.MissRate!=0)
            {
                // A draw at or below the mixed miss rate counts as a dodge: OnDodge is posted with
                // the amount and the hit points stay unchanged.
                float random = RandomUtils.instance.Obtain(0, 1f);
                if (random <= MixControl.GetMix(hero.MissRate))
                {
                    unit.PostNotification("OnDodge", action.amount);
                    return;
                }
           }

            // No clamping is done, so hit points can go below zero, which is what DeathSystem's
            // reaper checks for.
            unit.CurHp -= action.amount;

            unit.UnitView.OnHpChanged(action);
        }
	}
}
