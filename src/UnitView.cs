/*
 * Drives the on-screen side of a battle Unit. Init wires up the model's child transforms, life
 * bar, weapon, audio and nav agent, links the unit back to this view, and subscribes to battle
 * notifications. The notification handlers and the per-frame LateUpdate turn unit events into
 * animator parameters, sector colours, muzzle flashes, pooled bullets and sounds. Firing and
 * taking damage both reset a three-second calm timer. When LateUpdate runs that timer down while
 * the unit is in combat, the unit leaves combat and reloads if short of bullets. Init must run
 * before any handler or LateUpdate, since they all read the unit and the components it sets.
 */
using PRIRORIO.Battle;
using UnityEngine;
using System.Collections;
using System;
using SyleRel.Notifications;
using SyleRel.Extensions;
using UnityEngine.AI;
using LuaFramework;

public class UnitView : MonoBehaviour
{
    public AnimStatus animStatus = AnimStatus.Idle;
    public bool isVisible = false;
    public bool isPrepared = false;
    /// <summary>
    /// Captured from the screen size when the component is created and not rebuilt afterwards;
    /// CheckVisible tests a screen point's x and y against it.
    /// </summary>
    Rect screenRect = new Rect(0f, 0f, Screen.width, Screen.height);
    public bool isPause = false;
    protected Unit _unit;
    /// <summary>
    /// Last value received through UnitMoveStatusChange; a positive value paints the sector red and
    /// is fed straight into Blend when a move starts.
    /// </summary>
    protected int moveStatus = 0;
    public Transform firePoint;
    protected GameObject eftFireGobj;
    protected LifeBarView m_LifeBarView;
    public SkillTarAlliance skillTarType;
    public Animator m_animator;
    protected AudioSource audioSource;
    public Transform topPointWorld;
    public Transform bottomPointWorld;
    public Transform hitPoint;
    public Transform weaponNode;
    public Sector sector;
    protected NavMeshAgent _navAgent;
    protected NavMeshObstacle _navObstacle;
    protected Transform weaponTrans;
    /// <summary>
    /// Replaced in Init by the square of unit.msp, then used to normalise Blend in
    /// OnRealMoveChange.
    /// </summary>
    protected float maxSpeed = 8f;
    protected float dieAnimTime = 5f;
    public Transform meshSectorTrans;
    /// <summary>
    /// Seconds left before the unit may drop out of combat; OnShoot and OnHpChanged set it to 3,
    /// and LateUpdate counts it down.
    /// </summary>
    protected float restoreCalmTime = 0f;
    protected string weaponPath = "ObjPacks/Weapons/Weapon2/o_w_weapon2";
    protected string bulletPath;
    protected string shootAudioPath;
    bool lastIsvisible;
    public Unit Unit
    {
        get
        {
            return _unit;
        }
    }
    public LifeBarView LifeBarView
    {
        get
        {
            return m_LifeBarView;
        }
    }
    public void SetObstacle(bool isOn)
    {
    }
    /// <summary>
    /// Order matters here. The model is taken to be child 0, and the anchors, weapon node and
    /// MeshSector are searched beneath it. The weapon prefab is instantiated under weaponNode, its
    /// first child becomes firePoint, and firePoint's first child is the muzzle flash, fetched only
    /// when BulletMaximum is positive.
    /// </summary>
    public virtual void Init(Unit unit)
    {
        _unit = unit;
        // Example: msp 4 gives 16, so a reported real speed of 8 yields a Blend of 0.5.
        maxSpeed = unit.msp * unit.msp;
        gameObject.layer = UnitHelper.GetTeamLayer(unit.teamID).ToInt();
        m_animator = GetComponent<Animator>();
        audioSource = transform.GetOrAddComponent<AudioSource>();
        audioSource.spatialBlend = 1f;
        Transform modelNode = transform.GetChild(0);
        bottomPointWorld = modelNode.Find("bottomPointWorld");
        topPointWorld = modelNode.Find("topPointWorld");
        hitPoint = TransformHelper.FindChildByName(modelNode, "midPointWorld");
        hitPoint.localScale = Vector3.one;
        meshSectorTrans = TransformHelper.FindChildByName(bottomPointWorld, "MeshSector");
        weaponNode = modelNode.Find(unit.WeaponPoint);
        gameObject.AddComponent<UnitActionTrigger>();
        gameObject.AddComponent<UnitClicker>();
        _navAgent = transform.GetOrAddComponent<NavMeshAgent>();

        if (unit != null)
        {
            GameObject lifeBarGobj = Instantiate(Resources.Load("Battle/Hud/LifeBar")) as GameObject;
            lifeBarGobj.transform.SetParent(topPointWorld);
            lifeBarGobj.transform.localScale = Vector3.one;
            lifeBarGobj.transform.localPosition = Vector3.zero;
            m_LifeBarView = lifeBarGobj.GetComponent<LifeBarView>();
            m_LifeBarView.SetUp(this);
        }
        // The unit's weapon path overrides the default; the bullet pool key and the shoot sound
        // path below are formed by appending _bullet and _shoot to it.
        weaponPath = unit.WeaponPath;
        GameObject weaponGobj = Instantiate(Resources.Load(weaponPath), weaponNode) as GameObject;
        weaponTrans = weaponGobj.transform;
        firePoint = weaponTrans.GetChild(0);
        if (unit.BulletMaximum > 0)
        {
            eftFireGobj = firePoint.GetChild(0).gameObject;
        }
        AddObservers();
        // Back-link that lets other views reach this one through action.target.UnitView, as
        // OnValidateAttack does.
        Unit.UnitView = this;
        bulletPath = weaponPath + "_bullet";
        shootAudioPath = weaponPath + "_shoot";
    }
    
    /// <summary>
    /// The last two subscriptions are scoped to this gameObject, so only notifications posted on it
    /// arrive; the rest are not scoped to a sender.
    /// </summary>
    private void AddObservers()
    {
        this.AddObserver(OnPerformDeath, ActionHelper.PerformNotification<DeathAction>());
        this.AddObserver(OnPerformMoveStart, ActionHelper.PerformNotification<MoveStartAction>());
        this.AddObserver(OnPerformLookDirection, ActionHelper.PerformNotification<LookDirectionAction>());
        this.AddObserver(OnValidateAttack, ActionHelper.ValidateNotification<AttackAction>());
        this.AddObserver(OnUnitClick, "OnUnitClick");
        this.AddObserver(OnMoveStatusChange, "UnitMoveStatusChange", this.gameObject);
        this.AddObserver(OnRealMoveChange, "UnitRealMove", this.gameObject);
    }
    /// <summary>
    /// Mirrors AddObservers one for one, with the same sender scope on the last two; called on
    /// death and from OnDestroy.
    /// </summary>
    protected virtual void RemoveObservers()
    {
        this.RemoveObserver(OnPerformDeath, ActionHelper.PerformNotification<DeathAction>());
        this.RemoveObserver(OnPerformMoveStart, ActionHelper.PerformNotification<MoveStartAction>());
        this.RemoveObserver(OnPerformLookDirection, ActionHelper.PerformNotification<LookDirectionAction>());
        this.RemoveObserver(OnValidateAttack, ActionHelper.ValidateNotification<AttackAction>());
        this.RemoveObserver(OnUnitClick, "OnUnitClick");
        this.RemoveObserver(OnMoveStatusChange, "UnitMoveStatusChange", this.gameObject);
        this.RemoveObserver(OnRealMoveChange, "UnitRealMove", this.gameObject);
    }
    protected virtual void OnMoveStatusChange(object sender, object args)
    {
        // Parsed from the argument's text, so a boxed int and a numeric string are both accepted.
        // The sector turns red while the status is positive, and green only when the status is
        // zero or below and the unit is out of combat; otherwise its colour is left as is.
        moveStatus = int.Parse(args.ToString());
        if(sector!=null)
        {
            if (moveStatus > 0)
            {
                sector.color = Color.red;
            }
            else if(!Unit.IsCombat)
            { 
                sector.color = Color.green;
            }
        }
    }

    protected virtual void OnRealMoveChange(object sender, object args)
    {
        // Expects a boxed float. A positive speed sets running and scales Blend by maxSpeed; zero
        // or less returns to idle and silences the audio source.
        float speed = (float)args;
        if (speed > 0)
        {
            animStatus = AnimStatus.Move;
            m_animator.SetBool("IsRunning", true);
            m_animator.SetFloat("Blend", speed / maxSpeed);
        }
        else
        {
            animStatus = AnimStatus.Idle;
            m_animator.SetBool("IsRunning", false);
            audioSource.Stop();
        }
    }
    protected virtual void Start()
    {
        isPrepared = true;
    }

    /// <summary>
    /// 检查是否显示
    /// </summary>
    public virtual bool CheckVisible()
    {
        //没死且在屏幕内
        if (!Unit.IsDead && screenRect.Contains(Camera.main.WorldToScreenPoint(transform.position)))
        {
            isVisible = true;
        }
        else
        {
            isVisible = false;
        }
        return isVisible;
    }

    protected virtual void OnPerformMoveStart(object sender, object msg)
    {
        MoveStartAction action = msg as MoveStartAction;
        if (action.source == Unit)
        {
            animStatus = AnimStatus.Move;
            m_animator.SetBool("IsRunning", true);
            // Feeds the raw move status into Blend, whereas OnRealMoveChange feeds speed divided
            // by maxSpeed.
            m_animator.SetFloat("Blend", moveStatus);
        }
    }

    protected void OnPerformLookDirection(object sender, object msg)
    {
        LookDirectionAction action = msg as LookDirectionAction;
        if (action.source == this)
        {
            m_animator.SetBool("IsWalk", action.isRun);
        }
    }

    
    public virtual void OnShoot()
    {
        OnShoot(Unit.BulletFlySpeed);
    }
    /// <summary>
    /// Each shot plays the shoot sound, takes a bullet from the pool keyed by bulletPath and aims
    /// it at targetView. It then spends one bullet and restarts the three-second calm timer.
    /// </summary>
    public virtual void OnShoot(float bulletSpeed)
    {
        BattleGroundView.soundMgr.Play3DSoundOneShot(shootAudioPath, audioSource);
        GameObject bullet = BattleGroundView.objPoolMgr.Get(bulletPath);
        BulletView bv = bullet.transform.GetOrAddComponent<BulletView>();
        bv.Setup(targetView, bulletSpeed, this, bulletPath);
        bullet.SetActive(true);

        _unit.LeftBullet--;

        restoreCalmTime = 3f;
        // For the unit with Id 0 the flash alternates between full and half scale on successive
        // shots.
        if (_unit.Id == 0)
        {
            if (eftFireGobj.transform.localScale == Vector3.one)
            {
                eftFireGobj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
            else
            {
                eftFireGobj.transform.localScale = Vector3.one;
            }
        }
        eftFireGobj.SetActive(true);
        // The coroutine hides the flash again 0.1 seconds later.
        StartCoroutine(OnFire());

        // Reload starts only once the count goes below zero: with 0 bullets left, a shot leaves -1
        // and sets the Fill trigger.
        if (_unit.LeftBullet < 0)
        {
            m_animator.SetTrigger("Fill");
            animStatus = AnimStatus.Fill;
        }
    }

    /// <summary>
    /// Skipped entirely while dead or paused, so the calm timer freezes during a pause.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (Unit.IsDead||isPause)
        {
            return;
        }
        CheckVisible();
        if(restoreCalmTime>0)
        {
            restoreCalmTime -= Time.deltaTime;
        }
        else if(Unit.IsCombat)
        {
            Unit.IsCombat = false;
            // IsCombat is cleared just above, so this runs once per expiry; a partly empty
            // magazine is refilled at that point.
            m_LifeBarView.LeaveCombat();
            if (_unit.LeftBullet < _unit.BulletMaximum)
            {
                FillCompleted();
            }
        }
    }
    /// <summary>
    /// Acts only on attacks whose source is this unit and whose target has a view. It records the
    /// target for bullets and DoAttack, turns toward the target, starts the shoot animation and
    /// marks the unit as in combat.
    /// </summary>
    protected virtual void OnValidateAttack(object sender, object args)
    {
        AttackAction action = sender as AttackAction;
        if (action.source != Unit)
        {
            return;
        }
        UnitView unitView = action.target.UnitView;
        if (null == unitView)
        {
            return;
        }
        targetView = unitView;
        transform.LookAtExtension(unitView.transform.position);
        m_animator.SetTrigger("Shoot");
        animStatus = AnimStatus.Atk;
        Unit.IsCombat = true;
    }

    /// <summary>
    /// Shared by all unit views: the most recently clicked view, used to move the selection circle
    /// away when that unit dies.
    /// </summary>
    protected static UnitView targetUnitView;
    public bool isShutDown = false;
    protected UnitView targetView;
    protected virtual void OnUnitClick(object sender, object args)
    {
        UnitView unitView = sender as UnitView;
        if (unitView != this)
        {
            return;
        }
        targetUnitView = this;
    }

    /// <summary>
    /// The selection circle is a single transform owned by BattleGroundView, so showing it here
    /// takes it from whichever unit held it before and places it 0.2 above the bottom anchor.
    /// </summary>
    public virtual void ShowSelectedCircle()
    {
        Transform targetCircleTrans = BattleGroundView.Instance.targetSelectedCircleTrans;
        targetCircleTrans.SetParent(bottomPointWorld);
        targetCircleTrans.localPosition = new Vector3(0, 0.2f, 0);
    }
    protected IEnumerator OnFire()
    {
        yield return new WaitForSeconds(0.1f);
        eftFireGobj.SetActive(false);
    }
    /// <summary>
    /// Ignored for dead or zero-health units and while shut down, so a shut-down unit cannot be
    /// unpaused through this method alone.
    /// </summary>
    public virtual void OnPause(bool isPause)
    {
        if (Unit.IsDead||Unit.CurHp<=0)
        {
            return;
        }
        if (isShutDown)
        {
            return;
        }
        this.isPause = isPause;
        if (audioSource != null)
        {
            audioSource.enabled = !isPause;
        }

        UnitAgent unitAgent = transform.GetComponent<UnitAgent>();
        if (unitAgent != null)
        {
            unitAgent.enabled = !isPause;
        }
        if (_navAgent != null)
        {
            _navAgent.enabled = !isPause;
        }



    }
    public void OnShutDown(bool isShutDown)
    {
        if (Unit.IsDead||Unit.CurHp<=0)
        {
            return;
        }
        // The order keeps OnPause from returning early: when shutting down, it pauses before the
        // flag is set, and when resuming, it clears the flag before unpausing.
        if (isShutDown)
        {
            OnPause(isShutDown);
            this.isShutDown = isShutDown;
        }
        else
        {
            this.isShutDown = isShutDown;
            OnPause(isShutDown);
        }
        Debug.Log(string.Format("<color=yellow>isShutDown:{0}</color>", isShutDown));
        
    }
    /// <summary>
    /// Observers are removed here only for living units; OnPerformDeath also calls RemoveObservers.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (!Unit.IsDead)
        {
            RemoveObservers();
        }
    }
    /// <summary>
    /// Taking damage restarts the three-second calm timer just as firing does, keeping the unit in
    /// combat.
    /// </summary>
    public virtual void OnHpChanged(DamageAction action)
    {
        restoreCalmTime = 3f;
    }

    /// <summary>
    /// Frees the selection circle by parking it at y = -100 if this unit held it. It then
    /// unsubscribes, drops the clicker, disables both agents, plays Die, hides the sector mesh and
    /// removes this view from the battle manager's list.
    /// </summary>
    protected virtual void OnPerformDeath(object sender, object msg)
    {
        m_LifeBarView.OnPerformDeath();

        if (targetUnitView == this)
        {
            Transform targetCircleTrans = BattleGroundView.Instance.targetSelectedCircleTrans;
            targetCircleTrans.parent = null;
            targetCircleTrans.position = new Vector3(0f, -100f, 0f);
        }
        RemoveObservers();
        Destroy(GetComponent<UnitClicker>());
        UnitAgent unitAgent= transform.GetComponent<UnitAgent>();
        if (unitAgent!=null)
        {
            unitAgent.enabled = false;
        }
        _navAgent.enabled = false;
        m_animator.SetTrigger("Die");
        animStatus = AnimStatus.Die;
        meshSectorTrans.gameObject.SetActive(false);

        audioSource.Stop();

        BattleManager.Instance.GetAllUnitView().Remove(this);
    }


    public float GetNavAgentR()
    {
        return _navAgent.radius;
    }

    public void AnimatorSetTrigger(string name)
    {
        m_animator.SetTrigger(name);
    }
    //自动上弹完毕
    public bool FillCompleted()
    {
        Unit.FillBulletCompleted();
        return true;
    }
    #region Animation Events
    public void DoAnimationEvent(int arg, string str)
    {

    }

    /// <summary>
    /// Animation event: plays the sound whose path is weaponPath with the event's string appended.
    /// </summary>
    public void PlayWeaponAudio(string arg)
    {
        BattleGroundView.soundMgr.Play3DSoundOneShot(weaponPath+arg, audioSource);
    }

    /// <summary>
    /// Animation event: a shot goes out only if a target is recorded and it still has health.
    /// </summary>
    void DoAttack()
    {
        if (targetView!=null&& targetView.Unit.CurHp>0)
        {
            OnShoot();
        }
    }
    #endregion

}
