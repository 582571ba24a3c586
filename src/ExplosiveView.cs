/*
 * Oil-drum explosive that builds its own battle Unit in Start, with hp as both max and current HP,
 * and then registers through Init. Damage reaches it through OnHpChanged. While HP stays above
 * zero, that call updates the HP bar and plays a bruise animation. At zero or below it marks the
 * unit dead and calls OnDie, which swaps the intact model for the damaged one and disables this
 * component and its collider. OnDie also calls ExplodeStart, which spawns an effect and performs a
 * DamageAction against every unit view within explosiveScope.
 */
using System.Collections.Generic;
using SyleRel.Extensions;
using SyleRel.Notifications;
using UnityEngine;

/// <summary>
/// 油桶爆炸物视图.
/// </summary>
public class ExplosiveView : UnitView
{
    /// <summary>
    /// Hidden in OnDie when the barrel explodes.
    /// </summary>
    [Tooltip("完整的桶")]
    public GameObject intact;
    /// <summary>
    /// Shown in OnDie in place of the intact model.
    /// </summary>
    [Tooltip("损坏的桶")]
    public GameObject damaged;
    public Animator animator;
    public ixteria.ProgressBar hpBar;
    /// <summary>
    /// Read once in Start as both MaxHp and CurHp of the generated unit.
    /// </summary>
    [Tooltip("油桶血量")]
    public int hp = 10;
    /// <summary>
    /// Radius in world units, compared in ExplodeStart against squared distance from this
    /// transform.
    /// </summary>
    [Tooltip("爆炸范围")]
    public float explosiveScope = 10;
    /// <summary>
    /// Damage passed to the DamageAction sent to each unit view in range.
    /// </summary>
    [Tooltip("爆炸伤害")]
    public int explosiveDamage = 100;
    [Tooltip("特效路径")]
    public string effectsPath = "Effects/e_explosion_003";
    /// <summary>
    /// The bar is only switched on after the first hit the barrel survives, and only if this is
    /// true.
    /// </summary>
    [Tooltip("是否显示HP")]
    public bool isShowHp = true;

    protected override void Start()
    {
        // The barrel creates its own unit on team 1 with no control mode, so it needs no spawn
        // data from outside.
        PRIRORIO.Battle.Unit unit = new PRIRORIO.Battle.Unit
        {
            mode = PRIRORIO.Battle.ControlModes.None,
            MaxHp = hp,
            CurHp = hp,
            IsDead = false,
            UnitView = this,
            teamID = 1
        };
        Init(unit);
        // Removed again in OnDestroy.
        this.AddObserver(OnUnitClick, "OnUnitClick");
    }

    /// <summary>
    /// 初始化.
    /// </summary>
    public override void Init(PRIRORIO.Battle.Unit unit)
    {
        _unit = unit;
        bottomPointWorld = transform;
        // hitPoint is the parent of the explosion effect in ExplodeStart.
        hitPoint = TransformHelper.FindChildByName(transform, "hitPoint");

        // At Start CurHp equals MaxHp, since both come from hp.
        hpBar.SetMaxValue(_unit.CurHp);
        hpBar.SetValue(_unit.CurHp);
        gameObject.AddComponent<UnitClicker>();
        audioSource = transform.GetOrAddComponent<AudioSource>();
        // A spatialBlend of 1 makes the sounds from this source fully 3D.
        audioSource.spatialBlend = 1f;
        Unit.UnitView = this;
    }

    /// <summary>
    /// 血量改变.
    /// </summary>
    public override void OnHpChanged(PRIRORIO.Battle.DamageAction action)
    {
        // IsDead is set before OnDie runs, so if the explosion's own DamageAction reaches this
        // view again it returns here and the barrel does not explode twice.
        if (_unit.IsDead)
        {
            return;
        }


        Debug.Log("爆炸物当前血量: " + _unit.CurHp);
        // With hp 10, a hit leaving 6 updates the bar to 6 and plays the bruise animation; a hit
        // leaving 0 or less explodes the barrel.
        if (_unit.CurHp <= 0)
        {
            _unit.IsDead = true;
            OnDie();
        }
        else
        {
            hpBar.gameObject.SetActive(isShowHp);
            hpBar.SetValue(_unit.CurHp);
            if (animator == null)
            {
                return;
            }
            animator.SetTrigger("bruise");
        }
    }

    /// <summary>
    /// 死了.
    /// </summary>
    private void OnDie()
    {
        // If this barrel is the current target, the shared target circle is unparented and parked
        // 100 units below ground so it does not stay on the wrecked barrel.
        if (UnitView.targetUnitView == this)
        {
            Transform circleTrans = BattleGroundView.Instance.targetSelectedCircleTrans;
            circleTrans.parent = null;
            circleTrans.position = new Vector3(0, -100, 0);
        }
        ExplodeStart();
        _unit.IsDead = true;
        hpBar.gameObject.SetActive(false);
        audioSource.Stop();
        intact.SetActive(false);
        damaged.SetActive(true);
        transform.gameObject.GetComponent<ExplosiveView>().enabled = false;
        transform.gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// 开始爆炸
    /// </summary>
    private void ExplodeStart()
    {
        // 爆炸特效
        GameObject obj = LuaFramework.LuaHelper.GetResManager().AllocObject(effectsPath, hitPoint);
        obj.transform.localPosition = Vector3.zero;
        Destroy(obj, 1f);
        // 检测每个unit
        List<UnitView> views = BattleManager.Instance.GetAllUnitView();
        for (int i = 0; i < views.Count; i++)
        {
            // Squared distances avoid a square root. With scope 10 the limit is 100, so a unit 8
            // away (64) is hit and a unit 11 away (121) is not.
            float distance = (views[i].transform.position - transform.position).sqrMagnitude;
            if (distance <= (explosiveScope * explosiveScope))
            {
                Debug.Log(views[i].transform.name);
                // The barrel's own unit is the damage source, with the tag "oilDrum".
                BattleManager.Instance.Perform(new PRIRORIO.Battle.DamageAction(_unit, views[i].Unit, explosiveDamage, "oilDrum"));
            }
        }
    }

    protected override void LateUpdate()
    {
    }

    public override bool CheckVisible()
    {
        return false;
    }

    public override void OnPause(bool isPause)
    {
        
    }

    protected override void OnDestroy()
    {
        this.RemoveObserver(OnUnitClick, "OnUnitClick");
        // The GameObject itself is destroyed 0.5 seconds later.
        Destroy(gameObject, 0.5f);
    }
}
