/*
 * View for a player hero that ties its battle Hero to animation, sound, skill aiming and Lua UI
 * messages. Every hero adds itself to the static heroViews list at Init and gets a 1-based UI
 * index, and the first hero starts selected. Movement notifications set animator blend, squat and
 * footstep sound, and after a delay a guidepost marker appears at the nav destination. A skill is
 * aimed with PrepareReleaseSkill, then a unit click (ReleaseSkillWithTar) or a ground position
 * (ReleaseSkillWithoutTar) either releases it at once when in range or walks the hero closer while
 * Update polls the distance; EndReleaseSkill then teleports for skill3 or triggers a throw.
 * Invisibility swaps shaders, and the LateUpdate-driven TweenShader fades and blinks the rim color
 * until EndInvisibility restores it.
 */
using PRIRORIO.Battle;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LuaFramework;
using SyleRel.Extensions;
using SyleRel.Notifications;
using UnityEngine;

public class HeroView : UnitView 
{
    /// <summary>
    /// Shared by all heroes. The list order sets heroUIIndex, and OnPerformDeath removes dead
    /// heroes so that survivors can be reselected.
    /// </summary>
    public static List<HeroView> heroViews = new List<HeroView>();

    public PRIRORIO.Battle.Hero Hero { get; set; }

    /// <summary>
    /// Set when the hero must walk toward its skill target first. Update polls the range only while
    /// this is true, and EndReleaseSkill and ResetSkillStatus clear it.
    /// </summary>
    public bool isMoveCloseTargetForUseSkill = false;

    /// <summary>
    /// A 1-based index assigned at Init from the list size and sent to Lua when the hero dies.
    /// </summary>
    public int heroUIIndex = 1;
    protected UnitView skillTargetUnitView;
    protected GameObject guidepostObj;

    /// <summary>
    /// Set by PrepareReleaseSkill and then read by the range checks, EndReleaseSkill and OnThrow,
    /// so a skill has to be prepared before any of them runs.
    /// </summary>
    protected IRelease releaseData;

    private Transform guideTriangle;
    private Transform guideTriangleModel;

    /// <summary>
    /// The ground point for the skill: the teleport destination for skill3 and the landing point of
    /// thrown projectiles.
    /// </summary>
    private Vector3 skillPos;


    /// <summary>
    /// temAlpha, gapTime and tempFlag carry the fade and blink state for TweenShader between
    /// frames.
    /// </summary>
    private float temAlpha = 1.0f;
    private float gapTime = 0.1f;
    private bool tempFlag = true;
    private LifeBarView lastLifeBarView;
    /// <summary>
    /// Caches Hero.MoveVolume so EndInvisibility can restore it after Invisibility sets it to 0.
    /// </summary>
    private float moveVolumeCfg;

    /// <summary>
    /// Holds the running guidepost coroutine so that a new move order can stop it first.
    /// </summary>
    private Coroutine co;

    /// <summary>
    /// 初始化.
    /// </summary>
    public override void Init(PRIRORIO.Battle.Unit unit)
    {
        base.Init(unit);
        // The unit must be a Hero, because Hero.MoveVolume is read right after the cast.
        Hero = unit as Hero;
        moveVolumeCfg = Hero.MoveVolume;
        LifeBarView.IsHero = true;

        heroViews.Add(this);
        // For example, the third hero added gets index 3.
        heroUIIndex = heroViews.Count;
        // Only the first hero registered posts click and selection, so it starts selected.
        if (heroViews.Count == 1)
        {
            this.PostNotification("OnUnitClick", this);
            this.PostNotification("PlayerSelected", this);
        }
        guidepostObj = LuaHelper.GetResManager().AllocObject(Hero.guidepostPath);
        guideTriangle = guidepostObj.transform.Find("guideTriangle");
        guideTriangleModel = guidepostObj.transform.Find("guideTriangle/guideTriangleModel");
        // The marker model moves between its start and local z 0.7 over 0.4 s each way, looping
        // without end.
        Tweener tweener = guideTriangleModel.DOLocalMoveZ(0.7f, 0.4f).SetEase(Ease.InOutSine);
        tweener.SetLoops(-1, LoopType.Yoyo);
        guidepostObj.SetActive(false);

        // The first two observers only hear notifications posted on this GameObject, and the last
        // two are global; RemoveObservers must use the same arguments.
        this.AddObserver(OnHeroSetMoveDes, "UnitSetMoveDes", gameObject);
        this.AddObserver(ReleaseSkillWithoutTar, "OnGetReleasePos", gameObject);
        this.AddObserver(CancelSkill, "CancelReleaseSkill");
        this.AddObserver(CanAttackChanged, "CanAttackChanged");
    }



    protected override void Start()
    {
        // moveStatus 1 becomes the animator Blend value in OnPerformMoveStart.
        moveStatus = 1;
        transform.GetOrAddComponent<UnitAttackRangeExer>();
        transform.GetOrAddComponent<UnitSlot>();
        transform.GetOrAddComponent<HeroAgent>().InitBT("HeroNewBT");
        base.Start();
        // The hero object is deactivated once setup finishes.
        gameObject.SetActive(false);
    }

    protected void OnHeroSetMoveDes(object sender, object msg)
    {
        // Each move order hides the marker and restarts the delayed coroutine, so rapid orders
        // only show the latest destination.
        guidepostObj.SetActive(false);
        if (co != null)
        {
            StopCoroutine(co);
        }
        co = StartCoroutine(UpdateGuidePost());
    }
    protected override void OnRealMoveChange(object sender, object args)
    {
        // args arrives as a boxed float speed. Blend is speed over maxSpeed, so 3 of a max of 6
        // gives 0.5.
        float moveStaus = (float)args;

        if (moveStaus > 0)
        {
            // The hero stops being a nav obstacle while it moves and becomes one again when it
            // stops.
            SetObstacle(false);
            if (Hero.IsQuiet)
            {
                m_animator.SetFloat("Blend", 1);
                m_animator.SetBool("IsRunning", false);
                m_animator.SetBool("Squat", true);
            }
            else
            {
                m_animator.SetFloat("Blend", moveStaus / maxSpeed);
                m_animator.SetBool("IsRunning", true);
                m_animator.SetBool("Squat", false);
            }
        }
        else
        {
            SetObstacle(true);
            guidepostObj.SetActive(false);
            m_animator.SetBool("IsRunning", false);
            m_animator.SetFloat("Blend", 0);
            audioSource.Stop();
        }
    }

    public void OnPerformSquatStart(bool IsQuiet)
    {
        // A Blend above zero means the hero is currently moving.
        float blend = m_animator.GetFloat("Blend");
        if (blend > 0)
        {
            m_animator.SetBool("IsRunning", true);
        }
        if (IsQuiet)
        {
            audioSource.Stop();
            // The two branches add opposite deltas. With speed 5, msp 5 and wsp 2, going quiet
            // gives 2 and going back gives 5, so the speed only returns to its start when calls
            // alternate.
            _navAgent.speed = _navAgent.speed + (this.Unit.wsp - this.Unit.msp);
            m_animator.SetBool("IsRunning", false);
        }
        else
        {
            _navAgent.speed = _navAgent.speed + (this.Unit.msp - this.Unit.wsp);
            // Footsteps only play if the agent is actually moving.
            if (_navAgent.velocity.sqrMagnitude > 0)
            {
                BattleGroundView.soundMgr.Play3DSound("Sounds/footStep", audioSource);
            }
        }
        m_animator.SetBool("Squat", IsQuiet);

    }

    protected override void OnPerformMoveStart(object sender, object msg)
    {
        var action = msg as MoveStartAction;
        // Move-start actions are broadcast, so actions for other units are ignored.
        if (action.source != this.Unit)
        {
            return;
        }
        m_animator.SetFloat("Blend", moveStatus);
        if (Hero.IsQuiet)
        {
            m_animator.SetBool("IsRunning", false);
            m_animator.SetBool("Squat", true);
        }
        else
        {
            m_animator.SetBool("Squat", false);
            BattleGroundView.soundMgr.Play3DSound("Sounds/footStep", audioSource);
        }
    }

    protected override void OnValidateAttack(object sender, object args)
    {
        // Unlike the other handlers, the action is read from sender rather than msg.
        var action = sender as AttackAction;
        if (action.source != this.Unit)
        {
            return;
        }
        guidepostObj.SetActive(false);
        base.OnValidateAttack(sender, args);
    }

    public override void OnHpChanged(DamageAction action)
    {
        Transform otherTrans = transform.Find(string.Empty);
        Unit otherUnit = action.source;


        // Lua's life data is updated before the null-source check, so the UI sees every HP change,
        // even one without a source.
        ForLuaHelper.SendMsgToLua("UpdateLifeData", this);
        if (null == otherUnit)
        {
            return;
        }

        base.OnHpChanged(action);

        // DamageSystem has already taken the amount from CurHp, so this is the lethal hit.
        if (Unit.CurHp <= 0)
        {
            ForLuaHelper.SendMsgToLua("CombatBubble", new CombatBubble(action.source.UnitView.LifeBarView, "Kill"));
        }


        // A hero that can attack and is not in combat, lies within 6 units of this hero (36
        // squared), and has the attacker within 10 units of it (100 squared) is told to target the
        // attacker. This hero is in the list too, so it can also retaliate.
        foreach (HeroView item in heroViews)
        {
            if (item.Hero.CanAttack && !item.Hero.IsCombat)
            {
                if ((transform.position - item.transform.position).sqrMagnitude < 36)
                {
                    if ((otherUnit.UnitView.transform.position - item.transform.position).sqrMagnitude < 100)
                    {
                        item.gameObject.PostNotification("UnitSetAttackTar", otherUnit);
                    }
                }
            }
        }
        // Set after the loop, so the check above still sees this hero's state before the hit.
        Unit.IsCombat = true;
    }

    public void CanAttackChanged(object sender, object msg)
    {
        // Every hero hears this global notification, but only the currently selected one toggles.
        if (BattleGroundView.Instance.curHeroView == this)
        {
            Hero.CanAttack = !Hero.CanAttack;
            if (Hero.CanAttack)
            {
                m_animator.SetBool("IsNoWeapon", false); ;
            }
            else
            {
                // Disarming also stops the hero by making its own position the move destination.
                this.gameObject.PostNotification("UnitSetMoveDes", transform.position);
                m_animator.SetBool("IsNoWeapon", true); ;
            }
        }
    }

    protected override void OnPerformDeath(object sender, object msg)
    {
        var action = msg as DeathAction;
        if (action.target != this.Unit)
        {
            return;
        }
        // The selection circle is parked below ground if this was the selected hero.
        if (BattleGroundView.Instance.curHeroView == this)
        {
            Transform circleTrans = BattleGroundView.Instance.heroSelectedCircleTrans;
            circleTrans.parent = null;
            circleTrans.position = new Vector3(0, -100, 0);
        }
        Destroy(guidepostObj);
        ResetSkillStatus(null, null);
        base.OnPerformDeath(sender, msg);

        ForLuaHelper.SendMsgToLua("OnHeroDie", heroUIIndex);

        Debug.Log(string.Format("<color=yellow>防止死了都能站点.job:{0}  {1}</color>", Hero.job, Hero.curTrapNmae));
        // If the hero died on a named trap, a TaskData with that name and the hero's job is sent
        // to Lua.
        if (Hero.curTrapNmae != string.Empty)
        {
            TaskData data = new TaskData(3, Hero.curTrapNmae, Hero.job, true);
            ForLuaHelper.SendMsgToLua("UpdateTaskData", data);
        }

        // Removed before the reselect coroutine runs, so that only survivors are reselected.
        heroViews.Remove(this);
        if (heroViews.Count > 0)
        {
            StartCoroutine(ResetCamerTarget());
        }
        TalkingDataAs.EventLabel("Hero_Die", heroUIIndex + transform.position.ToString());
    }

    IEnumerator ResetCamerTarget()
    {
        // After a short delay, each remaining hero posts PlayerSelected and OnUnitClick in list
        // order.
        yield return new WaitForSeconds(0.02f);
        foreach (var item in heroViews)
        {
            item.PostNotification("PlayerSelected", item);
            item.PostNotification("OnUnitClick", item);
        }
    }


    void Update()
    {
        if (isMoveCloseTargetForUseSkill)
        {
            // Enemy skills measure hitPoint to hitPoint; Ground skills measure the root position
            // to skillPos.
            if (skillTarType != SkillTarAlliance.None)
            {
                Vector3 dir = Vector3.zero;
                if (skillTarType == SkillTarAlliance.Enemy)
                {
                    dir = skillTargetUnitView.hitPoint.position - hitPoint.transform.position;
                }
                else if (skillTarType == SkillTarAlliance.Ground)
                {
                    dir = skillPos - transform.position;
                }

                // The range is compared squared. A mixed UseR of 4 gives 16, so once within 4
                // units the hero stops and releases the skill.
                if (dir.sqrMagnitude < MixControl.GetMix(releaseData.UseR) * MixControl.GetMix(releaseData.UseR))
                {
                    this.gameObject.PostNotification("UnitSetMoveDes", transform.position);
                    EndReleaseSkill();
                }
            }
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        // The guide triangle turns to face the hero every frame.
        if (null != guideTriangle)
            guideTriangle.LookAt(transform);

        // TweenShader runs only while invisibility time remains.
        if (leftInvisibilityTime > 0)
        {
            TweenShader();
        }
    }

    IEnumerator UpdateGuidePost()
    {
        // After 0.68 s the marker is placed at the destination, but only if the agent still wants
        // to move, so an order to its own spot shows nothing.
        yield return new WaitForSeconds(0.68f);
        if (_navAgent.desiredVelocity.sqrMagnitude > 0)
        {
            guidepostObj.transform.position = _navAgent.destination;
            guidepostObj.SetActive(true);
        }
    }


    /// <summary>
    /// 准备释放技能
    /// </summary>
    public void PrepareReleaseSkill(IRelease data)
    {
        releaseData = data;

        ShowCircle(data.UseR);
        skillTarType = (SkillTarAlliance)data.SkillTarAlliance;
        Unit.IsUsingSkill = true;
    }
    /// <summary>
    /// Static, so showing one hero's range circle hides the circle last shown by any hero.
    /// </summary>
    private static Transform lastMeshSectorTrans;
    public void ShowCircle(float R)
    {
        if (null != lastMeshSectorTrans)
        {
            lastMeshSectorTrans.gameObject.SetActive(false);
        }
        // MixControl.GetMix is applied to the radius. The ring is 0.05 units thick and a full 360
        // degrees.
        R = MixControl.GetMix(R);
        Circle circle = meshSectorTrans.GetOrAddComponent<Circle>();
        circle.Init(R, R - 0.05f, 360);
        lastMeshSectorTrans = meshSectorTrans;
    }

    /// <summary>
    /// 单位定身了（准备释放技能）.
    /// </summary>
    protected override void OnUnitClick(object sender, object args)
    {
        var otherView = sender as UnitView;
        if (BattleGroundView.Instance.curHeroView == this)
        {
            // Clicking something without a life bar clears the current skill hint.
            if (otherView.LifeBarView == null)
            {
                if (lastLifeBarView != null)
                {
                    lastLifeBarView.CloseSkillHint();
                    lastLifeBarView = null;
                }
            }
            else
            {
                // While a skill is pending, switching to another non-hero target moves the hint to
                // that target's life bar.
                if (lastLifeBarView != null && Unit.IsUsingSkill == true && !otherView.LifeBarView.IsHero)
                {
                    lastLifeBarView.CloseSkillHint();
                    lastLifeBarView = null;

                    if (releaseData.Name != null)
                    {
                        otherView.LifeBarView.ShowSkillHint(releaseData.Name);
                        lastLifeBarView = otherView.LifeBarView;
                    }
                }
            }
            // Runs on every click while this is the selected hero. It returns at once when no
            // skill is pending.
            ReleaseSkillWithTar(otherView);
        }
        // The selection circle is shown only when this hero itself was clicked.
        if (otherView != this)
        {
            return;
        }
        ShowSelectedCircle();
    }

    public override void ShowSelectedCircle()
    {
        Transform selfMarkTrans = BattleGroundView.Instance.heroSelectedCircleTrans;
        selfMarkTrans.SetParent(bottomPointWorld);
        selfMarkTrans.localPosition = new Vector3(0, 0.2f, 0);
        selfMarkTrans.gameObject.SetActive(false);
        selfMarkTrans.gameObject.SetActive(true);
    }

    /// <summary>
    /// 选择技能目标.
    /// </summary>
    /// <param name="tar">Tar.</param>
    public void ReleaseSkillWithTar(UnitView tar)
    {
        if (skillTarType == SkillTarAlliance.None)
        {
            return;
        }
        if (skillTarType == SkillTarAlliance.Enemy)
        {
            // 点击区域是场景，不做反应
            if (tar.gameObject.layer != Layers.Team2.ToInt())
            {
                return;
            }
            // Kept for the range poll in Update and for the FollowBullet in OnThrow.
            skillTargetUnitView = tar;

            transform.LookAt(skillTargetUnitView.transform);
            Vector3 dir = skillTargetUnitView.hitPoint.position - hitPoint.transform.position;

            if (Unit.IsUsingSkill && null != skillTargetUnitView.LifeBarView)
            {
                skillTargetUnitView.LifeBarView.ShowSkillHint(releaseData.Name);
                lastLifeBarView = skillTargetUnitView.LifeBarView;
            }

            // Out of range, the hero walks to the target's hitPoint and Update finishes the
            // release; otherwise the skill is released now.
            if (dir.sqrMagnitude > MixControl.GetMix(releaseData.UseR) * MixControl.GetMix(releaseData.UseR))
            {
                this.gameObject.PostNotification("UnitSetMoveDes", skillTargetUnitView.hitPoint.position);
                isMoveCloseTargetForUseSkill = true;
            }
            else
            {
                EndReleaseSkill();
            }
        }
        else if (skillTarType == SkillTarAlliance.Ground)
        {
            if (tar.gameObject.layer != Layers.Team2.ToInt())
            {
                return;
            }
            // With a nav radius of 0.5, the point lies 0.8 units on the negative x side of the
            // target.
            float hitScale = tar.GetNavAgentR();
            // 圆柱体destination偏移下
            ReleaseSkillWithoutTar(null, tar.transform.position - new Vector3(hitScale + 0.3f, 0, 0));
        }
    }

    public void ReleaseSkillWithoutTar(object sender, object msg)
    {
        if (skillTarType == SkillTarAlliance.None)
        {
            return;
        }
        // msg must be a boxed Vector3.
        skillPos = (Vector3)msg;

        transform.LookAt(skillPos);

        if ((skillPos - transform.position).sqrMagnitude > MixControl.GetMix(releaseData.UseR) * MixControl.GetMix(releaseData.UseR))
        {
            this.gameObject.PostNotification("UnitSetMoveDes", skillPos);
            isMoveCloseTargetForUseSkill = true;

        }
        else
        {
            EndReleaseSkill();
        }
    }

    public void CancelSkill(object sender, object msg)
    {
        if (lastLifeBarView != null)
        {
            Debug.Log(string.Format("<color=yellow>  关闭技能提示</color>"));
            lastLifeBarView.CloseSkillHint();
            lastLifeBarView = null;
        }

        // The hero stops by moving to its own position, and then the skill state is cleared.
        this.gameObject.PostNotification("UnitSetMoveDes", transform.position);
        ResetSkillStatus(sender, msg);
    }

    public void HeroMoveTo(Vector3 targetPos)
    {
        this.gameObject.PostNotification("UnitSetMoveDes", targetPos);
    }

    public void ResetSkillStatus(object sender, object msg)
    {
        isMoveCloseTargetForUseSkill = false;
        Unit.IsUsingSkill = false;
        skillTarType = SkillTarAlliance.None;
        // This also hides the range circle shown by ShowCircle.
        meshSectorTrans.gameObject.SetActive(false);
    }
    public virtual void EndReleaseSkill()
    {
        string curSkillName = releaseData.Name;
        skillTarType = SkillTarAlliance.None;
        ForLuaHelper.SendMsgToLua("ReleasedSkill", curSkillName);
        Debug.Log(string.Format("<color=yellow>RELEASED_Skill:{0}</color>", releaseData.Name));
        isMoveCloseTargetForUseSkill = false;

        // skill3 teleports. The effect spawns at the old position, then the agent and transform
        // are moved to skillPos.
        if ("skill3" == curSkillName)
        {
            Transform eft = LuaHelper.GetResManager().AllocObject(releaseData.EffectPath).transform;
            eft.position = this.transform.position;
            eft.rotation = this.transform.rotation;
            Destroy(eft.gameObject, 1);
            this.gameObject.PostNotification("UnitSetMoveDes", skillPos);
            // Warp moves the agent without pathing, and the transform is set to match.
            _navAgent.Warp(skillPos);
            transform.position = skillPos;
            ResetSkillStatus(null, null);
        }
        else
        {
            // Other skills play the throw animation and stop in place; the skill state stays set
            // until OnThrow resets it.
            m_animator.SetTrigger("throw");
            this.gameObject.PostNotification("UnitSetMoveDes", transform.position);
        }
    }

    protected bool OnThrow()
    {
        // The name is read before ResetSkillStatus, which clears the flags but leaves releaseData
        // in place.
        string curSkillName = releaseData.Name;
        Transform modelObj = LuaHelper.GetResManager().AllocObject(releaseData.ModelPath).transform;
        modelObj.position = weaponNode.position;
        ResetSkillStatus(null, null);

        // Mines and the time bomb are thrown on a parabola from the weapon node to skillPos.
        if ("prop1" == curSkillName || "skill7" == curSkillName || "skill11" == curSkillName)
        {
            if ("skill7" == curSkillName)
            {
                modelObj.GetOrAddComponent<LandMine>().Init(releaseData);
            }
            else if ("prop1" == curSkillName)
            {
                modelObj.GetOrAddComponent<SpiderMine>().Init(releaseData);
            }
            else if ("skill11" == curSkillName) 
            {
                modelObj.GetOrAddComponent<TimeBomb>().Init(releaseData);
            }
            ParabolaPathByTwoPoints parabol = modelObj.GetOrAddComponent<ParabolaPathByTwoPoints>();
            parabol.Init(skillPos, weaponNode.position);
        }
        else if ("skill1" == curSkillName)//追踪弹
        {
            FollowBullet tar = modelObj.GetOrAddComponent<FollowBullet>();
            // skill1 homes on skillTargetUnitView, with 10 passed to Setup.
            tar.Setup(skillTargetUnitView, 10f, this, releaseData, curSkillName);
        }
        else if ("skill9" == curSkillName)//火焰喷射器
        {
            Flamethrower flamethrower = modelObj.GetOrAddComponent<Flamethrower>();
            flamethrower.Init(releaseData);
            ParabolaPathByTwoPoints parabol = modelObj.GetOrAddComponent<ParabolaPathByTwoPoints>();
            parabol.Init(skillPos, weaponNode.position);
        }

        return true;
    }
    private float leftInvisibilityTime;
    private float maxInvisibilityTime;
    private float tempTime;
    void TweenShader()
    {
        // factor is remaining time over total. For a 10 s effect, the first 1 s fades alpha down
        // as tempTime falls from 1, the middle resets tempTime, and the last 3 s blink every 0.1
        // s.
        leftInvisibilityTime -= Time.deltaTime;
        float factor = leftInvisibilityTime / maxInvisibilityTime;
        if ((leftInvisibilityTime <= 0))
        {
            EndInvisibility();
        }
        else if (factor > 0.9f)
        {
            tempTime -= Time.deltaTime;
            temAlpha = Mathf.Lerp(0.1f, 1f, tempTime);
            SetViewRenderColor(new Color(0.8f, 1f, 0.5f, temAlpha));
        }
        else if (factor <= 0.3f)
        {
            tempTime += Time.deltaTime;
            gapTime -= Time.deltaTime;
            if (gapTime <= 0)
            {
                gapTime = 0.1f;
                if (tempFlag)
                {
                    // tempTime grows in the last phase. Mathf.Lerp clamps its t, so alpha rises
                    // from 0.1 and stops at 1.
                    temAlpha = Mathf.Lerp(0.1f, 1f, tempTime / 2);
                    SetViewRenderColor(new Color(0.4f, 1f, 0.5f, temAlpha));
                }
                else
                {
                    SetViewRenderColor(new Color(0.8f, 1f, 0.5f, 0.2f));
                }
                tempFlag = !tempFlag;
            }
        }
        else
        {
            tempTime = 0;
        }
    }

    /// <summary>
    /// 开始隐身效果
    /// </summary>
    public void Invisibility(float effecTime)
    {
        this.leftInvisibilityTime = effecTime;
        this.maxInvisibilityTime = effecTime;
        // tempTime starts at 1 so the opening fade begins at full alpha.
        this.tempTime = 1;

        Hero.isInvisibility = true;
        // The hero uses the Ignore layer while invisible, and EndInvisibility restores Team1.
        CommonTool.SetLayers(transform, Layers.Ignore.ToInt());

        Shader shaderfind = Shader.Find("Shaders/Xray");
        // MoveVolume drops to 0 while invisible and is restored from moveVolumeCfg.
        Hero.MoveVolume = 0;
        SkinnedMeshRenderer[] skinhers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var item in skinhers)
        {
            item.material.shader = shaderfind;
        }
        MeshRenderer weaponrenderer = weaponTrans.GetComponent<MeshRenderer>();
        weaponrenderer.material.shader = shaderfind;

        SetViewRenderColor(new Color(0, 1, 1, 0.1f));
    }

    public void SetViewRenderColor(Color color)
    {
        SkinnedMeshRenderer[] skinhers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var item in skinhers)
        {
            // The rim color is set on every skinned mesh and on the weapon mesh.
            item.material.SetColor("_RimColor", color);
        }
        MeshRenderer weaponrenderer = weaponTrans.GetComponent<MeshRenderer>();
        weaponrenderer.material.SetColor("_RimColor", color);
    }

    public void EndInvisibility()
    {
        Hero.isInvisibility = false;
        Hero.MoveVolume = moveVolumeCfg;
        CommonTool.SetLayers(transform, Layers.Team1.ToInt());

        Shader shaderfind = Shader.Find("Shadow/Self_Illlumin_Diffuse");
        SkinnedMeshRenderer[] skinhers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var item in skinhers)
        {
            item.material.shader = shaderfind;
        }
        MeshRenderer weaponrenderer = weaponTrans.GetComponent<MeshRenderer>();
        weaponrenderer.material.shader = shaderfind;
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void RemoveObservers()
    {
        this.RemoveObserver(OnHeroSetMoveDes, "UnitSetMoveDes", gameObject);
        this.RemoveObserver(ReleaseSkillWithoutTar, "OnGetReleasePos", gameObject);
        this.RemoveObserver(CancelSkill, "CancelReleaseSkill");
        this.RemoveObserver(CanAttackChanged, "CanAttackChanged");
        base.RemoveObservers();
    }

    /// <summary>
    /// Uses the same teleport as skill3, then sets the status to Ass; AssEnd returns it to Idle.
    /// </summary>
    public void AssStart(Vector3 skillPos)
    {
        this.gameObject.PostNotification("UnitSetMoveDes", skillPos);
        _navAgent.Warp(skillPos);
        transform.position = skillPos;
        ResetSkillStatus(null, null);
        this.Hero.UnitStatus = UnitStatus.Ass;
    }

    protected void AssEnd()
    {
        this.Hero.UnitStatus = UnitStatus.Idle;
    }
}
