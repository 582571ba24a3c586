/*
 * Runs an enemy unit's behaviour tree actions. Sight and hearing components supply targets and
 * noise positions, and these become MoveDes for the movement code in UnitAgent. Notifications on
 * the GameObject re-check the visible target and switch the on-duty flag; the handlers are added
 * in InitPlayer and removed in OnDestroy. When a slot component is present, following uses a slot
 * position, and the attack position is only tested once the unit stops. LookDirection and
 * LookAround share one countdown field.
 */
using UnityEngine;
using PRIRORIO.Battle;
using SyleRel.Notifications;


public class EnemyAgent : UnitAgent
{
	/// <summary>
	/// Shared by all enemies: each InitPlayer takes this value as its avoidance priority and lowers
	/// it, wrapping from 1 back to 96. The 96th enemy gets 1 and the 97th gets 96 again.
	/// </summary>
	public static int priority = 96;

	bool isCheckingNoise = false;

	private Soldier _soldier;

	private UnitEyeExer m_sysExer;
	private UnitHearExer m_hearExer;
	private SlotAttack m_slotAttack;
	private EnemyOnDuty m_enemyOnDuty;
	
	private Vector3 m_slotPos;
	private bool m_hasSlot;
	
	public void _set_isCheckingNoise(bool value)
	{
		this.isCheckingNoise = value;
	}
	public bool _get_isCheckingNoise()
	{
		return this.isCheckingNoise;
	}
		
	protected bool isLoseSightTarget { get; set; }
	public System.Collections.Generic.List<BattleEvent> battleEvents { get; set; }

	//BehaviacMethod CheckLoseSightPos Type:EBTStatus Desc: WhenExecuted:
	public behaviac.EBTStatus CheckLoseSightPos()
	{
		this.isLoseSightTarget = false;
		if (this.MoveToDestination() == behaviac.EBTStatus.BT_RUNNING)
		{
			return behaviac.EBTStatus.BT_RUNNING;
		}
		// After the walk to MoveDes ends, four random search rounds follow, and the node stays
		// RUNNING until they finish.
		return this.RandomSearching(4);
	}
	
	//BehaviacMethod CheckOtherNoise Type:void Desc: WhenExecuted:
	Vector3 lastHearPos = Vector3.zero;
	/// <summary>
	/// Keeps the nearer noise. If the last noise was 3 units away, a new one 5 away is ignored and
	/// one 2 away becomes the destination. Until a noise is taken, lastHearPos is the world origin,
	/// so the first noise must be nearer than the origin.
	/// </summary>
	public void CheckOtherNoise()
	{
		if(m_hearExer != null  &&  m_hearExer.HasNoise)
		{
			Vector3 otherNoisyPos = m_hearExer.NoisyPos;
			if(otherNoisyPos == lastHearPos)
			{
				return;
			}
			
			if((lastHearPos - transform.position).sqrMagnitude < (otherNoisyPos - transform.position).sqrMagnitude)
			{
				return;
			}
			lastHearPos = m_hearExer.NoisyPos;
			SetNoisePosAsDestination();
		}
	}
	
	//BehaviacMethod DoEvent Type:EBTStatus Desc: WhenExecuted:
	public behaviac.EBTStatus DoEvent()
	{
		BattleEvent maxBattleEvent = null;

		// Picks the event with the lowest priority number; on ties the first one in the list wins.
		// The tree calls it only when IsHaveEventToDo finds the list not empty.
		foreach (BattleEvent curBattleEvent in this.battleEvents)
		{
			if (maxBattleEvent == null)
			{
				maxBattleEvent = curBattleEvent;
			}

			if (curBattleEvent.priority < maxBattleEvent.priority)
			{
				maxBattleEvent = curBattleEvent;
			}
		}

		maxBattleEvent.DoEvent();
		maxBattleEvent = null;
		return behaviac.EBTStatus.BT_SUCCESS;
	}

	public behaviac.EBTStatus Escap()
	{
		// Not escaping counts as done. While escaping, each tick calls the view's Escape, which
		// needs the UnitView to be a MonsterView, and sets run speed.
		if( m_unit.UnitStatus != UnitStatus.Escape)
		{
			return behaviac.EBTStatus.BT_SUCCESS;
		}
		(m_unit.UnitView as MonsterView).Escape();
		SetMoveStatus(1);
		return behaviac.EBTStatus.BT_RUNNING;
	}
	
	public bool IsEscape()
	{
		return m_unit.UnitStatus == UnitStatus.Escape;
	}
	
	
	//BehaviacMethod IsHaveEventToDo Type:bool Desc: WhenExecuted:
	public bool IsHaveEventToDo()
	{
		return battleEvents.Count > 0;
	}
	
	
	//BehaviacMethod IsLoseSightTarget Type:bool Desc: WhenExecuted:
	public bool IsLoseSightTarget()
	{
		return this.isLoseSightTarget;
	}
	
	//BehaviacMethod LookDirection Type:EBTStatus Desc: WhenExecuted:
	float m_busyTime = 0;
	/// <summary>
	/// A timer at zero or below starts a span of duration seconds. For example, duration 2 at 0.5 s
	/// per tick gives RUNNING three times, then SUCCESS; m_hearExer must exist.
	/// </summary>
	public behaviac.EBTStatus LookDirection(float duration)
	{
		if(m_busyTime <= 0)
		{
			m_busyTime = duration;
		}
		
		m_busyTime -= GameTime.instance.deltaTime;
		if(m_busyTime > 0)
		{
			transform.LookAt(m_hearExer.NoisyPos);
			return behaviac.EBTStatus.BT_RUNNING;
		}
		else
		{
			return behaviac.EBTStatus.BT_SUCCESS;
		}
	}
	
	//BehaviacMethod IsOnDuty Type:bool Desc: WhenExecuted:
	public bool IsOnDuty()
	{
		return m_enemyOnDuty.IsOnDuty;
	}

	//BehaviacMethod LookAround Type:EBTStatus Desc: WhenExecuted:
	public behaviac.EBTStatus LookAround(float duration)
	{
		// Uses the same m_busyTime as LookDirection, so a span left running by one carries into
		// the other.
		if(m_busyTime <= 0)
		{
			m_busyTime = duration;
		}
		
		m_busyTime -= GameTime.instance.deltaTime;
		if(m_busyTime > 0)
		{
			transform.localEulerAngles += new Vector3(0,90,0) * GameTime.instance.deltaTime;
			return behaviac.EBTStatus.BT_RUNNING;
		}
		else
		{
			return behaviac.EBTStatus.BT_SUCCESS;
		}
	}
	//BehaviacMethod HasNoiseInEar Type:bool Desc: WhenExecuted:
	public bool HasNoiseInEar()
	{
		return m_hearExer != null && m_hearExer.HasNoise;
	}
	//BehaviacMethod CheckBreakAttack Type:bool Desc: WhenExecuted:
	public bool CheckBreakAttack()
	{
		return false;
	}

	
	//BehaviacMethod SetNoisePosAsDestination Type:void Desc: WhenExecuted:
	public void SetNoisePosAsDestination()
	{
		if(m_hearExer != null  &&  m_hearExer.HasNoise)
		{
			Vector3 noisyPos = m_hearExer.NoisyPos;
			// The noise gone to is the one CheckOtherNoise keeps unless a nearer one is heard.
			lastHearPos = noisyPos;
			
			// With a yaw of 90 and a doubled Obtain draw of 1.0, the point lands 2 units along +x
			// from the noise.
			Vector3 vector3 = noisyPos + Quaternion.Euler(0, RandomUtils.instance.Obtain(0, 360), 0) * Vector3.forward * RandomUtils.instance.Obtain(0f, 1.4f) * 2f;
			MoveDes = vector3;
		}
	}

	
	//BehaviacMethod SetOnDuty Type:void Desc: WhenExecuted:
	public void SetOnDuty(bool isOn)
	{
		m_enemyOnDuty.IsOnDuty = isOn;
	}

	/// <summary>
	/// A living visible unit becomes the target and is faced. Otherwise an old target is chased to
	/// its position unless it is dead. It is kept if IsToHelp is set, and dropped with
	/// isLoseSightTarget raised if not.
	/// </summary>
	public bool HasAttackTargetInSight()
	{
		if(m_sysExer != null  &&  m_sysExer.VisibleUnit != null)
		{
			UnitView newSeeUnit = m_sysExer.VisibleUnit;
			Unit unit = newSeeUnit.Unit;
			if(unit != null)
			{
				IDestructable unitDestructable = unit;
				// A visible but dead unit returns false and leaves any old target untouched.
				if(unitDestructable.CurHp <= 0)
				{
					return false;
				}
				
				m_attackTar = m_sysExer.VisibleUnit;
				transform.LookAtExtension( m_attackTar.transform.position);
				return true;
			}
		}

		if(null != m_attackTar)
		{
			IDestructable m_attackTarable = m_attackTar.Unit;
			if(!m_attackTarable.IsDead)
			{
				MoveDes = m_attackTar.transform.position;
			}
			if( m_unit.IsToHelp )
			{
				return true;
			}
			isLoseSightTarget = true;
			m_attackTar = null;
		}
		return false;
	}
	
	
	
	public void BeAttacked()
	{
		StopMove();
		SetMoveStatus(1);
		isLoseSightTarget = true;
	}
	
	
	protected override void InitPlayer()
	{
		battleEvents = new System.Collections.Generic.List<BattleEvent>();
		
		isLoseSightTarget = false;
		
		this.AddObserver(OnSeeTargetChage, "UnitSeeTargetChage", gameObject);
		this.AddObserver(OnSeeTargetStatusChage, "UnitSeeChage", gameObject);
		
		base.InitPlayer();
		_soldier = m_unit as Soldier;
		
		m_sysExer = GetComponent<UnitEyeExer>();
		m_hearExer = GetComponent<UnitHearExer>();
		m_slotAttack = GetComponent<SlotAttack>();
		m_enemyOnDuty = GetComponent<EnemyOnDuty>();
		
		m_agent.speed = m_unit.wsp;
		
		m_agent.avoidancePriority = priority;
		--priority;
		if(priority < 1)
		{
			priority = 96;
		}
	}
	
	protected override Vector3 GetFollowPos(GameObject followTar)
	{
		if(m_slotAttack != null)
		{
			// m_slotPos is returned even when GetSlotPosition reports false; that result is kept
			// in m_hasSlot.
			m_hasSlot = m_slotAttack.GetSlotPosition(followTar, out m_slotPos);
			return m_slotPos;
		}
		return followTar.transform.position;
	}
	
	protected override bool CheckAttackPosition()
	{	
		IMovable mover = m_unit as IMovable;	
		if(m_slotAttack != null  &&  m_hasSlot)
		{
			if(mover == null || mover.IsMoving)
			{
				return false;
			}
			return base.CheckAttackPosition();
		}
		
		return base.CheckAttackPosition();
	}
	
	protected override void StopFollow()
	{
		// m_hasSlot keeps its value until GetFollowPos runs again.
		if(m_slotAttack != null  &&  m_hasSlot)
		{
			m_slotAttack.ReleaseSlot();
		}
	}
	
	
	protected void OnSeeTargetChage(object sender, object args)
	{
		HasAttackTargetInSight();
	}
	
	protected void OnSeeTargetStatusChage(object sender, object args)
	{
		// args must be a boxed bool, or the cast throws.
		SetOnDuty( (bool)args );
	}
		
	protected override void OnDestroy()
	{
		this.RemoveObserver(OnSeeTargetChage, "UnitSeeTargetChage", gameObject);
		this.RemoveObserver(OnSeeTargetStatusChage, "UnitSeeChage", gameObject);
		base.OnDestroy();
	}
}
