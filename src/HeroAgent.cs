/*
 * Runs hero tree actions: attacking what the range component reports, and clearing or replacing
 * m_attackTar on move orders and target deaths.
 */
using UnityEngine;
using PRIRORIO.Battle;
using SyleRel.Notifications;

public class HeroAgent : UnitAgent
{
	/// <summary>
	/// Lowered by each hero's InitPlayer and never wrapped: 99, 98 and so on.
	/// </summary>
	public static int priority = 99;

	private UnitAttackRangeExer m_attackRangeExer;
	private Hero hero;

	public HeroAgent()
	{
	}

	//BehaviacMethod IsQuiet Type:bool Desc: WhenExecuted:
	public bool IsQuiet()
	{
		return hero.IsQuiet;
	}

	//BehaviacMethod AttackEnemyInRange Type:EBTStatus Desc: WhenExecuted:
	public behaviac.EBTStatus AttackEnemyInRange()
	{
		// With no range component or no enemy in range, the node returns SUCCESS; a refused attack
		// keeps it RUNNING.
		if(null != m_attackRangeExer)
		{
			Unit enemy = m_attackRangeExer.GetEnemyInRange();
			if(enemy != null)
			{
				return Attack(enemy)?behaviac.EBTStatus.BT_SUCCESS:behaviac.EBTStatus.BT_RUNNING;
			}
		}
		return behaviac.EBTStatus.BT_SUCCESS;
	}
	
	
	protected override void InitPlayer()
	{
		base.InitPlayer();
		m_attackRangeExer = GetComponent<UnitAttackRangeExer>();
		hero = m_unit as Hero;

		m_agent.avoidancePriority = priority;
		--priority; //Change the priority , so the agents will never collide each other.
		m_agent.speed = m_unit.msp;
	}

	protected override void Start()
	{
		base.Start();
		this.AddObserver(OnUnitSetMoveDes, "UnitSetMoveDes", this.gameObject );
		this.AddObserver(OnMonsterPerformDeath, ActionHelper.PerformNotification<DeathAction>());
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.RemoveObserver(OnUnitSetMoveDes, "UnitSetMoveDes", this.gameObject );
		this.RemoveObserver(OnMonsterPerformDeath, ActionHelper.PerformNotification<DeathAction>());
	}
	
	private void OnMonsterPerformDeath(object sender, object msg)
	{
		// Only the death of the current target clears it, and the hero stops on its current spot.
		DeathAction action = msg as DeathAction;
		if(m_attackTar != null  && m_attackTar.Unit == action.target)
		{
			m_attackTar = null;
			MoveDes = transform.position;
		}
	}
	
	private void OnUnitSetMoveDes(object sender, object msg)
	{
		MoveDes = (Vector3)msg;
		m_attackTar = null;
	}
}
