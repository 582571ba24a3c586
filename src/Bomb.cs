/*
 * A thrown bomb that listens for the parabola-flight-end notification on its own GameObject and
 * then polls every 0.1 s for monsters within its radius. Init must run first: it reads damage,
 * radius and effect path and registers the listener. OnLand starts the polling. CheckExplode
 * damages each monster in range, spawns the blast effect and removes the bomb once at least one
 * was hit.
 */
using UnityEngine;
using System.Collections;
using CoreSystem;
using PRIRORIO.Battle;
using Buffs;
using SyleRel.Extensions;
using SyleRel.Notifications;

class Bomb : MonoBehaviour
{
	protected float damage;
	protected float effectR;
	/// <summary>
	/// Squared radius, so CheckExplode can compare sqrMagnitude without a square root; a radius of
	/// 3 gives 9.
	/// </summary>
	protected float sqrEffectR;
	protected int teamId;
	protected UnitView target;
	protected string effectPath;
	protected bool isLanded;
    public string atkType = "noneAttacker";

    public virtual void Init(IRelease data)
	{
		damage = data.Values [0];
		effectR = data.EffectR.GetMix ();
        sqrEffectR = effectR * effectR;
		effectPath = data.EffectPath;
        this.AddObserver(OnLand, "OnParabolaFlyEnd", gameObject);
	}
	protected virtual void OnDestroy()
	{
		StopCoroutine (Refresh());
		this.RemoveObserver(OnLand, "OnParabolaFlyEnd", gameObject);
    }
	protected virtual void OnLand(object send, object msg)
	{
        isLanded = true;
        Transform huo = transform.Find("e_huo");
        if (null != huo)
        {
            huo.gameObject.SetActive(true);
        }
        StartCoroutine(Refresh());
	}
	/// <summary>
	/// Checks once, waits 0.1 s, then starts a fresh copy of itself, so polling goes on until the
	/// GameObject is destroyed, as CheckExplode does after a hit.
	/// </summary>
	protected virtual IEnumerator Refresh()
	{
		CheckExplode ();
        yield return new WaitForSeconds(0.1f);

        StartCoroutine (Refresh ());
	}
	protected virtual void CheckExplode()
	{
		bool sussess = false;
		// Every monster in range takes the full damage, credited to the current hero, and raises a
		// noise of 7 at the bomb.
		for(int i = MonsterView.monsterViews.Count-1; i >= 0; i--)
		{
			var mon = MonsterView.monsterViews [i];
			var sqrDis = (mon.transform.position - transform.position).sqrMagnitude;
			if(sqrDis <= sqrEffectR)
			{
				sussess = true;
				BattleManager.Instance.Perform (new DamageAction (BattleGroundView.Instance.curHeroView.Unit, mon.Unit,
                (int)(damage.GetMix()), atkType));
				BattleManager.Instance.Perform (new NoiseAction (null, transform.position, 7f));
			}
		}
		// The effect is placed at height 0.4 under the bomb and lasts 2 s.
		if (sussess) 
		{
			GameObject eftObj = Instantiate (Resources.Load (effectPath)) as GameObject;
			eftObj.transform.position = new Vector3(transform.position.x,0.4f,transform.position.z);
            BattleGroundView.soundMgr.PlayClipAtPoint("Sounds/s_bomb", transform.position);
            Destroy (eftObj,2.0f);
			DestroyImmediate(gameObject);	
		}
	}
}
