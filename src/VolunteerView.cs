/*
 * Specialises the hero view for a unit armed with a GatlingGun, which Init adds to the weapon
 * transform built by the base Init. Each validated attack from this unit hides the guidepost,
 * faces the target, starts the shoot animation and asks the gun to shoot, while OnShoot fires
 * pooled bullets much like the base version.
 */
using PRIRORIO.Battle;
using SyleRel.Extensions;
using SyleRel.Notifications;
using UnityEngine;

public class VolunteerView : HeroView
{
    public IWeapon weapon;
    public PRIRORIO.Battle.volunteer Volunteer
    {
        get;
        set;
    }

    public override void Init(Unit unit)
    {
        base.Init(unit);
        weapon = weaponTrans.GetOrAddComponent<GatlingGun>();
        weapon.Init(this);
    }
    protected override void OnValidateAttack(object sender, object args)
    {
        AttackAction action = sender as AttackAction;
        if (action.source != Unit)
        {
            return;
        }

        guidepostObj.SetActive(false);

        UnitView unitView = action.target.UnitView;

        targetView = unitView;
        transform.LookAtExtension(unitView.transform.position);
        m_animator.SetTrigger("Shoot");
        animStatus = AnimStatus.Atk;
        Unit.IsCombat = true;
        // Firing is handed to the gun, which was given this view in Init.
        weapon.Shoot();
    }

    /// <summary>
    /// Spends no bullet itself, and sets the Fill trigger once LeftBullet is zero or below rather
    /// than below zero; the extra 0.5 is passed to BulletView.Setup.
    /// </summary>
    public override void OnShoot(float bulletSpeed)
    {
        BattleGroundView.soundMgr.Play3DSoundOneShot(shootAudioPath, audioSource);
        GameObject bullet = BattleGroundView.objPoolMgr.Get(bulletPath);

        BulletView bv = bullet.transform.GetOrAddComponent<BulletView>();
        bv.Setup(targetView, bulletSpeed, this, bulletPath,0.5f);
        bullet.SetActive(true);

        restoreCalmTime = 3f;
        if (_unit.Id == 0)
        {
            if (eftFireGobj.transform.localScale == Vector3.one)
            {
                eftFireGobj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
            else
            {
                eftFireGobj.transform.localScale = Vector3.one;
            }
        }
        eftFireGobj.SetActive(true);
        StartCoroutine(OnFire());

        if (_unit.LeftBullet <= 0)
        {
            m_animator.SetTrigger("Fill");
            animStatus = AnimStatus.Fill;
        }
    }
}
