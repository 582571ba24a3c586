/*
 * Makes a stationary watch tower act as a monster that raises alarms. Init sets up only anchors,
 * life bar, clicker and audio, registers the tower in the shared monster list and subscribes to
 * deaths. Each unpaused frame, Update alerts on the first hero within look range that is not
 * invisible. An alert from sight, damage or a position plays an alarm at most once per two seconds
 * and rallies nearby monsters not yet in combat, either against an attacker or toward a position.
 * Death reports a task update to Lua, leaves a corpse and an effect, and destroys the tower.
 */
using LuaFramework;
using PRIRORIO.Battle;
using System.Collections.Generic;
using SyleRel.Extensions;
using SyleRel.Notifications;
using UnityEngine;

public class WatchTower : MonsterView
{
    public bool isAlerting;
    private float sqrWarnningR;
    /// <summary>
    /// Starts at -2 so the first alarm always plays: at a real time of 0.5, 0.5 - (-2) = 2.5
    /// exceeds the two-second gap.
    /// </summary>
    float lastTime=-2;
    /// <summary>
    /// Replaces the inherited Start with the click subscription alone.
    /// </summary>
    protected override void Start()
    {
        this.AddObserver(OnUnitClick, "OnUnitClick");
    }

    /// <summary>
    /// Does not call the base Init: the anchors are looked up directly under the tower's own
    /// transform, and no animator, weapon or nav agent is set up.
    /// </summary>
    public override void Init(Unit unit)
    {
        _unit = unit;
        Soldier = unit as Soldier;
        MonsterView.monsterViews.Add(this);
        // Squared once so Update can compare squared distances: a LookRange of 10 gives 100, so a
        // hero 8 away (64) is in range.
        sqrWarnningR = Soldier.LookRange*Soldier.LookRange;

        bottomPointWorld = transform.Find("bottomPointWorld");
        hitPoint = TransformHelper.FindChildByName(transform, "midPointWorld");
        topPointWorld = transform.Find("topPointWorld");
        gameObject.AddComponent<UnitClicker>();

        audioSource = transform.GetOrAddComponent<AudioSource>();
        audioSource.spatialBlend = 1f;

        Unit.UnitView = this;
        if (unit != null)
        {
            GameObject lifeBarGobj = Instantiate(Resources.Load("Battle/Hud/LifeBar")) as GameObject;
            lifeBarGobj.transform.SetParent(topPointWorld);
            lifeBarGobj.transform.localScale = Vector3.one;
            lifeBarGobj.transform.localPosition = Vector3.zero;
            m_LifeBarView = lifeBarGobj.GetComponent<LifeBarView>();
            m_LifeBarView.SetUp(this);
        }
        this.AddObserver(OnPerformDeath, ActionHelper.PerformNotification<DeathAction>());

    }
    void Update()
    {
        if (isPause)
        {
            return;
        }
        // Only the first visible hero found in range counts; invisible heroes are passed over.
        foreach (var item in HeroView.heroViews)
        {
            if (( item.transform.position- transform.position).sqrMagnitude<= sqrWarnningR)
            {
                if(item.Hero.isInvisibility)
                {
                    continue;
                }
                OnAlerting(item.Unit);
                return;
            }
        }
    }
    public void OnAlerting(Unit atkTar)
    {
        if(isPause)
        {
            return;
        }
        Debug.Log(string.Format("<color=yellow>OnAlerting atkTar:{0}</color>", atkTar));
        Debug.Log(string.Format("<color=yellow>isPause:{0}</color>", isPause));
        // Reports the spotted unit to Lua under BeenFound before rallying others.
        ForLuaHelper.SendMsgToLua("BeenFound", atkTar);
        isAlerting = true;
        if (Time.realtimeSinceStartup - lastTime >2f)
        {
            lastTime = Time.realtimeSinceStartup;
            BattleGroundView.soundMgr.Play3DSound("Sounds/s_alarm", audioSource);

        }
        foreach (MonsterView monsterView in MonsterView.monsterViews)
        {
            if (!monsterView.Unit.IsCombat)
            {
                // Both sides are squared distances, with GetMix applied to the stored HurtHelpRSqr
                // before comparing; each listed monster that is out of combat and inside that
                // radius is told to attack atkTar.
                if ((monsterView.transform.position-transform.position).sqrMagnitude< MixControl.GetMix(Soldier.HurtHelpRSqr))
                {
                    monsterView.gameObject.PostNotification("UnitSetAttackTar", atkTar);
                }
            }

        }
    }

    /// <summary>
    /// Position variant: it sends no Lua message, and instead of an attack target each nearby
    /// monster out of combat is sent to the point through DoSetNoisePosDirectly.
    /// </summary>
    public void OnAlerting(Vector3 checkPos)
    {
        if (isPause)
        {
            return;
        }
        Debug.Log(string.Format("<color=yellow>OnAlerting checkPos:{0}</color>", checkPos));
        isAlerting = true;
        if (Time.realtimeSinceStartup - lastTime > 2f)
        {
            lastTime = Time.realtimeSinceStartup;
            BattleGroundView.soundMgr.Play3DSound("Sounds/s_alarm", audioSource);

        }
        foreach (MonsterView monsterView in MonsterView.monsterViews)
        {
            if (!monsterView.Unit.IsCombat)
            {
                if ((monsterView.transform.position - transform.position).sqrMagnitude < MixControl.GetMix(Soldier.HurtHelpRSqr))
                {
                    monsterView.DoSetNoisePosDirectly(checkPos);
                }
            }

        }
    }
    /// <summary>
    /// Damage makes the attacker the alert target; it leaves the calm timer alone, and nothing
    /// happens while paused.
    /// </summary>
    public override void OnHpChanged(DamageAction action)
    {
        if (isPause)
        {
            return;
        }
        attacker = action.source;
        CheckCallMonster();
        OnAlerting(action.source);
    }
    /// <summary>
    /// Left empty so the tower skips the inherited visibility check and calm-timer countdown.
    /// </summary>
    protected override void LateUpdate()
    {

    }
    /// <summary>
    /// Unlike the base handler, this acts only on its own unit's death. It deregisters from the
    /// monster and battle lists, reports a task update to Lua, places a corpse and a death effect
    /// removed after two seconds, then destroys the tower.
    /// </summary>
    protected override void OnPerformDeath(object sender, object msg)
    {
        DeathAction action = msg as DeathAction;
        if (action.target != Unit)
        {
            return;
        }

        if (UnitView.targetUnitView == this)
        {
            Transform targetCircleTrans = BattleGroundView.Instance.targetSelectedCircleTrans;
            targetCircleTrans.parent = null;
            targetCircleTrans.position = new Vector3(0f, -100f, 0f);
        }
        MonsterView.monsterViews.Remove(this);
        BattleManager.Instance.GetAllUnitView().Remove(this);

        TaskData taskData = new TaskData(1, Unit.name, 1);
        ForLuaHelper.SendMsgToLua("UpdateTaskData", taskData);

        GameObject newCorpse = LuaFramework.LuaHelper.GetResManager().AllocObject(Soldier.corpsePaht);
        newCorpse.transform.position = transform.position;
        GameObject deathGobj = LuaFramework.LuaHelper.GetResManager().AllocObject(Soldier.effectPath, transform.position, transform.rotation);
        Destroy(deathGobj, 2);
        Destroy(gameObject);

    }

    /// <summary>
    /// Always false, so the tower never counts as visible.
    /// </summary>
    public override bool CheckVisible()
    {
        return false;
    }
}
