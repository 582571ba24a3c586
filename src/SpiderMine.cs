/*
 * A Bomb that buries on landing, then after 2 s polls for the nearest monster within its warning
 * radius and chases it on the NavMesh. When it has a live target it plays a jump and waits 0.8 s.
 * It explodes through CheckExplode if within half the effect radius, and otherwise runs toward the
 * target. If the target dies, it stops and buries again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using CoreSystem;
using PRIRORIO.Battle;
using Buffs;
using SyleRel.Extensions;
using SyleRel.Notifications;

class SpiderMine : Bomb
{
    bool autoClose = false;
    /// <summary>
    /// Squared in Init, so a WarnR of 5 gives 25.
    /// </summary>
    float sqrWarnR = 0;
    NavMeshAgent _navAgent;
	Animator _animator;
	public AudioSource audioSource;

    public override void Init(IRelease data)
    {
        // Set before base Init, so this mine's explosion damage carries prop1.
        atkType = "prop1";
		audioSource = transform.GetOrAddComponent<AudioSource>();
		audioSource.spatialBlend = 1f;
        base.Init(data);
        sqrWarnR = data.WarnR.GetMix();
        sqrWarnR *= sqrWarnR;
        _navAgent = transform.GetOrAddComponent<NavMeshAgent>();
        // The agent stays off until a chase begins, so the buried mine does not move.
        _navAgent.enabled = false;
        _animator = transform.GetComponent<Animator>();
    }

    protected override void OnLand(object send, object msg)
    {
		_animator.SetTrigger("bury");
		BattleGroundView.soundMgr.Play3DSoundOneShot("Sounds/SpiderMineSink", audioSource);
		isLanded = true;
		StartCoroutine(StartWork());
    }

    /// <summary>
    /// Returns the nearest monster within the warning radius, or null; on ties the earlier one is
    /// kept.
    /// </summary>
    UnitView CheckTarget()
    {
        float minDis = float.MaxValue;
        UnitView ret = null;
        foreach (var mon in MonsterView.monsterViews)
        {
            var sqrDis = (mon.transform.position - transform.position).sqrMagnitude;
            if (sqrDis <= sqrWarnR && sqrDis < minDis)
            {
                minDis = sqrDis;
                ret = mon;
            }
        }
        return ret;
    }

    IEnumerator StartWork()
    {
        yield return new WaitForSeconds(2.0f);
        Transform huo = transform.Find("e_huo");
        if (null != huo)
        {
            huo.gameObject.SetActive(true);
        }
        StartCoroutine(Refresh());
    }

    protected override IEnumerator Refresh()
    {
        // A new nearest monster replaces the target, but an empty scan keeps the current one, so
        // the chase continues beyond the warning radius.
        var temp = CheckTarget();
        if (null != temp)
        {
            target = temp;
        }
        if (null != target)
        {
            if (target.Unit.IsDead)
            {
                target = null;
				_animator.SetBool ("isRunning", false);
				_animator.SetTrigger ("bury");
				_navAgent.enabled = false;
            }
            else
            {                                
                _animator.SetTrigger("jump");
				yield return new WaitForSeconds(0.8f);
				// The target may have died or gone during the wait; the next pass sees to it.
				if (null == this.target || this.target.Unit.IsDead)
				{
					StartCoroutine(Refresh());
					yield break;
				}
				float dis = (this.target.transform.position - this.transform.position).sqrMagnitude;
				// Both sides are squared: effectR 8 triggers at a distance of 4.
				if(dis <= (this.effectR/2.0f) * (this.effectR/2.0f))
				{
					CheckExplode();
					yield return null;
				}
				this._animator.SetBool("isRunning", true);	

				BattleGroundView.soundMgr.Play3DSoundOneShot("Sounds/SpiderMineRun", audioSource);	
                _navAgent.enabled = true;
                // The destination is reset every pass, so the mine follows a moving target.
                _navAgent.SetDestination(target.transform.position.Ground());
            }
        }
        yield return new WaitForSeconds(0.1f);

        StartCoroutine(Refresh());
    }
}
