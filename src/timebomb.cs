/*
 * Drives a countdown bomb that damages monsters in range, emits noise and shows an explosion
 * effect. Init keeps only one bomb alive at a time through a static reference, reads the countdown
 * from item data, and subscribes to SetTimeBombExplode so the bomb can also be set off on demand.
 * Refresh ticks once a second and explodes at zero, and OnDestroy removes the subscription.
 */
using PRIRORIO.Battle;
using System.Collections;
using SyleRel.AspectContainer;
using SyleRel.Notifications;
using UnityEngine;
using UnityEngine.UI;

//炸弹
class TimeBomb : Bomb
{
    private int leftTime = 10;
    private Text txtCutDown;
    /// <summary>
    /// Shared by all instances; holds the most recently thrown bomb so the next Init can destroy
    /// it.
    /// </summary>
    static GameObject lastTimeBomb = null;
    private bool shuldJump;

    public TimeBomb()
    {
    }

    //========================================数据配置模块=================================
    public override void Init(IRelease data)
    {
        //销毁上一次投掷的炸弹
        if (null != lastTimeBomb)
            Destroy(lastTimeBomb);

        lastTimeBomb = gameObject;

        base.Init(data);

        // Example: if the mixed value is 3, the text shows 3, then 2, 1 and 0 at one-second ticks,
        // and the bomb explodes on the third tick.
        leftTime = (int)MixControl.GetMix(data.AdditionalValues[0]);

        txtCutDown = TransformHelper.FindChildByName(transform, "txtCutDown").GetComponent<Text>();
        txtCutDown.text = leftTime + string.Empty;
        
        this.AddObserver(Explode, "SetTimeBombExplode");
       
    }

    protected override void OnLand(object send, object msg)
    {
        base.OnLand(send, msg);

        txtCutDown.gameObject.SetActive(true);
    }

    protected override IEnumerator Refresh()
    {
        yield return new WaitForSeconds(1);

        leftTime--;

        txtCutDown.text = leftTime + string.Empty;

        if (leftTime <= 0)
        {
            Explode();
            yield return null;
        }

        StartCoroutine(Refresh());
    }

    //爆炸逻辑
    protected virtual void Explode()
    {
        // Walks from the end, so a monster removed from the list during a damage call does not
        // shift the entries still to be visited.
        for (int i = MonsterView.monsterViews.Count - 1; i >= 0; i--)
        {
            MonsterView monster = MonsterView.monsterViews[i];

            //compute the sqr distance between bomb and monster
            float dis = (monster.transform.position - transform.position).sqrMagnitude;
            // sqrEffectR is a squared radius, matching the squared distance.
            if (dis <= sqrEffectR)
            {
                IDestructable target = monster.Unit;

                BattleManager.Instance.Perform(new DamageAction(BattleGroundView.Instance.curHeroView.Unit, monster.Unit, (int)MixControl.GetMix(damage), "skill11"));

            }
        }
        //吸引怪物跑过去
        BattleManager.Instance.Perform(new NoiseAction(null, transform.position, 7f));

        //爆炸效果
        GameObject exploAnim = Instantiate(Resources.Load(effectPath)) as GameObject;
        exploAnim.transform.position = new Vector3(transform.position.x, 0.4f, transform.position.z);

        //吸引怪物的声音
        BattleGroundView.soundMgr.PlayClipAtPoint("Sounds/s_bomb",transform.position);

        Destroy(exploAnim, 2f);
        DestroyImmediate(gameObject);
    }

    protected virtual void Explode(object sender, object msg)
    {
        Explode();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        this.RemoveObserver(Explode, "SetTimeBombExplode");
    }
}
