/*
 * Drives an enemy unit in the scene. It wires up behaviour-tree, hearing and sight components,
 * reacts to damage, corpses and its own death, and works with other enemies through the static
 * monsterViews registry. Damage goes through OnHpChanged, which can make the unit flee, call
 * reinforcements or alert nearby allies. While the status is Escape, Escape leads the unit to the
 * nearest free ally and hands over the attacker or a corpse position. On death the view leaves the
 * registry, sinks after sinkDelay and is destroyed after dieAnimTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PRIRORIO.Battle;
using SyleRel.Extensions;
using SyleRel.Notifications;
using LuaInterface;

public class MonsterView : UnitView
{
    /// <summary>
    /// Ids of corpses this unit has seen or been told about; FindCorps and FightingBackWithAllies
    /// append without checking for duplicates.
    /// </summary>
    public List<int> sawCorpseIds = new List<int>();

    public PRIRORIO.Battle.Soldier Soldier { get; set; }
    private EnemyAgent _enemyAgent;

    /// <summary>
    /// Downward speed in units per second once sinking starts, scaled by Time.deltaTime in
    /// LateUpdate.
    /// </summary>
    private float sinkSpeed = 0.3f;
    /// <summary>
    /// Seconds from death until sinking begins. Start folds it into dieAnimTime, and OnPerformDeath
    /// turns it into an absolute Time.time deadline.
    /// </summary>
    private float sinkDelay = 60;
    /// <summary> 检查尸体事件  </summary>
    private BattleEvent checkCorps = null;

    /// <summary>
    /// Set at death so LateUpdate can still lower the corpse, even though the rest of LateUpdate
    /// returns early for dead units.
    /// </summary>
    private bool sink = false;
    private UnitHearExer m_hearExer;
    /// <summary>
    /// Countdown in seconds to the next idle Look or Rest trigger; it is redrawn after each
    /// trigger.
    /// </summary>
    private float idleAnimTime = 0;
    /// <summary>
    /// Look triggers left before a Rest plays instead; a value of 3 gives Look, Look, then Rest.
    /// </summary>
    private int lookTimes = 0;

    protected override void Start()
    {
        transform.GetOrAddComponent<SlotAttack>();
        transform.GetOrAddComponent<EnemyOnDuty>();
        // _enemyAgent and m_hearExer are only assigned in Start, so the noise and corpse helpers
        // below check them for null.
        _enemyAgent = transform.GetOrAddComponent<EnemyAgent>();
        _enemyAgent.InitBT("EnemyNewBT");

        m_hearExer = GetComponent<UnitHearExer>();

        base.Start();

        // With the default delay of 60 the body is destroyed 64 seconds after death, so at 0.3
        // units per second it sinks for four seconds, about 1.2 units.
        dieAnimTime = 4 + sinkDelay;
    }

    public override void Init(Unit unit)
    {
        // Registering makes the unit visible to every other monster's ally searches;
        // OnPerformDeath removes it again.
        monsterViews.Add(this);
        base.Init(unit);

        transform.GetOrAddComponent<UnitEyeExer>();
        transform.GetOrAddComponent<UnitHearExer>();

        // The unit must be a Soldier, since later methods read Soldier fields without null checks.
        Soldier = (unit as Soldier);
        //初始化待机动作间隔时间
        idleAnimTime = RandomUtils.instance.Obtain(1, 4);
        //初始化连续播放理所动作次数
        lookTimes = RandomUtils.instance.Obtain(1, 5);
    }
    /// <summary>
    /// If the view is not yet prepared, it waits half a second once and then applies the noise
    /// position whether or not preparation has finished.
    /// </summary>
    public IEnumerator SetNoisePosDirectly(Vector3 pos)
    {
        if (!isPrepared)
        {
            yield return new WaitForSeconds(0.5f);
        }
        DoSetNoisePosDirectly(pos);
    }
    /// <summary>
    /// Hands a position to the hearing component, which is how this view steers the unit toward
    /// corpses and ally alarms. It is also the GoToPos callback of the corpse-check event.
    /// </summary>
    public void DoSetNoisePosDirectly(Vector3 pos)
    {
        if (m_hearExer != null)
        {
            m_hearExer.SetNoisePos(pos);
        }
    }

    protected override void OnPerformDeath(object sender, object msg)
    {
        DeathAction deathAction = msg as DeathAction;
        // Death actions for other units are ignored.
        if (deathAction.target != Unit)
        {
            return;
        }
        ForLuaHelper.SendMsgToLua("CombatBubble", new CombatBubble(m_LifeBarView, "Die"));
        CommonTool.SetLayers(transform, Layers.Corpse.ToInt());
        // After leaving monsterViews the unit is no longer counted by ally searches or isIsolate.
        monsterViews.Remove(this);

        base.OnPerformDeath(sender, msg);
        if (null != m_LifeBarView)
        {
            //随机抽取死亡动画
            int random = RandomUtils.instance.Obtain(0, 2);
            // The random integer from Obtain(0, 2) picks a death clip through the RandomDie float;
            // it is only set when a life bar exists.
            m_animator.SetFloat("RandomDie", random);
        }
        Destroy(gameObject, dieAnimTime);
        if (LifeBarView != null)
        {
            Destroy(LifeBarView.gameObject, dieAnimTime);
        }
        // The kill counts as one KillEnemyTask step for this unit's name and carries the attack
        // type when the killing damage had one.
        TaskData taskUpdateData = new TaskData(TaskId.KillEnemyTask, Unit.name, 1);
        if (deathAction.damageAction.atkType != null)
        {
            taskUpdateData.atkType = deathAction.damageAction.atkType;
        }
        ForLuaHelper.SendMsgToLua("UpdateTaskData", taskUpdateData);

        SlotAttack slotAttack = GetComponent<SlotAttack>();
        if (slotAttack != null)
        {
            slotAttack.ReleaseSlot();
        }

        DrawHelper.It.RemoveSector(sector);

        Destroy(GetComponent<UnitEyeExer>());

        BattleManager.Instance.TryRemoveMachinePatrol(Unit);
        // sinkDelay becomes an absolute time here: with the default 60 and a death at Time.time
        // 100, sinking starts once Time.time passes 160.
        sink = true;
        sinkDelay += Time.time;
    }

    protected override void OnValidateAttack(object sender, object args)
    {
        AttackAction action = sender as AttackAction;
        // Only this unit's own attacks count. It alerts allies near it toward the target's
        // position, shows its life bar and refreshes its look range before the base handling.
        if (action.source == Unit)
        {
            CallAllies(action.target.UnitView.transform.position);
            LifeBarView.ShowLifeBar();
            ChangeLookData(1);
            base.OnValidateAttack(sender, args);
        }
    }

    public override void OnShoot(float bulletSpeed)
    {
        base.OnShoot(bulletSpeed);
        ForLuaHelper.SendMsgToLua("CombatBubble", new CombatBubble(m_LifeBarView, "Fire"));
    }

    public override void OnHpChanged(DamageAction action)
    {
        // Lethal hits are left to the death handling. Damage typed noneAttacker or bonfire is
        // ignored entirely, so neither the base handler nor any alert runs.
        if (Unit.CurHp <= 0)
        {
            return;
        }
        if (action.atkType != null)
        {
            if ("noneAttacker" == action.atkType || "bonfire" == action.atkType)
            {
                return;
            }
        }
        base.OnHpChanged(action);
        
        // The damage source becomes the attacker used by reinforcement spawns, Escape and ally
        // targeting.
        attacker = action.source;
        CheckCallMonster();
        // Below the escape HP threshold, the unit flees only if no non-combat ally is within
        // EscapeHelpRSqr and a random roll passes. With a rate of 0.3, a roll of 0.25 flees and a
        // roll of 0.4 does not.
        if (Unit.CurHp <= Unit.MaxHp * MixControl.GetMix(Soldier.EscapeHpLowerRate))
        {
            float rate = RandomUtils.instance.Obtain(0f, 1f);

            if (isIsolate() && rate <= MixControl.GetMix(Soldier.EscapeOccurRate))
            {
                Unit.UnitStatus = UnitStatus.Escape;
                ForLuaHelper.SendMsgToLua("CombatBubble", new CombatBubble(m_LifeBarView, "Flee"));
                LifeBarView.ShowHelp();
                return;
            }
        }
        // A unit already in combat stops here. Otherwise it enters combat once, targets the
        // attacker and alerts allies around its own position.
        if (Unit.IsCombat)
        {
            return;
        }
        Unit.IsCombat = true;
        Unit.IsToHelp = true;
        gameObject.PostNotification("UnitSetAttackTar", attacker);
        CallAllies(transform.position);
    }
    /// <summary>
    /// Last unit that damaged this one. A null value sends Escape and FightingBackWithAllies into
    /// their corpse branch instead.
    /// </summary>
    protected PRIRORIO.Battle.Unit attacker;

    /// <summary>
    /// Latch that lets this view call reinforcements at most once.
    /// </summary>
    bool calledHateMonster = false;
    /// <summary>
    /// Only Boss and Watchtower jobs call reinforcements, once HP falls to CallMonsterHpLowerRate
    /// of max. The first monster spawns immediately at the attacker's position and the coroutine
    /// spawns the rest.
    /// </summary>
    protected void CheckCallMonster()
    {
        if (calledHateMonster)
        {
            return;
        }
        if (Soldier.job != "Boss" && Soldier.job != "Watchtower")
        {
            return;
        }
        if (Unit.CurHp <= Unit.MaxHp * MixControl.GetMix(Soldier.CallMonsterHpLowerRate))
        {
            calledHateMonster = true;
            BattleManager.Instance.GenerateHateMonster(attacker.position);
            StartCoroutine(GenerateHateMonster());
        }
    }

    /// <summary>
    /// Each run takes one from CallMonsterMaxTimes. If some remain, it waits CallMonsterGapTime,
    /// spawns at the attacker's current position and chains another run. With CallMonsterMaxTimes
    /// 4: the immediate spawn, then runs leaving 3 and 2 each spawn once, and the run leaving 1
    /// stops, so three monsters appear.
    /// </summary>
    IEnumerator GenerateHateMonster()
    {
        Soldier.CallMonsterMaxTimes--;
        if (Soldier.CallMonsterMaxTimes > 0)
        {
            yield return new WaitForSeconds(MixControl.GetMix(Soldier.CallMonsterGapTime));
            BattleManager.Instance.GenerateHateMonster(attacker.position);
            if (Soldier.CallMonsterMaxTimes > 1)
                StartCoroutine(GenerateHateMonster());
        };
        yield return null;
    }

    /// <summary>
    /// Acts only while the status is Escape. Without any free ally the unit gives up and turns
    /// Idle.
    /// </summary>
    public void Escape()
    {
        if (Unit.UnitStatus != UnitStatus.Escape)
        {
            return;
        }
        // A dead attacker leaves its position as a corpse to investigate. The status drops to
        // Idle, but the rest of this call still runs and can set Move.
        if (attacker != null && attacker.IsDead)
        {
            corpsPos = attacker.position;
            attacker = null;
            Unit.UnitStatus = UnitStatus.Idle;
        }
        MonsterView monsterView = GetNearestAlly();
        if (null != monsterView)
        {
            // A squared distance of 4 means the ally is within 2 units.
            if ((monsterView.transform.position - transform.position).sqrMagnitude <= 4)
            {
                ForLuaHelper.SendMsgToLua("CombatBubble", new CombatBubble(monsterView.LifeBarView, "Support"));
                ForLuaHelper.SendMsgToLua("CombatBubble", new CombatBubble(LifeBarView, "Help"));
                if (attacker != null)
                {
                    gameObject.PostNotification("UnitSetAttackTar", attacker);
                    monsterView.gameObject.PostNotification("UnitSetAttackTar", attacker);
                }
                else
                {
                    // With no live attacker, both units get the same corpse check and noise
                    // position. corpsPos is copied to the ally first because AddCheckCorpsEvent
                    // reads the stored field.
                    AddCheckCorpsEvent(corpsPos);
                    DoSetNoisePosDirectly(corpsPos);

                    monsterView.corpsPos = corpsPos;
                    monsterView.AddCheckCorpsEvent(corpsPos);
                    monsterView.DoSetNoisePosDirectly(corpsPos);
                }

                Unit.UnitStatus = UnitStatus.Move;
                // A watchtower ally is alerted toward the attacker or the corpse. Any other ally
                // instead triggers FightingBackWithAllies around this unit.
                WatchTower watchTower = monsterView as WatchTower;
                if (null != watchTower)
                {
                    if (attacker != null)
                    {
                        watchTower.OnAlerting(attacker);
                    }
                    else
                    {
                        watchTower.OnAlerting(corpsPos);
                    }
                }
                else
                {
                    FightingBackWithAllies();
                }
            }
            else
            {
                // Not close enough yet, so the unit heads to the ally's current position.
                _navAgent.SetDestination(monsterView.transform.position);
            }
        }
        else
        {
            Unit.UnitStatus = UnitStatus.Idle;
        }
    }

    /// <summary>
    /// Clears only IsToHelp; IsCombat stays set. LateUpdate calls this on every frame where
    /// restoreCalmTime is at or below zero and the unit is in combat.
    /// </summary>
    public void RestoreCalm()
    {
        Unit.IsToHelp = false;
        ForLuaHelper.SendMsgToLua("CombatBubble", new CombatBubble(m_LifeBarView, "XgjingjieS"));
    }

    /// <summary>
    /// Ignored while fighting or helping. The unit stops by making its own position the nav
    /// destination, faces the corpse and drops its attacker. With FindCorpsEscapeOccurRate chance
    /// it flees; otherwise it walks to the corpse through its hearing.
    /// </summary>
    public void FindCorps(UnitView corpsView)
    {
        if (Unit.IsCombat || Unit.IsToHelp)
        {
            return;
        }
        corpsId = corpsView.Unit.Id;
        sawCorpseIds.Add(corpsId);
        gameObject.PostNotification("UnitActionMoveStop");
        _navAgent.SetDestination(transform.position);
        transform.LookAt(corpsView.transform);
        attacker = null;
        corpsPos = corpsView.transform.position;

        float rate = RandomUtils.instance.Obtain(0f, 1f);
        if (rate <= MixControl.GetMix(Soldier.FindCorpsEscapeOccurRate))
        {
            Unit.UnitStatus = UnitStatus.Escape;
            LifeBarView.ShowHelp();
        }
        else
        {
            DoSetNoisePosDirectly(corpsView.transform.position);
        }
        ForLuaHelper.SendMsgToLua("CombatBubble", new CombatBubble(m_LifeBarView, "FindCorpse"));
    }
    /// <summary>
    /// Delayed form of the same roll: it waits one second and neither records the corpse nor shows
    /// the help marker.
    /// </summary>
    IEnumerator FoundCorps(UnitView corpsView)
    {
        yield return new WaitForSeconds(1f);
        float randNumber = RandomUtils.instance.Obtain(0f, 1f);
        if (randNumber <= MixControl.GetMix(Soldier.FindCorpsEscapeOccurRate))
        {
            Unit.UnitStatus = UnitStatus.Escape;
        }
        else
        {
            DoSetNoisePosDirectly(corpsView.transform.position);
        }
        ForLuaHelper.SendMsgToLua("CombatBubble", new CombatBubble(m_LifeBarView, "FindCorpse"));
    }
    /// <summary>呼叫附近非战斗的士兵反击</summary>
    public List<MonsterView> FightingBackWithAllies()
    {
        List<MonsterView> result = null;
        foreach (MonsterView ally in monsterViews)
        {
            if (ally == this)
            {
                continue;
            }
            if (ally.Unit.IsCombat)
            {
                continue;
            }
            float rSqr = (ally.transform.position - transform.position).sqrMagnitude;
            // EscapeHelpRSqr is a squared distance, so a value of 25 reaches allies within 5
            // units.
            if (rSqr < MixControl.GetMix(Soldier.EscapeHelpRSqr))
            {
                ally.Unit.IsToHelp = true;
                // Allies get the attacker as their target when one is known. Otherwise they get
                // the corpse id, position and check event, with corpsPos assigned before
                // AddCheckCorpsEvent reads it.
                if (attacker != null)
                {
                    ally.gameObject.PostNotification("UnitSetAttackTar", attacker);
                }
                else
                {
                    ally.sawCorpseIds.Add(corpsId);
                    ally.corpsPos = corpsPos;
                    ally.DoSetNoisePosDirectly(ally.corpsPos);
                    ally.AddCheckCorpsEvent(corpsPos);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// True when no other non-combat monster is strictly within EscapeHelpRSqr; allies already in
    /// combat do not count as help.
    /// </summary>
    public bool isIsolate()
    {
        foreach (MonsterView ally in monsterViews)
        {
            if (ally == this)
            {
                continue;
            }
            if (ally.Unit.IsCombat)
            {
                continue;
            }
            float rSqr = (ally.transform.position - transform.position).sqrMagnitude;
            if (MixControl.GetMix(Soldier.EscapeHelpRSqr) > rSqr)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Linear scan for the closest non-combat monster by squared distance, skipping alerting
    /// watchtowers. It returns null when none qualifies.
    /// </summary>
    public MonsterView GetNearestAlly()
    {
        float result = float.MaxValue;
        MonsterView resultMonsterView = null;
        foreach (MonsterView ally in monsterViews)
        {
            if (ally == this)
            {
                continue;
            }
            if (ally.Unit.IsCombat)
            {
                continue;
            }
            float rSqr = (ally.transform.position - transform.position).sqrMagnitude;
            if (result > rSqr)
            {
                WatchTower watchTower = ally as WatchTower;
                if (null != watchTower && watchTower.isAlerting)
                {
                    continue;
                }
                result = rSqr;
                resultMonsterView = ally;
            }
        }
        return resultMonsterView;
    }

    /// <summary>
    /// Sends checkPos to the hearing of every non-combat monster within HurtHelpRSqr, including
    /// this one when it is not fighting.
    /// </summary>
    protected void CallAllies(Vector3 checkPos)
    {
        foreach (MonsterView ally in monsterViews)
        {
            if (ally.Unit.IsCombat)
            {
                continue;
            }
            if ((ally.transform.position - transform.position).sqrMagnitude < MixControl.GetMix(Soldier.HurtHelpRSqr))
            {
                ChangeLookData(1);
                ally.DoSetNoisePosDirectly(checkPos);
            }
        }
    }

    protected override void OnMoveStatusChange(object sender, object args)
    {
        // args is parsed from its string form, so it must print as an integer.
        int moveStatus = int.Parse(args.ToString());
        this.moveStatus = moveStatus;
        // The look range only changes when a sector exists. A positive status widens it and shows
        // the alert bubble; otherwise it narrows unless the unit is in combat.
        if (sector != null)
        {
            if (this.moveStatus > 0)
            {
                ForLuaHelper.SendMsgToLua("CombatBubble", new CombatBubble(m_LifeBarView, "Xgjingjie"));
                ChangeLookData(1);
            }
            else
            {
                if (!Unit.IsCombat)
                {
                    ChangeLookData(0);
                }
            }
        }
    }

    /// <summary>
    /// Chooses by the stored moveStatus, not by the argument: positive gives a red sector at
    /// LookRangeMax, otherwise a green one at LookRangeMin. sector must be set before this is
    /// called.
    /// </summary>
    void ChangeLookData(int status)
    {
        if (this.moveStatus > 0)
        {
            sector.color = Color.red;
            Soldier.SetLookRange(Soldier.LookRangeMax);
            sector.R = Soldier.LookRangeMax;
        }
        else
        {
            sector.color = Color.green;
            Soldier.SetLookRange(Soldier.LookRangeMin);
            sector.R = Soldier.LookRangeMin;
        }
    }

    /// <summary>
    /// The pos argument is not read; the event uses the stored corpsPos, so callers must set
    /// corpsPos first. A check queued before is replaced.
    /// </summary>
    public void AddCheckCorpsEvent(Vector3 pos)
    {
        if (null != _enemyAgent)
        {
            _enemyAgent.battleEvents.Remove(checkCorps);
        }
        checkCorps = new BattleEvent(BattleEventType.Custom);
        checkCorps.pos = corpsPos;
        checkCorps.GoToPos = DoSetNoisePosDirectly;
        if (null != _enemyAgent)
        {
            _enemyAgent.battleEvents.Add(checkCorps);
        }
    }
    /// <summary>
    /// Once the unit is within 4 units of the check position (squared distance 16), the event is
    /// removed and cleared.
    /// </summary>
    private void DealCheckCorps()
    {
        if (checkCorps == null)
        {
            return;
        }
        if ((checkCorps.pos - transform.position).sqrMagnitude < 16)
        {
            _enemyAgent.battleEvents.Remove(checkCorps);
            checkCorps = null;
        }
    }

    /// <summary>
    /// Registry of living monster views shared by all instances; every ally search iterates it.
    /// </summary>
    static public List<MonsterView> monsterViews = new List<MonsterView>();
    /// <summary>
    /// Id of the last corpse seen, passed on to helping allies; it stays 0 until FindCorps sets it.
    /// </summary>
    int corpsId = 0;
    public Vector3 corpsPos;

    /// <summary>
    /// Visible when any hero is within that hero's showEnemyViewRSqr squared radius. The result is
    /// both cached in isVisible and returned.
    /// </summary>
    public override bool CheckVisible()
    {
        foreach (HeroView heroView in HeroView.heroViews)
        {
            if ((heroView.transform.position - transform.position).sqrMagnitude < heroView.Hero.showEnemyViewRSqr)
            {
                isVisible = true;
                return true;
            }
        }
        isVisible = false;
        return false;
    }

    protected override void LateUpdate()
    {
        // Sinking is checked before the dead check because dead units return early below.
        if (sink && Time.time > sinkDelay)
        {
            transform.position -= Vector3.up * sinkSpeed * Time.deltaTime;
        }
        if (Unit.IsDead || isPause)
        {
            return;
        }
        base.LateUpdate();
        if (restoreCalmTime <= 0 && Unit.IsCombat && !Unit.IsDead)
        {
            RestoreCalm();
        }
        DealCheckCorps();
        // When the countdown runs out, it either plays Look or, when lookTimes reaches zero, plays
        // Rest and redraws lookTimes from Obtain(2, 5). Each new gap comes from Obtain(2, 4).
        if (animStatus == AnimStatus.Idle)
        {
            idleAnimTime -= Time.deltaTime;
            if (idleAnimTime <= 0)
            {
                lookTimes--;
                if (lookTimes <= 0)
                {
                    lookTimes = RandomUtils.instance.Obtain(2, 5);
                    m_animator.SetTrigger("Rest");
                }
                else
                {
                    m_animator.SetTrigger("Look");
                }
                idleAnimTime = RandomUtils.instance.Obtain(2, 4);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Adds seven seconds to both the sink and destroy delays, then kills this unit with a
    /// 99999-damage action from the current hero. Adding first matters: after the death handling,
    /// sinkDelay is already absolute and Destroy is already scheduled.
    /// </summary>
    protected void Ass()
    {
        Debug.Log("怪物  动画event回调函数  Ass  暗杀");
        sinkDelay += 7f;
        dieAnimTime += 7f;
        BattleManager.Instance.Perform(new DamageAction(BattleGroundView.Instance.curHeroView.Unit as Unit, Unit, 99999, "暗杀"));
    }
}
