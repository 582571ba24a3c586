/*
 * Base agent that turns behaviour tree actions into NavMeshAgent movement and attack notifications
 * for one unit. Start calls InitPlayer, which reads the view and unit, sets up the NavMeshAgent
 * and places MoveDes at the unit. Update then ticks the tree and reports speed for animation. The
 * move, follow and search actions share MoveDes and m_moveStart. The first move after m_moveStart
 * is cleared checks for arrival and posts the start notification; later calls only re-aim the
 * NavMeshAgent.
 */
using UnityEngine;
using UnityEngine.AI;
using behaviac;
using PRIRORIO.Battle;
using System;
using SyleRel.Notifications;
using SyleRel.Extensions;


public class UnitAgent : Agent
{
	public int FRAME_INTERVAL = 5;
	
	protected Unit m_unit;
	protected ICombatable m_unitCombatable;
	protected NavMeshAgent m_agent;
	
	protected UnitView m_attackTar;
	protected UnitView _view;
	
	protected bool m_moveStart = false;

	private Vector3 _moveDes;
	protected int moveStatus = 0;
	protected int atkStatus = 0;

	/// <summary>
	/// Only a non-RUNNING result lets Update skip frames.
	/// </summary>
	EBTStatus _status = EBTStatus.BT_RUNNING;

	Vector3 centerPos = Vector3.zero;

	/// <summary>
	/// Rounds left in the current RandomSearching sweep; zero or below means no sweep is active.
	/// </summary>
	int searchTimes = 0;

	private int m_frameCounter = 0;


	//BehaviacMethod FollowTarget Type:EBTStatus Desc: WhenExecuted:
	public EBTStatus FollowTarget()
	{
		IMovable mover = m_unit as IMovable;
		if(mover != null )
		{
			// m_attackTar is dereferenced, so a target must be set first.
			Vector3 targetPos = GetFollowPos(m_attackTar.gameObject);
			MoveDes = targetPos;
			if( !m_moveStart )
			{
				//判断是否在攻击范围内
				Vector3 selfGroundPos = transform.position.Ground();
				// 0.122499995 is about 0.35 squared, so a unit already within about 0.35 succeeds
				// without posting a move start.
				if(  ( selfGroundPos - MoveDes).sqrMagnitude < 0.122499995f )
				{
					return EBTStatus.BT_SUCCESS;
				}

				gameObject.PostNotification("UnitActionMoveStart", targetPos);
				m_moveStart = true;
			}

			m_agent.SetDestination(targetPos);
			// Reading back agent.destination keeps MoveDes on the point the NavMeshAgent actually
			// uses.
			MoveDes = m_agent.destination;
			
			if( mover.IsMoving )
			{
				// Once the mover stops, m_moveStart stays true until ResetMoveFlag or
				// RandomSearching clears it.
				mover.DesPos = MoveDes;
				return EBTStatus.BT_RUNNING;
			}
			else
			{
				return EBTStatus.BT_SUCCESS;
			}
		}
		return EBTStatus.BT_FAILURE;
	}
	
	//BehaviacMethod IsSniping Type:bool Desc: WhenExecuted:
	public bool IsSniping()
	{
		sniper sniperUnit = m_unit as sniper;
		if(sniperUnit != null)
		{
			return sniperUnit.isSniping;
		}
		
		return false;
	}
	
	public bool ISUsingSkill()
	{
		return m_unit.IsUsingSkill;
	}

	//BehaviacMethod MoveToDestination Type:EBTStatus Desc: WhenExecuted:
	public EBTStatus MoveToDestination()
	{
		IMovable mover = m_unit as IMovable;
		if(mover != null )
		{
			if( !m_moveStart )
			{
				//判断是否在攻击范围内
				Vector3 selfGroundPos = transform.position.Ground();
				if(  ( selfGroundPos - MoveDes).sqrMagnitude < 0.122499995f )
				{
					return EBTStatus.BT_SUCCESS;
				}

				gameObject.PostNotification("UnitActionMoveStart", MoveDes);
				m_moveStart = true;
			}

			m_agent.SetDestination(MoveDes);
			MoveDes = m_agent.destination;

			//Agent如果是不可达的，则改变目的地
			if( m_agent.pathStatus != NavMeshPathStatus.PathComplete )
			{
				NavMeshHit hitInfo;
				if( m_agent.Raycast( MoveDes, out hitInfo) )
				{
					m_agent.SetDestination( hitInfo.position );
					MoveDes = hitInfo.position;
				}
				else
				{
					StopMove();
					return EBTStatus.BT_SUCCESS;//反正当做是找到了所搜
				}
			}

			if( mover.IsMoving )
			{
				mover.DesPos = MoveDes;
				return EBTStatus.BT_RUNNING;
			}
			else
			{
				return EBTStatus.BT_SUCCESS;
			}
		}

		// A unit that is not IMovable counts as arrived.
		return EBTStatus.BT_SUCCESS;
	}
	
	public EBTStatus RandomSearching(int times)
	{

		// A sweep starts when no rounds are left and centres on the current position. A times
		// value of 0 or less leaves the counter non-positive, so the call returns FAILURE.
		if(searchTimes <= 0)
		{
			searchTimes = times;
			m_moveStart = false;
			centerPos = transform.position;
		}
		
		if( searchTimes > 0)
		{
			IMovable mover = m_unit as IMovable;
			// Each idle tick picks a new random point. A completed move is followed by a
			// one-second spin, and only a finished spin counts a round. With times 4, the fourth
			// spin returns SUCCESS, and the next call starts a new sweep.
			if( !mover.IsMoving )
			{
				MoveDes = CommonTool.GetRandomPos(centerPos, 4.0f);
				
				if(MoveToDestination() == EBTStatus.BT_SUCCESS)
				{
					StopMove();
					if(LookAroundBySelf(1.0f) == EBTStatus.BT_SUCCESS)
					{
						searchTimes--;
						m_moveStart = false;
						if(searchTimes <= 0)
						{
							return EBTStatus.BT_SUCCESS;
						}
					}
				}
			}
			
			return EBTStatus.BT_RUNNING;
		}
		
		return EBTStatus.BT_FAILURE;
	}
	
	public void ResetMoveFlag()
	{
		m_moveStart = false;
	}
	
	public void SetAtkStatus(int status)
	{
		atkStatus = status;
	}
	
	public void SetMoveStatus(int status)
	{
		// A repeated status is ignored, so speed and notification change only on a real change.
		// Status 1 selects msp and any other value wsp, for computer-controlled units only.
		if(status == moveStatus)
		{
			return;
		}
		moveStatus = status;

		if(m_unit.mode == ControlModes.Computer)
		{
			m_agent.speed = status == 1 ? m_unit.msp : m_unit.wsp;
		}
		gameObject.PostNotification("UnitMoveStatusChange", moveStatus);
	}
	
	//BehaviacMethod StartAttackTarget Type:EBTStatus Desc: WhenExecuted:
	public EBTStatus StartAttackTarget()
	{
		// m_attackTar must be set; the node stays RUNNING while Attack refuses.
		StopMove();
		return Attack(m_attackTar.Unit) ? EBTStatus.BT_SUCCESS : EBTStatus.BT_RUNNING;
	}
	
	
	//BehaviacMethod UpdateDestination Type:void Desc: WhenExecuted:
	public void UpdateDestination()
	{
		// Tries PointGuard, then Guard, Patrol and Plant; the first enabled aspect sets MoveDes.
		// If none is enabled, MoveDes stays as it was.
		PointGuard guard = m_unit.GetAspect<PointGuard>();
		if(guard != null  &&  !guard.Disabled)
		{
			MoveDes = guard.UpdateDestination( m_agent );
			return;
		}
		else
		{
			Guard aGuard = m_unit.GetAspect<Guard>();
			if(aGuard != null  &&  !aGuard.Disabled)
			{
				aGuard.frameInterval = FRAME_INTERVAL;
				MoveDes = aGuard.UpdateDestination( m_agent );
				return;
			}
		}
		
		Patrol aPatrol = m_unit.GetAspect<Patrol>();
		if(aPatrol != null  &&  !aPatrol.Disabled)
		{
			MoveDes = aPatrol.UpdateDestination( m_agent );
			return;
		}
		
		Plant aPlant = m_unit.GetAspect<Plant>();
		if(aPlant != null  &&  !aPlant.Disabled)
		{
			MoveDes = aPlant.UpdateDestination( m_agent );
			return;
		}
	}
	
	// 注意，是“子弹够也可以攻击”，也就是说可以不用受子弹的限制...
	private bool canAttack = false;
	public bool CanAttack()
	{
		ICombatable aICombatable = m_unit as ICombatable;
		// Only the cooldown is checked here; the bullet count is left to Attack.
		canAttack = aICombatable.AttackCD <= 0;
		return canAttack;
	}
	
	//BehaviacMethod HasArriveDestPos Type:EBTStatus Desc: WhenExecuted:
	public EBTStatus HasArriveDestPos()
	{
		float value = (transform.position.Ground() - MoveDes).sqrMagnitude;
		// 0.6225 is about 0.79 squared, a looser radius than the 0.35 used when a move starts.
		return (value <= 0.6225f) ? EBTStatus.BT_SUCCESS : EBTStatus.BT_RUNNING;
	}
	//BehaviacMethod HasAttackTarget Type:bool Desc: WhenExecuted:
	public bool HasAttackTarget()
	{
		if(null != m_attackTar)
		{
			IDestructable m_attackTarable = m_attackTar.Unit;
			if(null != m_attackTarable)
			{
				// A missing unit or CurHp of zero or below counts as no target, but m_attackTar is
				// not cleared.
				return m_attackTarable.CurHp > 0;
			}
		}
		return false;
	}
	//BehaviacMethod IsOnAttackPosition Type:bool Desc: WhenExecuted:
	public bool IsOnAttackPosition()
	{
		return CheckAttackPosition();
	}
	//BehaviacMethod StopAttackTarget Type:void Desc: WhenExecuted:
	public void StopAttackTarget()
	{
		StopFollow();
	}
	//BehaviacMethod StopMove Type:void Desc: WhenExecuted:
	public void StopMove()
	{
		this.gameObject.PostNotification("UnitActionMoveStop");

		MoveDes = transform.position;
		m_agent.SetDestination( MoveDes );
	}
	protected Vector3 MoveDes
	{
		get { return _moveDes; }
		set
		{
			_moveDes = value;
		}
	}
	
	protected virtual void Start()
	{
		InitPlayer();
		this.AddObserver(OnUnitSetAttackTar, "UnitSetAttackTar", this.gameObject );
	}
	
	protected virtual void OnDestroy()
	{
		this.RemoveObserver(OnUnitSetAttackTar, "UnitSetAttackTar", this.gameObject );
	}
	
	void Update()
	{
		// While the last tick was RUNNING, the tree runs every frame. With FRAME_INTERVAL 5, a
		// finished tick sets the counter to 4, four frames count it down, and the fifth frame
		// ticks.
		if (m_frameCounter > 0 && _status != EBTStatus.BT_RUNNING)
		{
			m_frameCounter--;
		}
		else
		{
			if(m_frameCounter <= 0)
			{
				// The frame that ticks is the first of the interval.
				m_frameCounter = FRAME_INTERVAL - 1;
			}
			Workspace.Instance.DebugUpdate();

			_status = btexec();
		}

		#region 发送动画用的速度
		// The squared speed rounded to one decimal is posted only when it changes, with 0 sent for
		// zero or below.
		realSpeed = (float)Math.Round( m_agent.velocity.sqrMagnitude, 1);
		if( lastRealSpeed != realSpeed)
		{
			lastRealSpeed = realSpeed;
			if(realSpeed <= 0)
			{
				this.gameObject.PostNotification("UnitRealMove", 0.0f);
			}
			else
			{
				this.gameObject.PostNotification("UnitRealMove", realSpeed);
			}
		}
		#endregion
	}

	private float lastRealSpeed = 0;
	private float realSpeed = 0;

	protected virtual void InitPlayer()
	{
		_view = GetComponent<UnitView>();
		m_unit = _view.Unit;
		m_unitCombatable = m_unit as ICombatable;
		
		m_agent = transform.GetOrAddComponent<NavMeshAgent>();
		m_agent.angularSpeed = 60000;
		m_agent.acceleration = 100;
		m_agent.stoppingDistance = 0.35f;
		m_agent.radius = 0.5f;
		
		// Without this, MoveDes would be the zero vector and a first move would head for the world
		// origin.
		MoveDes = transform.position;
		
		m_unit.UnitAgent = this;
	}
	
        public bool InitBT(string btName)
	{
		bool bCreated = btload( btName );
		if( bCreated )
		{
			btsetcurrent( btName );
		}
		return bCreated;
	}
	
	protected virtual Vector3 GetFollowPos(GameObject followTar)
	{
		return followTar.transform.position.Ground();
	}
	
	protected virtual bool CheckAttackPosition()
	{
		return ExerHelper.CheckDirectSee(_view, m_attackTar, m_unitCombatable.AttackRange);
	}
	
	protected virtual void StopFollow()
	{
		
	}
	
	protected virtual bool Attack(Unit tarUnit)
	{
		IDestructable re_des = tarUnit;
		// A dead target, no bullets or a cooldown return false; true once the attack is posted.
		if(re_des.IsDead  || re_des.CurHp <= 0)
		{
			return false;
		}
		ICombatable re = m_unit as ICombatable;
		if(null != re)
		{
			// Only a negative LeftBullet blocks the attack; zero still passes.
			if(m_unit.LeftBullet < 0)
			{
				return false;
			}
			if(re.AttackCD > 0)
			{
				return false;
			}
			
			m_unit.UnitStatus = UnitStatus.Shoot;
			
			this.gameObject.PostNotification("UnitActionAtack", tarUnit);
			return true;
		}
		return false;
	}
	
	float m_busyTime = 0;
	public EBTStatus LookAroundBySelf(float duration)
	{
		// With duration 1.0 the unit turns about 90 degrees before SUCCESS.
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
	
	protected void OnUnitSetAttackTar(object sender, object msg)
	{
		Unit otherUnit = msg as Unit;
		// Only enemy-alliance units are taken. Re-sending the current target is ignored, and a new
		// target switches the unit to run speed.
		if(otherUnit != null  &&  UnitHelper.CheckAlliance(m_unit, otherUnit, Alliance.Enemy))
		{
			if(m_attackTar == null  ||  m_attackTar.Unit != otherUnit)
			{
				m_attackTar = otherUnit.UnitView;
				SetMoveStatus(1);
			}
		}
	}
}
