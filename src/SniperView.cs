/*
 * Hero view for a unit that carries two weapons: Init keeps the base weapon as set A, spawns
 * weapon B under a bone and attaches an aim ray to B's fire point. SwtichSniperMode swaps
 * weaponPath, firePoint and the muzzle effect according to Sniper.isSniping. The aim ray shows
 * during sniping attacks or when the unit stops while sniping, and hides on movement, mode exit
 * and death. OnShoot spends ammunition and starts reloading, while the skill16 path fires its own
 * following projectile and makes the next OnShoot skip.
 */
using UnityEngine;
using PRIRORIO.Battle;
using CoreSystem;
using LuaInterface;
using SyleRel.Extensions;
using SyleRel.Notifications;

public class SniperView : HeroView
{
    string weaponpathA;
    string weaponpathB;
    Transform firePointA;
    Transform firePointB;
    /// <summary>
    /// Set on the skill16 path so the next OnShoot does nothing, since that skill already spawned
    /// its own projectile.
    /// </summary>
    bool isEmptyBullet = false;

    public sniper Sniper { get; set; }
    protected GameObject aimRayObj;
    public override void Init(Unit unit)
    {
        base.Init(unit);
        // The base weapon's path and fire point are saved as set A before B is created, so leaving
        // sniping restores them.
        weaponpathA = weaponPath;
        firePointA = firePoint;
        Sniper = Unit as sniper;
        weaponpathB = "ObjPacks/Weapons/Weapon3B/o_w_weapon3B";
        // Weapon B is found by path under the first child, and its own first child becomes fire
        // point B, so the prefab needs that layout.
        Transform weaponPoint = transform.GetChild(0).Find("Bip001/Bip001 Prop1/weaponPoint");
        GameObject weapon = Instantiate(Resources.Load(weaponpathB), weaponPoint) as GameObject;

        firePointB = weapon.transform.GetChild(0);
        aimRayObj = LuaFramework.LuaHelper.GetResManager().AllocObject("Effects/RayRender", firePointB);
        EquipInfo eqInfo = AtEquip.GetSniperWeaponData(true);
        // The aim ray length comes from the sniper weapon data's Dis value; the ray starts hidden.
        aimRayObj.GetComponent<RayRender>().Init(MixControl.GetMix(eqInfo.Dis));
        aimRayObj.SetActive(false);
    }

    protected override void Start()
    {
        moveStatus = 1;
        transform.GetOrAddComponent<UnitAttackRangeExer>();
        transform.GetOrAddComponent<UnitSlot>();
        HeroAgent heroAgent = transform.GetOrAddComponent<HeroAgent>();
        heroAgent.InitBT("HeroNewBT");
        base.Start();
        // The view deactivates itself after setup, so it stays hidden until something activates
        // it.
        gameObject.SetActive(false);
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
    }

    public bool SwtichSniperMode()
    {
        Debug.Log(string.Format("<color=yellow>~~~~SwtichSniperMode Sniper.isSniping:{0}</color>", Sniper.isSniping));
        // Sniping stops the unit by making its own position the nav destination. Leaving sniping
        // hides the aim ray.
        if (Sniper.isSniping)
        {
            weaponPath = weaponpathB;
            firePoint = firePointB;
            m_animator.SetFloat("SnipeMode", 1);
            m_animator.SetBool("IsRunning", false);
            _navAgent.SetDestination(transform.position);
        }
        else
        {
            weaponPath = weaponpathA;
            firePoint = firePointA;
            m_animator.SetFloat("SnipeMode", 0);
            aimRayObj.SetActive(false);
        }
        // In both modes the muzzle effect is re-read from the first child of the new fire point;
        // the method always returns true.
        eftFireGobj = firePoint.GetChild(0).gameObject;
        m_animator.SetTrigger("SwitchWeapon");
        Debug.Log(string.Format("<color=yellow>SnipeMode:{0}</color>", m_animator.GetFloat("SnipeMode")));
        return true;
    }
    public bool OnFocus(IRelease data)
    {
        // Stores the skill data that EndReleaseSkill and focused shots read.
        releaseData = data;
        return true;
    }
    public override void EndReleaseSkill()
    {
        string releasedSkillType = releaseData.Name;
        skillTarType = SkillTarAlliance.None;
        ForLuaHelper.SendMsgToLua("ReleasedSkill", releasedSkillType);
        // skill16 fires a FollowBullet at the skill target at speed 10 and resets the skill state
        // at once. Other skills play throw and stop the unit by posting its own position as the
        // move destination.
        if ("skill16" == releasedSkillType)
        {
            isEmptyBullet = true;
            Transform bullet = LuaFramework.LuaHelper.GetResManager().AllocObject(releaseData.ModelPath, firePoint.position, transform.rotation).transform;
            FollowBullet fb = bullet.GetOrAddComponent<FollowBullet>();
            fb.Setup(skillTargetUnitView, 10.0f, this, releaseData, releasedSkillType);
            m_animator.SetTrigger("Shoot");
            ResetSkillStatus(null, null);
            return;
        }
        else
        {
            m_animator.SetTrigger("throw");
            gameObject.PostNotification("UnitSetMoveDes", transform.position);
        }
    }
    protected override void OnValidateAttack(object sender, object args)
    {
        AttackAction action = sender as AttackAction;
        if (action.source != Unit)
        {
            return;
        }
        if (Sniper.isSniping)
        {
            aimRayObj.SetActive(true);
        }
        base.OnValidateAttack(sender, args);
    }

    public override void OnShoot(float bulletSpeed)
    {
        if (isEmptyBullet)
        {
            isEmptyBullet = false;
            return;
        }
        BattleGroundView.soundMgr.Play3DSoundOneShot(weaponPath + "_shoot", audioSource);
        GameObject go = null;
        // Unfocused shots take a pooled bullet for the current weapon. Focused shots spawn the
        // released skill's model, so releaseData must already be set.
        if (!Sniper.isFocuse)
        {
            go = BattleGroundView.objPoolMgr.Get(weaponPath + "_bullet");
            BulletView bullet = go.transform.GetOrAddComponent<BulletView>();
            bullet.Setup(targetView, 16.0f, this, weaponPath + "_bullet");
        }
        else
        {
            go = LuaFramework.LuaHelper.GetResManager().AllocObject(releaseData.ModelPath);
            BulletView bullet = go.transform.GetOrAddComponent<BulletView>();
            bullet.Setup(targetView, 16.0f, this, null);
        }
        go.SetActive(true);
        _unit.LeftBullet--;
        // Every shot restarts the calm timer at 3 seconds.
        restoreCalmTime = 3f;

        eftFireGobj.SetActive(true);
        StartCoroutine(OnFire());

        // Reloading starts only below zero: from 0 bullets, one more shot leaves -1 and triggers
        // Fill.
        if (_unit.LeftBullet < 0)
        {
            m_animator.SetTrigger("Fill");
            animStatus = AnimStatus.Fill;
        }
    }

    protected override void OnPerformDeath(object sender, object msg)
    {
        DeathAction deathAction = msg as DeathAction;
        if (deathAction.target != Unit)
        {
            return;
        }
        // Hides the aim ray for this unit's own death before the base handling.
        aimRayObj.SetActive(false);
        base.OnPerformDeath(sender, msg);
    }

    protected override void OnPerformMoveStart(object sender, object msg)
    {
        MoveStartAction action = msg as MoveStartAction;
        if (action.source != Unit)
        {
            return;
        }
        // Hides the aim ray whenever this unit starts moving.
        aimRayObj.SetActive(false);
        base.OnPerformMoveStart(sender, msg);
    }

    protected override void OnRealMoveChange(object sender, object args)
    {
        // args must be a boxed float. Quiet movement crouches at full blend; otherwise Blend is
        // speed over maxSpeed, so a speed of 2 against a maxSpeed of 4 gives 0.5.
        float movefactor = (float)args;
        if (movefactor > 0)
        {
            if (Hero.IsQuiet)
            {
                m_animator.SetFloat("Blend", 1);
                m_animator.SetBool("IsRunning", false);
                m_animator.SetBool("Squat", true);
            }
            else
            {
                m_animator.SetFloat("Blend", movefactor / maxSpeed);
                m_animator.SetBool("IsRunning", true);
                m_animator.SetBool("Squat", false);
            }
        }
        else
        {
            // Stopping shows the aim ray again while sniping, hides the guidepost and stops the
            // audio.
            if (Sniper.isSniping)
            {
                aimRayObj.SetActive(true);
            }
            guidepostObj.SetActive(false);
            m_animator.SetBool("IsRunning", false);
            m_animator.SetFloat("Blend", 0);
            audioSource.Stop();
        }
    }
}
