/*
 * A homing projectile that Setup launches from the attacker's weapon node toward a target's
 * hitPoint. Each frame, Update moves it toward the target's current hitPoint at m_speed on the
 * game's own clock. Once the remaining distance fits within one frame's step, DoDamage applies the
 * skill's effects and destroys the projectile. It also destroys itself if the target dies first,
 * or if it enters a wall-layer trigger, where it plays a miss sound and effect.
 */
using UnityEngine;
using SyleRel.Extensions;
using DG.Tweening;
using LuaFramework;
using PRIRORIO.Battle;
using Buffs;
using CoreSystem;

public class FollowBullet : MonoBehaviour {
    public string atkType = "noneAttacker";

    private UnitView _target;
    UnitView _attacker;
    private float m_speed;
    private bool m_isArrive;
    Vector3 derection;
    float bornTime;
    /// <summary>
    /// Update does nothing until Setup sets this; a wall hit clears it.
    /// </summary>
    bool isPrepared = false;
    float damage;
    IRelease _curSkillData;
    public AudioSource audioSource;

    public void Setup(UnitView target, float speed, UnitView attacker, IRelease skillData, string atkType)
    {
        this.atkType = atkType;
        _curSkillData = skillData;
        _attacker = attacker;
        _target = target;
        m_speed = speed;        
        transform.position = attacker.weaponNode.position;
        transform.LookAt(target.hitPoint);
        // The initial heading is stored, but Update steers toward the target's live position
        // instead.
        derection = transform.forward;
        bornTime = Time.time;
        gameObject.SetActive(true);
        audioSource = transform.GetOrAddComponent<AudioSource>();
        BattleGroundView.soundMgr.Play3DSoundOneShot("Sounds/KnifeFlying", audioSource);
        isPrepared = true;
    }

    void Update()
    {
        if (!isPrepared)
            return;
        if (_target.Unit.IsDead)
        {
            Destroy(gameObject);
            return;
        }
        // The step is speed times deltaTime toward the live hitPoint. The arrival check uses the
        // distance measured before moving: at speed 20 and deltaTime 0.05, it hits once within 1
        // unit.
        var dis = _target.hitPoint.position - transform.position;
        transform.position += dis.normalized * (m_speed * GameTime.instance.deltaTime);  
                
        if (dis.magnitude <= m_speed * GameTime.instance.deltaTime)
        {
            DoDamage();
        }
    }

    /// <summary>
    /// Effects are handled by index. instantDamage scales Values[i] by the skill's current
    /// modifier, deals it and spawns the hit effect except on Machine-mode targets.
    /// continuousDamage adds or reuses a Bleed, and faint adds or reuses a Faint. Any other name is
    /// ignored.
    /// </summary>
    void DoDamage()
    {
        var effects = _curSkillData.Effects;
        for (int i = 0; i < effects.Count; i++)
        {
            if ("instantDamage" == effects[i])
            {
                BattleGroundView.soundMgr.PlayClipAtPoint("Sounds/OnDaggerHit", transform.position);
                SkillData data = _curSkillData as SkillData;
                int mix = (int)data.GetCurSkillMixValue(i, _curSkillData.Values[i].GetMix());
                Debug.Log(string.Format("<color=yellow>强化前:{0}    后:强化后{1} </color>", ((int)_curSkillData.Values[i].GetMix()), mix.GetMix()));
                BattleManager.Instance.Perform(new DamageAction(_attacker.Unit, _target.Unit, mix.GetMix(), atkType));                
                if (_target.Unit.mode != ControlModes.Machine)
                {
                    var tf = LuaHelper.GetResManager().AllocObject(_curSkillData.EffectPath, _target.hitPoint).transform;
                    tf.localPosition = Vector3.zero;
                    Destroy(tf.gameObject, 2.0f);
                }
            }
            else if ("continuousDamage" == effects[i])
            {
                var bleed = _target.transform.GetOrAddComponent<Bleed>();
                bleed.Init(_curSkillData.Values[i], _curSkillData.AdditionalValues[i], _target);
            }
            else if ("faint" == effects[i])
            {                
                var faint = _target.transform.GetOrAddComponent<Faint>();
                faint.Init(_curSkillData.Values[i], _target);                
            }
        }
        // The target's skill hint closes on both a hit and a wall miss.
        if (null != _target.LifeBarView)
        {
            _target.LifeBarView.CloseSkillHint();
        }
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the wall layer ends the flight; other triggers are ignored and the projectile keeps
        // homing.
        if(other.gameObject.layer == Layers.Wall.ToInt())
        {
            BattleGroundView.soundMgr.PlayClipAtPoint("Sounds/DaggerMissed", transform.position);
            var eftObj = LuaHelper.GetResManager().AllocObject("Effects/e_hongboBoom").transform;
            eftObj.transform.position = transform.position;
            eftObj.transform.rotation = transform.rotation;
            Destroy(eftObj.gameObject, 1f);
            isPrepared = false;
            if (null != _target.LifeBarView)
            {
                _target.LifeBarView.CloseSkillHint();
            }
            Destroy(gameObject);
        }
    }
}
