/*
 * Drives a fixed sentry unit whose head, the first child transform, sweeps its yaw back and forth
 * across the unit's look angle and locks onto whatever its eye reports. Init must run first: it
 * reads the IEyeable settings, records the head's starting rotation and starts the sweep tween. A
 * see-target notification pauses the sweep, and from then on Update turns the head toward the
 * target; the sentry also raises an alert, through named alertors or through machine patrols. The
 * target is lost by notification or by leaving the sweep arc plus a margin, and either way the
 * sweep resumes three seconds later. Death stops the sweep, tilts the head down and disables the
 * view.
 */
using System.Collections.Generic;
using DG.Tweening;
using PRIRORIO.Battle;
using UnityEngine;
using SyleRel.Notifications;
using SyleRel.Extensions;

public class MachineView : UnitView
{
    private Tweener tweener;
    private Transform headTrans;
    private Transform target;
    private Vector3 halfAngleVec;
    private IEyeable eyeAble;
    /// <summary>
    /// Half of LookDegree by integer division: 90 gives 45 and 75 gives 37. It bounds both the
    /// sweep and the lock-loss check in Update.
    /// </summary>
    private int halfAngle;
    /// <summary>
    /// The head's starting rotation. Its x and z are restored after every LookAt, so tracking only
    /// changes yaw.
    /// </summary>
    private Vector3 originLocalEulerAngle;

    private UnitEyeExer m_sysExer;
    protected override void Start()
    {
        this.AddObserver(OnSeeTargetChage, "UnitSeeTargetChage", gameObject);
        this.AddObserver(OnSeeTargetStatusChage, "UnitSeeChage", gameObject);
        this.AddObserver(OnUnitClick, "OnUnitClick");
        this.AddObserver(OnPerformDeath, ActionHelper.PerformNotification<DeathAction>());
    }

    public override void Init(Unit unit)
    {
        _unit = unit;
        bottomPointWorld = TransformHelper.FindChildByName(transform, "areaRender");
        hitPoint = TransformHelper.FindChildByName(transform, "realEye");
        this.gameObject.AddComponent<UnitClicker>();

        headTrans = this.transform.GetChild(0);
        eyeAble = this.Unit as IEyeable;
        // LookDegree and LookAccuracy of the IEyeable unit set the sweep width and the seconds per
        // leg.
        halfAngle = eyeAble.LookDegree / 2;
        halfAngleVec = new Vector3(0, halfAngle, 0);

        if (unit is IEyeable)
        {
            this.transform.GetOrAddComponent<UnitEyeExer>();
        }

        audioSource = transform.GetOrAddComponent<AudioSource>();
        m_sysExer = this.GetComponent<UnitEyeExer>();

        // 音效2D转3D
        audioSource.spatialBlend = 1.0f;

        this.Unit.UnitView = this;

        originLocalEulerAngle = headTrans.localEulerAngles;
        RotateCamera();
    }
    public override bool CheckVisible()
    {
        return false;
    }
    private void RotateCamera()
    {
        // Once created, the tween is only resumed, so the delayed call after a lost target
        // continues the same sweep.
        if (tweener != null)
        {
            tweener.Play();
            return;
        }

        // Picks the start side so the yoyo sweep crosses through zero: a head turned to the
        // negative side (yaw above 180) starts there. The duration comes from LookAccuracy.
        if(headTrans.localEulerAngles.y > 180)
        {
            // Example: with LookDegree 90, a yaw of 300 points 60 degrees to the negative side.
            // The head snaps to -45 and turns to +45, and the endless yoyo loop brings it back
            // each time.
            headTrans.localEulerAngles = -halfAngleVec;
            tweener = headTrans.DOLocalRotate(halfAngleVec, eyeAble.LookAccuracy, RotateMode.FastBeyond360);
        }
        else
        {
            headTrans.localEulerAngles = halfAngleVec;
            tweener = headTrans.DOLocalRotate(-halfAngleVec, eyeAble.LookAccuracy, RotateMode.FastBeyond360);
        }
        tweener.SetEase(Ease.Linear);
        tweener.SetLoops(-1, LoopType.Yoyo);
    }
    protected void OnSeeTargetChage(object sender ,object args)
    {
        // Only the first target is taken; later sightings are ignored until the lock is dropped.
        if (null != target || isPause)
        {
            return;
        }
        var unitView = args as UnitView;
        target = unitView.transform;
        // A sweep still due from losing the last target would fight the lock.
        CancelInvoke("RotateCamera");
        if (tweener != null)
        {
            tweener.Pause();
        }
            
        headTrans.LookAt(target);
        headTrans.localEulerAngles = new Vector3(originLocalEulerAngle.x,headTrans.localEulerAngles.y,originLocalEulerAngle.z);

        var soldier = Unit as Soldier;

        BattleGroundView.soundMgr.Play3DSoundOneShot("Sounds/s_camera_locked", audioSource);
        ForLuaHelper.SendMsgToLua("BeenFound", unitView.Unit);
        // Alertor names go out from this object with OnAlerting; with none, machine patrols are
        // sent to the target's position.
        if (soldier.alertorNames != null && soldier.alertorNames.Count > 0)
        {
            gameObject.PostNotification("OnAlerting", soldier.alertorNames);
        }
        else
        {
            BattleManager.Instance.CallMachinePatrols(target.position);
        }
      
    }
    protected void OnSeeTargetStatusChage(object sender, object args)
    {
        if (null == target || isPause)
        {
            return;
        }
        // Unlike the lock loss in Update, this path also clears the eye component's visible unit.
        Invoke("RotateCamera", 3);
        m_sysExer.VisibleUnit = null;
        target = null;
    }
    void Update()
    {
        if (null == target || isPause)
        {
            return;
        }
        headTrans.LookAt(target);
        headTrans.localEulerAngles = new Vector3(originLocalEulerAngle.x, headTrans.localEulerAngles.y, originLocalEulerAngle.z);
        // The lock is lost when yaw leaves the sweep arc by more than 30 degrees on either side.
        // With halfAngle 45 it holds for yaw up to 75 or from 285 up, so a yaw of 100 drops the
        // target.
        if (headTrans.localEulerAngles.y > halfAngle + 30)
        {
            if(headTrans.localEulerAngles.y < 360 - halfAngle - 30 && null != target)
            {
                Invoke("RotateCamera", 3);
                target = null;
            }
        }
    }
    public override void OnPause(bool isPause)
    {
        // The area render stays hidden for the whole pause.
        bottomPointWorld.gameObject.SetActive(!isPause);
        base.OnPause(isPause);
        if(isPause)
        {
            if (tweener != null)
            {
                tweener.Pause();
            }
        }
        else
        {
            // A locked target keeps the sweep stopped; it resumes when the target is dropped.
            if (tweener != null && null == target)
            {
                tweener.Play();
            }
        }
    }

    /// <summary>
    /// Left empty, so HP changes show nothing on this view.
    /// </summary>
    public override void OnHpChanged(DamageAction action)
    {
       
    }

    protected override void OnPerformDeath(object sender, object msg)
    {
        var deathAction = msg as DeathAction;
        if (deathAction.target != this.Unit)
            return;
        bottomPointWorld.gameObject.SetActive(false);
        animStatus = AnimStatus.Die;
        // Killing the sweep first keeps the loop from turning the head during the one-second tilt
        // to 45 degrees on x.
        tweener.Kill();
        this.transform.GetChild(0).DOLocalRotate(new Vector3(45, this.transform.GetChild(0).localEulerAngles.y,0), 1f,RotateMode.Fast);
        audioSource.Stop();
        BattleManager.Instance.GetAllUnitView().Remove(this);
        this.GetComponent<UnitEyeExer>().enabled = false;
        // Disabling this component stops Update, so the dead head no longer tracks.
        this.enabled = false;

        TaskData taskData = new TaskData(1, (object)Unit.name, (object)1);
        ForLuaHelper.SendMsgToLua("UpdateTaskData", taskData);
    }

    protected override void OnDestroy()
    {
        this.RemoveObserver(OnSeeTargetChage, "UnitSeeTargetChage", gameObject);
        this.RemoveObserver(OnSeeTargetStatusChage, "UnitSeeChage", gameObject);
        base.OnDestroy();
    }
}
