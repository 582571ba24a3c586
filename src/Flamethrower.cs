/*
 * A summoned flamethrower turret with its own Unit, hit points and countdown. Init builds the
 * Unit, reads damage, lifetime and HP from the skill's effects, kills the previous flamethrower
 * and registers for the landing notification. On landing it becomes targetable, waits 2 s, and
 * then Refresh loops every gapTime. Each pass, Look keeps or picks a visible monster in reach and
 * aims the head, DoDamage burns it and others in a cone, and the bars tick down. When time or HP
 * runs out, OnDie plays the death and removes the turret.
 */
using UnityEngine;
using System.Collections;
using CoreSystem;
using PRIRORIO.Battle;
using Buffs;
using SyleRel.Extensions;
using SyleRel.Notifications;
using System.Collections.Generic;

class Flamethrower : UnitView
{
    /// <summary>
    /// Most recent turret; Init kills it before taking its place, so a new one replaces the old.
    /// </summary>
    static Flamethrower lastFlamethrower = null;

    ixteria.ProgressBar hpBar;
    ixteria.ProgressBar leftTimeBar;
    protected int id;
    public int Id
    {
        get { return id; }
    }
    protected int teamId;
    protected int damage;
    protected float effectLength;
    protected float effectWidth;
    protected float sqrEffectLength;
    protected UnitView target;
    protected bool isLanded;
    /// <summary>
    /// Seconds left; Init resets it to 10 unless a continueTime effect overrides it.
    /// </summary>
    float leftTime = 10;
    Transform headTrans;
    GameObject eftFlameObj;
    float tarDis;
    /// <summary>
    /// Seconds between Refresh passes; each pass also subtracts it from leftTime, so 10 s lasts 25
    /// passes.
    /// </summary>
    float gapTime = 0.4f;
    /// <summary>
    /// True while the spray sounds are off; Look starts them once on gaining a target and sets this
    /// back when it finds none.
    /// </summary>
    bool notPlayedMusic = true;

    public virtual void Init(IRelease data)
    {
        hpBar = TransformHelper.FindChildByName(transform, "hpBar").GetComponent<ixteria.ProgressBar>();
        leftTimeBar = TransformHelper.FindChildByName(transform, "leftTimeBar").GetComponent<ixteria.ProgressBar>();
        _unit = new Unit();
        _unit.IsDead = false;
        // Defaults of 60 HP, 10 s and 1 damage hold unless the skill's effects override them.
        _unit.MaxHp = 60;
        _unit.CurHp = 60;
        _unit.UnitView = this;
        leftTime = 10;
        damage = 1;
        SkillData skillData = PrirorioDic.GetInvariantData("skill", data.Name) as SkillData;
        var effects = skillData.Effects;
        for (int i = 0; i < skillData.Effects.Count; i++)
        {
            // Each effect value goes through the skill's current modifier. The effect name decides
            // which field it sets, and damage and HP are truncated to int. The log shows the value
            // before and after.
            float mix = skillData.GetCurSkillMixValue(i, skillData.Values[i].GetMix()).GetMix();
            Debug.Log(string.Format("<color=yellow>强化前:{0}    后:强化后{1} </color>", skillData.Values[i].GetMix(), mix));
            if ("instantDamage" == effects[i])
            {
                damage = (int)mix;
            }
            if ("continueTime" == effects[i])
            {
                leftTime = mix;
            }
            if ("summonHP" == effects[i])
            {
                _unit.MaxHp = (int)mix;
                _unit.CurHp = (int)mix;
            }
        }
        hpBar.SetMaxValue(_unit.CurHp);
        hpBar.SetValue(_unit.CurHp);

        leftTimeBar.SetMaxValue(leftTime);
        leftTimeBar.SetValue(leftTime);

        hitPoint = transform.Find("midPointWorld");
        // The previous turret dies before this one registers as the latest.
        if(null != lastFlamethrower)
        {
            lastFlamethrower.OnDie();
        }
        lastFlamethrower = this;
        m_animator = transform.GetComponent<Animator>();

        // EffectR is the flame reach and WarnR its width; only the reach is squared for distance
        // checks.
        effectLength = data.EffectR.GetMix();
        sqrEffectLength = effectLength*effectLength;
        effectWidth = data.WarnR.GetMix();

        headTrans = transform.Find("Dummy001");
        eftFlameObj = headTrans.Find("e_flames").gameObject;

        this.AddObserver(OnLand, "OnParabolaFlyEnd", gameObject);
        audioSource = transform.GetOrAddComponent<AudioSource>();
        audioSource.spatialBlend = 1f;
    }
    void OnDie()
    {
        _unit.IsDead = true;
        m_animator.enabled = true;
        m_animator.SetTrigger("Die");
        transform.GetComponent<Collider>().enabled = false;
        hpBar.gameObject.SetActive(false);
        leftTimeBar.gameObject.SetActive(false);
        StopCoroutine(Refresh());
        eftFlameObj.SetActive(false);
        audioSource.Stop();
        target = null;
        // Destroying the component at once ends its coroutines, while the model stays 3 s for the
        // death animation.
        Destroy(this);
        Destroy(gameObject, 3.0f);
    }
    protected override void OnDestroy()
    {
        this.RemoveObserver(OnLand, "OnParabolaFlyEnd", gameObject);
    }
    protected virtual void OnLand(object send, object msg)
    {
        isLanded = true;
        // The UnitSlot and the collider are only added and enabled once the turret has landed.
        gameObject.AddComponent<UnitSlot>();
        transform.GetComponent<Collider>().enabled = true;
        m_animator.SetTrigger("init");
        BattleGroundView.soundMgr.Play3DSoundOneShot("Sounds/s_flamer_init", audioSource);
        StartCoroutine(StartWork());
    }

    IEnumerator StartWork() {        
        yield return new WaitForSeconds(2.0f);
        Transform huo = transform.Find("e_huo");
        if (null != huo)
        {
            huo.gameObject.SetActive(true);
        }
        StartCoroutine(Refresh());
    }

    protected virtual IEnumerator Refresh()
    {
        // A dead turret stops looping. Otherwise each pass damages the current target, waits,
        // ticks the timer and refreshes both bars before checking for death.
        if (!_unit.IsDead)
        {
            var temp = Look();

            if (null != target)
            {
                DoDamage();
            }
            yield return new WaitForSeconds(gapTime);
            leftTime -= gapTime;
            leftTimeBar.SetValue(leftTime);
            hpBar.SetValue(_unit.CurHp);
            if (leftTime <= 0.0f || _unit.CurHp <= 0)
            {               
                OnDie();
            }
            StartCoroutine(Refresh());
        }

    }

    float atkNoiseVolume = 5.0f;
    /// <summary>
    /// Keeps the current target while it is alive, in reach and unblocked. Otherwise it takes the
    /// first monster, scanning from the end of the list, that is in reach with a clear line from
    /// the head. Reach is measured from the turret's base, not the head. With no target the
    /// animator resumes and the sound and flames stop.
    /// </summary>
    protected virtual UnitView Look()
    {
        // The debug lines sketch reach and width in the Scene view only; targeting does not use
        // them.
        var head = new Vector3(headTrans.position.x - effectWidth / 2.0f, headTrans.position.y, headTrans.position.z);
        var end = new Vector3(headTrans.position.x + effectWidth / 2.0f, headTrans.position.y, headTrans.position.z);
        Debug.DrawLine(head, head + headTrans.forward * effectLength, Color.red, 0.1f);
        Debug.DrawLine(end, end + headTrans.forward * effectLength, Color.red, 0.1f);
        Debug.DrawLine(head + headTrans.forward * effectLength, end + headTrans.forward * effectLength, Color.red, 0.1f);
        Vector3 pos = transform.TransformPoint(transform.localPosition);
        RaycastHit hit;
        if (null != target && !target.Unit.IsDead)
        {
            tarDis = (target.transform.position - transform.position).sqrMagnitude;
            if(tarDis <= sqrEffectLength)
            {
                // A hit on layer mask 512 between the head and the target's hitPoint counts as a
                // blocked view.
                if (!Physics.Linecast(headTrans.position, target.hitPoint.position, out hit, 512))
                {
                    var targetPos = target.transform.position;
                    headTrans.LookAtExtension(targetPos);
                    return target;
                }
            }
        }

        {
            var views = MonsterView.monsterViews;
            for (int i = views.Count - 1; i >= 0; i--)
            {
                MonsterView monView = views[i];
                tarDis = (monView.transform.position - transform.position).sqrMagnitude;
                if (tarDis <= sqrEffectLength)
                {
                    if(Physics.Linecast(headTrans.position, monView.hitPoint.position, out hit, 512))
                    {
                        continue;
                    }
                    // The animator stays off while aiming and is turned back on when no target
                    // remains.
                    m_animator.enabled = false;
                    target = monView;
                    eftFlameObj.SetActive(true);
                    var targetPos = target.transform.position;
                    headTrans.LookAtExtension(targetPos);
                    if (notPlayedMusic)
                    {
                        notPlayedMusic = false;
                        BattleGroundView.soundMgr.Play3DSoundOneShot("Sounds/s_flamer_spray_start", audioSource);
                        BattleGroundView.soundMgr.Play3DSound("Sounds/s_flamer_spray", audioSource);
                        BattleGroundView.soundMgr.Play3DSoundOneShot("Sounds/s_flamer_trigger", audioSource);                        
                    }
                    return target;
                }
            }
        }
        m_animator.enabled = true;
        audioSource.Stop();
        notPlayedMusic = true;
        eftFlameObj.SetActive(false);
        target = null;
        return null;
    }

    /// <summary>
    /// The target always takes damage. Other monsters take it only when they are within reach,
    /// within 30° of the head's forward and unblocked, so one 45° off the aim is skipped. Only
    /// these extra hits raise noise.
    /// </summary>
    protected virtual void DoDamage()
    {             
        var pos = transform.position;
        BattleManager.Instance.Perform(new DamageAction(_unit, target.Unit, damage, "skill9"));

        var views = MonsterView.monsterViews;
        for (int i = views.Count - 1; i >= 0; i--)
        {
            var monView = views[i];
            if(monView == target)
            {
                continue;
            }
            Vector3 dir = monView.transform.position - pos;
            if(dir.sqrMagnitude > effectLength * effectLength)
            {
                continue;
            }
            var angle = Vector3.Angle(headTrans.forward, dir);
            if(Mathf.Abs(angle) > 30)
            {
                continue;
            }
			RaycastHit hit;
            if (Physics.Linecast(headTrans.position, monView.hitPoint.position, out hit, 512))
            {
                continue;
            }
            BattleManager.Instance.Perform(new DamageAction(_unit, monView.Unit, damage, "skill9"));            
            BattleManager.Instance.Perform(new NoiseAction(null, transform.position, atkNoiseVolume));
            Debug.DrawLine(headTrans.position, monView.transform.position, Color.black, 0.4f);
        }        
    }
}
