/*
 * Enforces an attack cooldown. Validating an AttackAction fails while the attacker's AttackCD is
 * above zero, and otherwise restarts the cooldown at AttackFreq. Update lowers AttackCD by the
 * frame's delta time for every alive unit that is not dead.
 */
using SyleRel.AspectContainer;
using SyleRel.Notifications;
using SyleRel.Extensions;
using UnityEngine;

namespace PRIRORIO.Battle
{
	public class AttackSystem : Aspect, IObserve, IUpdate, IAwake, IDestroy 
	{
		public void Awake() 
		{
			this.AddObserver(OnValidateAttack, ActionHelper.ValidateNotification<AttackAction>());
		}
		
		public void Destroy() 
		{	
			this.RemoveObserver(OnValidateAttack, ActionHelper.ValidateNotification<AttackAction>());
		}
		
		public void Update() 
		{
			foreach (var team in Container.GetAspect<DataSystem>().Battle.teams)
            {
                foreach (var unit in team.AllAliveUnits)
                {
                    ICombatable combatable = unit as ICombatable;
                    if (combatable != null && combatable.AttackCD > 0)
                    {
                        IDestructable destructable = unit as IDestructable;
                        if (destructable == null || destructable.IsDead == false)
                            combatable.AttackCD -= GameTime.instance.deltaTime;
                    }
                }
            }
		}

		/// <summary>
		/// Example: with AttackFreq 1.5, a valid attack sets AttackCD to 1.5, and further attacks
		/// are rejected until Update has subtracted 1.5 seconds of frame time.
		/// </summary>
		protected void OnValidateAttack(object sender, object args) 
		{
			// The validate notification carries the action as sender and the Validator as args,
			// the reverse of the perform handlers.
			AttackAction action = sender as AttackAction;
			ICombatable source = action.source as ICombatable;
			
            // if atk CD is greater than 0, then cannot attack
			if (source.AttackCD > 0)
				(args as Validator).Invalidate();
			else
				source.AttackCD = source.AttackFreq;
		}
		
		protected void OnPerformAttack(object sender, object msg) 
		{
			AttackAction action = msg as AttackAction;
			ICombatable source = action.source as ICombatable;
			
			Container.AddReaction(action.UniqueID, new DamageAction(action.source, action.target, source.AttackPoints));
		}
	}
}
