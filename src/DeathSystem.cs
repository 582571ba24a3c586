/*
 * Turns units whose hit points have reached zero or below into death reactions, and applies the
 * death when those reactions are performed. After a root action finishes, ActionSystem posts the
 * reaper notification, and each alive unit with CurHp <= 0 and IsDead still false gets a
 * DeathAction queued under the root's UID. Performing that action sets IsDead, so the next reaper
 * pass skips the unit and the repeating event phase stops once no new deaths are found.
 */
using PRIRORIO.Battle;
using System.Collections.Generic;
using SyleRel.AspectContainer;
using SyleRel.Notifications;
using UnityEngine;

public class DeathSystem : Aspect, IObserve, IAwake, IDestroy 
{
	private DataSystem dataSystem;
	
	public DeathSystem() 
	{}

	public void Awake() 
	{
		dataSystem = Container.GetAspect<DataSystem>();

		this.AddObserver(OnDeathReaperNotification, ActionSystem.deathReaperNotification);
		this.AddObserver(OnPerformDeath, ActionHelper.PerformNotification<DeathAction>(), Container);
	}
	
	public void Destroy() 
	{	
		this.RemoveObserver(OnDeathReaperNotification, ActionSystem.deathReaperNotification);
		this.RemoveObserver(OnPerformDeath, ActionHelper.PerformNotification<DeathAction>(), Container);
	}
	
	private void OnDeathReaperNotification(object sender, object args) 
	{
		GameAction action = args as GameAction;
		
		// Get the battle context
		Battle battle = Container.GetBattle();
		
		// Go through teams
		foreach (Team team in battle.teams) 
		{
			// Go through units
			List<Unit> allUnits = team.AllAliveUnits;
            foreach (Unit unit in allUnits)
                if (ShouldReap(unit))
                    TriggerReap(action, unit);
		}
	}
	
	private void OnPerformDeath(object sender, object args) 
	{
		DeathAction action = args as DeathAction;
		action.target.UnitStatus = UnitStatus.Die;

        action.target.IsDead = true;

    }
	
	private bool ShouldReap(Unit unit) 
	{
        // The direct cast requires every alive unit to implement IDestructable.
        IDestructable destructable = (IDestructable)unit;
        return destructable != null && destructable.IsDead == false && destructable.CurHp <= 0;
	}
	
	private void TriggerReap(GameAction action, Unit unit) 
	{
		DeathAction death = new DeathAction(unit, action as DamageAction);
        Container.AddReaction(action.UniqueID, death);
	}
}
